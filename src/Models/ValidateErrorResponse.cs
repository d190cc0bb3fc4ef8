/*
 * Deserialization target for a validation failure: each ModelState property matches one error key
 * and receives that key's message array.
 */
namespace FendaRex.Solmeza.Models
{
    /// <summary>
    /// 400 response: {"ModelState":{"Key":["message"]}}
    /// </summary>
    public class ValidateErrorResponse
    {
        /// <summary>
        /// Null when the body carries no ModelState object.
        /// </summary>
        public ModelState ModelState { get; set; }
    }

    public class ModelState
    {
        /// <summary>
        /// Only keys present in the response are filled; every other array stays null, so test for
        /// null before reading a first message. Newtonsoft falls back to case-insensitive name
        /// matching, so a key differing only in case still lands here.
        /// </summary>
        public string[] ParticipantActivationActivationInvalid { get; set; }
        public string[] ParticipantActivationActivationActive { get; set; }
        public string[] AccountInvalidOTP { get; set; }
        public string[] otpExpired { get; set; }
        public string[] participantRegistrationFormErrorUserExist { get; set; }
        public string[] participantRegistrationFormErrorMobileExist { get; set; }
        public string[] participantRegistrationFormErrorPanExist { get; set; }
        public string[] participantRegistrationFormErrorEmailExist { get; set; }
        public string[] participantRegistrationFormErrorSubDistrubutorNotExist { get; set; }
        public string[] AccountsTheNewPasswordcannotBeSameAsOld { get; set; }
        public string[] AccountsTheOldPasswordIsIncorrect { get; set; }
        public string[] UserInvalid { get; set; }
        public string[] MobileInvalid { get; set; }
        public string[] EmailInvalid { get; set; }
        public string[] ParticipantNotActivated { get; set; }
    }
}
