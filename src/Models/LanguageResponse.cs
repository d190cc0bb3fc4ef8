/*
 * Holds platform settings with no JsonProperty attributes, so the camelCase property names are the
 * JSON keys. When a key is missing, bools read false, ints read 0, strings read null and both
 * arrays stay null.
 */
namespace FendaRex.Solmeza.Models
{
    public class LanguageResponse
    {
        public string organisationUpdateMethod { get; set; }
        public string userUpdateMethod { get; set; }
        public string platformAdminEmail { get; set; }
        public bool autoAccountActivationEmail { get; set; }
        public bool autoAccountActivationReminderEmail { get; set; }
        public int accountActivationReminderEmailDelayInDays { get; set; }
        public bool showPointBalanceInPlatform { get; set; }
        public string ianaTimeZone { get; set; }
        public string analyticsTrackingId { get; set; }
        public string defaultPlatformLanguage { get; set; }
        /// <summary>
        /// Each entry pairs a languageCulture with a languageName, while defaultPlatformLanguage is
        /// a separate plain string.
        /// </summary>
        public Platformlanguage[] platformLanguages { get; set; }
        public Cataloguereference[] catalogueReferences { get; set; }
        public string automatedUploadEmail { get; set; }
        public string automatedUploadFolder { get; set; }
        public bool accountCreatedEmail { get; set; }
        public bool otpBasedLogin { get; set; }
        public bool otpBasedActivation { get; set; }

    }

    public class Platformlanguage
    {
        public string languageCulture { get; set; }
        public string languageName { get; set; }
    }

    /// <summary>
    /// Each entry ties an isoCode to a catalogueId and a programNumber, with two separate bool
    /// switches.
    /// </summary>
    public class Cataloguereference
    {
        public string isoCode { get; set; }
        public string catalogueId { get; set; }
        public string programNumber { get; set; }
        public bool isEnableMerchandise { get; set; }
        public bool isEnableExperience { get; set; }
    }

}
