using System.Threading.Tasks;

namespace FendaRex.Solmeza.DataLayer
{
    /// <summary>
    /// Offline appSettings persistance
    /// </summary>
    public interface ISettingsManager
    {
        /// <summary>
        /// Save Instance Information to Settings In Json Format
        /// </summary>
        Task SaveInstanceInfoAsync(string instanceInfoJson);

        /// <summary>
        /// Retrieve Instance Information from Settings In Json Format        
        /// </summary>
        string RetrieveInstanceInfo();

        /// <summary>
        /// Save User Information to Settings In Json Format
        /// </summary>
        Task SaveUserInfoAsync(string userInfoJson);

        /// <summary>
        /// Retrieve User Information from Settings In Json Format        
        /// </summary>
        string RetrieveUserInfo();

        /// <summary>
        /// Save ClaimForm Filters
        /// </summary>
        Task SaveClaimFormFiltersAsync(string claimFormFiltersJson);

        /// <summary>
        /// Retrieve ClaimForm Filters
        /// </summary>
        string RetrieveClaimFormFilters();
        /// <summary>
        /// Save MyAwards Filters
        /// </summary>
        Task SaveMyAwardsFiltersAsync(string myAwardsFiltersJson);

        /// <summary>
        /// Retrieve MyAwards Filters
        /// </summary>
        string RetrieveMyAwardsFilters();

        /// <summary>
        /// Save Earn History Filters
        /// </summary>
        Task SaveEarnHistoryFiltersAsync(string earnHistoryFiltersJson);

        /// <summary>
        /// Retrieve Earn History Filters
        /// </summary>
        string RetrieveEarnHistoryFilters();
    }
}
