/*
 * Keeps session state in static fields that pages read and write, and rebuilds the user, instance
 * and filter objects from JSON strings, such as those SettingsManager returns.
 */
using FendaRex.Solmeza.Models;
using Newtonsoft.Json;

namespace FendaRex.Solmeza.DataLayer
{
    /// <summary>
    /// Session data shared by the pages
    /// </summary>
    public static class Data
    {
        public static string userBearerToken;
        public static BearerTokenResponse bearerToken;
        public static string Username;
        public static bool isUserLoggedIn;
        public static int RecordsCount;

        public static User UserInfo;
        public static Instance InstanceInfo;
        public static HubPageData HubPageData;
        public static ClaimFormFilterSettings ClaimFormFilterPrefs;
        public static MyAwardsFilterSettings MyAwardsFilterPrefs;
        public static EarnHistoryFilterSettings EarnHistoryFilterPrefs;

        /// <summary>
        /// A null or empty string yields a blank User instead of null, so callers can read UserInfo
        /// without a null check.
        /// </summary>
        public static void SetUserInfo(string userInfoJson)
        {
            UserInfo = string.IsNullOrEmpty(userInfoJson) ? new User() : JsonConvert.DeserializeObject<User>(userInfoJson);
        }

        public static void SetInstanceInfo(string instanceInfoJson)
        {
            // Unlike the other setters, empty input leaves InstanceInfo null, so readers must
            // check for null.
            InstanceInfo = string.IsNullOrEmpty(instanceInfoJson) ? null : JsonConvert.DeserializeObject<Instance>(instanceInfoJson);
        }

        public static void SetClaimFormFilters(string claimFormFiltersJson)
        {
            // Empty input gives default filter settings, and SetMyAwardsFilters does the same.
            // Malformed JSON makes JsonConvert throw before the assignment, so the previous value
            // stays.
            ClaimFormFilterPrefs = string.IsNullOrEmpty(claimFormFiltersJson) ? new ClaimFormFilterSettings() : JsonConvert.DeserializeObject<ClaimFormFilterSettings>(claimFormFiltersJson);
        }

        public static void SetMyAwardsFilters(string myAwardsFiltersJson)
        {
            MyAwardsFilterPrefs = string.IsNullOrEmpty(myAwardsFiltersJson) ? new MyAwardsFilterSettings() : JsonConvert.DeserializeObject<MyAwardsFilterSettings>(myAwardsFiltersJson);
        }
    }
}
