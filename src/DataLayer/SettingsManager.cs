/*
 * Stores each JSON string under its own key in Xamarin.Essentials Preferences and returns it
 * unchanged. No parsing happens here; Data's setters turn the returned strings into objects. The
 * Task-returning signatures wrap a synchronous write.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace FendaRex.Solmeza.DataLayer
{
    /// <summary>
    /// Offline appSettings persistance over the device preferences
    /// </summary>
    public class SettingsManager : ISettingsManager
    {
        /// <summary>
        /// Key names shared by each save and retrieve pair; renaming one leaves values already
        /// stored under the old name unreachable.
        /// </summary>
        const string InstanceInfoKey = "InstanceInfo";
        const string UserInfoKey = "UserInfo";
        const string ClaimFormFiltersKey = "ClaimFormFilters";
        const string MyAwardsFiltersKey = "MyAwardsFilters";
        const string EarnHistoryFiltersKey = "EarnHistoryFilters";

        public Task SaveInstanceInfoAsync(string instanceInfoJson)
        {
            return Save(InstanceInfoKey, instanceInfoJson);
        }

        public string RetrieveInstanceInfo()
        {
            // Returns null when nothing was stored, which Data.SetInstanceInfo turns into a null
            // InstanceInfo.
            return Preferences.Get(InstanceInfoKey, null);
        }

        public Task SaveUserInfoAsync(string userInfoJson)
        {
            return Save(UserInfoKey, userInfoJson);
        }

        public string RetrieveUserInfo()
        {
            // Null when never saved; Data.SetUserInfo then substitutes a blank User.
            return Preferences.Get(UserInfoKey, null);
        }

        public Task SaveClaimFormFiltersAsync(string claimFormFiltersJson)
        {
            return Save(ClaimFormFiltersKey, claimFormFiltersJson);
        }

        public string RetrieveClaimFormFilters()
        {
            return Preferences.Get(ClaimFormFiltersKey, null);
        }

        public Task SaveMyAwardsFiltersAsync(string myAwardsFiltersJson)
        {
            return Save(MyAwardsFiltersKey, myAwardsFiltersJson);
        }

        public string RetrieveMyAwardsFilters()
        {
            return Preferences.Get(MyAwardsFiltersKey, null);
        }

        public Task SaveEarnHistoryFiltersAsync(string earnHistoryFiltersJson)
        {
            return Save(EarnHistoryFiltersKey, earnHistoryFiltersJson);
        }

        public string RetrieveEarnHistoryFilters()
        {
            return Preferences.Get(EarnHistoryFiltersKey, null);
        }

        static Task Save(string key, string json)
        {
            // Preferences.Set runs synchronously, so the value is written before the completed
            // task is returned.
            Preferences.Set(key, json);
            return Task.CompletedTask;
        }
    }
}
