/*
 * One flat set of string properties, used both as the request body for registration and profile
 * updates and as the parsed participant details. The fields fall into personal, residential,
 * organisation and spouse groups. Every value, including dates and ids, is a string, so its format
 * comes from whoever fills it and is not checked here.
 */
namespace FendaRex.Solmeza.Models
{
    /// <summary>
    /// Participant profile, as sent to registration / profile update and read back from participant details
    /// </summary>
    public class Participant
    {
        /// <summary>
        /// Property names double as JSON keys, so renaming any of them changes the field sent and
        /// read.
        /// </summary>
        public string UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string UserRole { get; set; }
        public string Culture { get; set; }
        public string Gender { get; set; }
        public string MaritalStatus { get; set; }
        /// <summary>
        /// Dates are plain text; whatever format is written here is sent unchanged.
        /// </summary>
        public string DateofBirth { get; set; }
        public string DateofAnniversary { get; set; }
        public string UserMobileNo { get; set; }
        public string PanNo { get; set; }
        public string AadharNo { get; set; }
        public string DrivingNo { get; set; }
        public string PanProof { get; set; }
        public string PreferredLanguage2 { get; set; }
        public string PreferredLanguage3 { get; set; }
        public string Latitude { get; set; }
        public string Logitude { get; set; }

        public string ResidentialAddress1 { get; set; }
        public string ResidentialAddress2 { get; set; }
        public string ResidentialAddress3 { get; set; }
        public string ResidentialCity { get; set; }
        public string ResidentialCountry { get; set; }
        public string ResidentialDistrict { get; set; }
        public string ResidentialPostalCode { get; set; }
        public string ResidentialState { get; set; }
        /// <summary>
        /// Location ids kept as strings, while the state, district and city lookup items carry int
        /// IDs, so values cross between them as text.
        /// </summary>
        public string StateId { get; set; }
        public string DistrictId { get; set; }
        public string CityId { get; set; }

        public string OrgName { get; set; }
        public string OrgGST { get; set; }
        public string OrgEmail { get; set; }
        public string OrgMobile { get; set; }
        public string OrgAddress1 { get; set; }
        public string OrgAddress2 { get; set; }
        public string OrgAddress3 { get; set; }
        public string OrgCountry { get; set; }
        /// <summary>
        /// Organisation location ids, held separately from the residential ones.
        /// </summary>
        public string OrgStateId { get; set; }
        public string OrgDistrictId { get; set; }
        public string OrgCityId { get; set; }
        public string OrgPincode { get; set; }
        public string PrimaryOrganisationId { get; set; }
        public string PrimaryOrganisationName { get; set; }

        /// <summary>
        /// Spouse details; SpouseDob is a string like the other dates.
        /// </summary>
        public string SpouseName { get; set; }
        public string SpouseDob { get; set; }
        public string SpouseMobileNo { get; set; }
        public string SpouseEmailId { get; set; }
    }
}
