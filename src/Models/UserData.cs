/*
 * Deserialization target for the current user's profile, with the bank and primary organisation as
 * nested objects.
 */
namespace FendaRex.Solmeza.Models
{
    /// <summary>
    /// The logged in user's profile (/me)
    /// </summary>
    public class UserData
    {
        public string id { get; set; }
        public string username { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string email { get; set; }
        public string mobileNumber { get; set; }
        public string culture { get; set; }
        /// <summary>
        /// Reads as false when the response omits it.
        /// </summary>
        public bool isAdmin { get; set; }
        public string primaryJobRoleDescription { get; set; }
        /// <summary>
        /// Nested objects stay null when the response omits them, so chained reads such as
        /// primaryOrganisation.name need a null check.
        /// </summary>
        public UserBank userBank { get; set; }
        public PrimaryOrganisation primaryOrganisation { get; set; }
    }

    public class UserBank
    {
        public string userId { get; set; }
    }

    public class PrimaryOrganisation
    {
        public string id { get; set; }
        public string name { get; set; }
        public Country country { get; set; }
    }
}
