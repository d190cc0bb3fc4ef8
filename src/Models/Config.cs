using FendaRex.Solmeza.Constants;

namespace FendaRex.Solmeza.Models
{
    /// <summary>
    /// Lookup service root and paths used by the profile page (the query string is appended by the page)
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// A property, so it reads TestServicesRoot on each use and follows later reassignment,
        /// unlike the concatenated url fields.
        /// </summary>
        public static string URL
        {
            get { return AppConstants.Urls.TestServicesRoot; }
        }

        public static string getCountries = "/v1.0/countries";
        public static string getStates = "/v1.0/states";
        public static string getDistricts = "/v1.0/districts";
        public static string getCities = "/v1.0/cities";
    }
}
