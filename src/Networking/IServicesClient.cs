using System;
using System.Threading.Tasks;
using FendaRex.Solmeza.Models;

namespace FendaRex.Solmeza.Networking
{
    /// <summary>
    /// Services Client
    /// </summary>
    public interface IServicesClient
    {
        /// <summary>
        /// Get the User Account Details using Login ID
        /// </summary>
        Task<ServiceResponse> GetUserAccountDetails(string LoginID, string LoginType);

        /// <summary>
        /// SendOTP for Login
        /// </summary>
        Task<ServiceResponse> SendOTPAsync();

        /// <summary>
        /// Get A User's WebActivation URL
        /// </summary>
        Task<ServiceResponse> GetWebActivationUrl();
        /// <summary>
        /// Like GetWebActivationUrl, this takes no arguments. Whichever user it acts for has to be
        /// known to the implementation already.
        /// </summary>
        Task<ServiceResponse> GetWebActivationHtml();

        /// <summary>
        /// Validate Activation OTP
        /// </summary>
        Task<ServiceResponse> validateActivateOTP(string username, string otp);

        /// <summary>
        /// Send Selected Reward Value  to Configure a target and start performance.
        /// </summary>
        Task<ServiceResponse> SetSelectedReward(GoalQuestItem selectedReward, string bearerToken);

        /// <summary>
        /// Log Activity Report in DB
        /// </summary>
        Task<ServiceResponse> LoginActivityReport(LoginReport reportDetails);

        /// <summary>
        /// Log Activity Logout in DB
        /// </summary>
        Task<ServiceResponse> LogoutReportActivity(LoginReport reportDetails);

        /// <summary>
        /// Log ChangePassword event
        /// </summary>
        Task<ServiceResponse> LogChangePasswordActivity();

        /// <summary>
        /// Authenticate
        /// </summary>
        Task<ServiceResponse> AuthenticateAsync(string username, string password);

        /// <summary>
        /// Get the user's bearer token
        /// </summary>
        Task<ServiceResponse> GetUserBearerTokenAsync();

        /// <summary>
        /// Get File Library from service layer
        /// </summary>
        /// <param name="token">File Id to filter</param>
        Task<FileWebResponse> GetFileLibrary(string token);

        /// <summary>
        /// Get user current points summary
        /// </summary>
        Task<ServiceResponse> GetUserCurrentPointsSummary(string bearerToken);

        /// <summary>
        /// Get user points summary
        /// </summary>
        Task<ServiceResponse> GetUserPointsSummary(string bearerToken, string guid, string userCulture, string platformCulture);

        /// <summary>
        /// Get Points Statement List
        /// </summary>
        /// <param name="dtFrom">From Date</param>
        /// <param name="dtTo">To Date</param>
        /// <param name="promotion">Promotion</param>
        /// <param name="pointsFrom">Points From</param>
        /// <param name="pointsTo">Points To</param>
        /// <param name="itemsPerPage">Items Per Page</param>
        /// <param name="remarks">Remarks</param>
        /// <param name="fetchType">Fetch Type</param>
        Task<ServiceResponse> GetPointsStatementList(string dtFrom, string dtTo, string promotion, string pointsFrom, string pointsTo, string remarks, string fetchType, int itemsPerPage = 10);

        /// <summary>
        /// Get Sorted Points Statement List
        /// </summary>
        /// <param name="sortAscending">sort Ascending</param>
        /// <param name="sortField">Sort field</param>
        /// <param name="fetchType">Fetch Type</param>
        Task<ServiceResponse> SortPointsStatement(bool sortAscending, string sortField, string fetchType);

        /// <summary>
        /// Get Promotions List
        /// </summary>
        Task<ServiceResponse> GetPromotionsList();

        /// <summary>
        /// Get the user information
        /// </summary>
        /// <param name="bearerToken">User bearer token</param>
        /// <param name="orgCode">Organization Code</param>
        Task<ServiceResponse> GetInstanceInfoAsync(string bearerToken, string orgCode);

        /// <summary>
        /// Partial Register (Validate)
        /// </summary>
        Task<ServiceResponse> ValidateAsync(string username, string actcode);

        /// <summary>
        /// Register (Activate)
        /// </summary>
        Task<ServiceResponse> ActivateAsync(string username, string actcode, string email,
                                            string firstName, string lastName, string mobileNumnber,
                                            string securityQuestion, string securityAnswer,
                                            string password, string confirmPassword,
                                            bool termsAccepted, string commandIssuedByUserId,
                                            string impersonatedUserId);

        /// <summary>
        /// Initiate Password Reset
        /// </summary>
        Task<ServiceResponse> InitiatePasswordResetAsync(string username);

        /// <summary>
        /// Update Participant Profile
        /// </summary>
        Task<ServiceResponse> UpdateProfile(Participant participant, string bearerToken);

        /// <summary>
        /// Get Menus
        /// </summary>
        Task<ServiceResponse> GetMenus(string bearerToken);

        /// <summary>
        /// Get the user's profile information
        /// </summary>
        Task<ServiceResponse> FetchProfileInfoAsync(string bearerToken);

        /// <summary>
        /// Get Languages
        /// </summary>
        Task<ServiceResponse> GetLanguagesAsync();

        /// <summary>
        /// Get Claim Configuration
        /// </summary>
        Task<ServiceResponse> GetClaimConfigAsync(string claimConfigId);

        /// <summary>
        /// Make Sale Claim
        /// </summary>
        Task<ServiceResponse> MakeSaleClaimAsync(string claimId, string saleId);

        /// <summary>
        /// Get the filtered my awards data
        /// </summary>
        Task<ServiceResponse> GetFilteredMyAwardsDataAsync(string myAwardsId,
                                                           string userId,
                                                           MyAwardsFilterSettings prefs,
                                                           string itemsPerPage);

        /// <summary>
        /// Get the filtered claim form data
        /// </summary>
        Task<ServiceResponse> GetFilteredClaimFormDataAsync(string claimId,
                                                            string userId,
                                                            ClaimFormFilterSettings prefs,
                                                            string itemsPerPage);

        /// <summary>
        /// Gets Article Content
        /// </summary>
        Task<ServiceResponse> GetArticleContentAsync(string messagePageId,
                                                          string articleId);

        /// <summary>
        /// Gets a content page
        /// </summary>
        /// <param name="pageGuid">The unique identifier of the page</param>
        Task<ServiceResponse> GetPageContentAsync(string pageGuid);

        /// <summary>
        /// Gets a menu message page
        /// </summary>
        /// <param name="messagePageId">The message page identifier</param>
        Task<ServiceResponse> GetMenuArticlePageAsync(string messagePageId);

        /// <summary>
        /// Set Participants Goal
        /// </summary>        
        Task<ServiceResponse> SelectedGoalAsync(string goalQuestPageId,
                                                string targetLevel,
                                                bool forceSelection,
                                                string commandIssuedByUserId,
                                                string impersonatedUserId);

        /// <summary>
        /// Get My Performance Data
        /// </summary>
        Task<ServiceResponse> PerformanceAsync();

        /// <summary>
        /// Send Unique Device ID
        /// </summary>
        Task<ServiceResponse> SendDeviceID(string userID, string DeviceID);

        /// <summary>
        /// Keyed by username rather than by user id. Unlike the profile calls that take one, it has
        /// no bearer token parameter.
        /// </summary>
        Task<ServiceResponse> MyProfileExtentionAsync(string Username);

        Task<ServiceResponse> GetAllJobRolesAsync();

        Task<ServiceResponse> GetAllCountryDialCodes();

        Task<ServiceResponse> GetCountriesAsync();

        /// <summary>
        /// First step of a lookup chain. A state id from here feeds GetAllDistrictByState, and a
        /// district id from that feeds GetAllCitiesByDistrict. The chosen ids correspond to
        /// Participant's StateId, DistrictId and CityId, or their Org counterparts.
        /// </summary>
        Task<ServiceResponse> GetAllStatesByCountryOrRegion(string CountryID, string StateGroupType);

        /// <summary>
        /// Expects a state id obtained from GetAllStatesByCountryOrRegion, so call it only once a
        /// state has been chosen.
        /// </summary>
        Task<ServiceResponse> GetAllDistrictByState(string StateID);

        /// <summary>
        /// Expects a district id obtained from GetAllDistrictByState. A change of state means
        /// fetching districts and then cities again.
        /// </summary>
        Task<ServiceResponse> GetAllCitiesByDistrict(string DistrictID);

        Task<ServiceResponse> GetOnlineOrganizations();

        /// <summary>
        /// Takes the same kind of country id as GetAllStatesByCountryOrRegion.
        /// </summary>
        Task<ServiceResponse> GetRegionsByCountry(string CountryID);

        /// <summary>
        /// Checks several unique fields in one call. The mobile number has its own check in
        /// CheckUniqueMobileNumberAsync, so both calls are needed to cover every field.
        /// </summary>
        Task<ServiceResponse> CheckUniqueDataAsync(string EmailID, string Username, string OrgID, string PANNo);

        Task<ServiceResponse> CheckUniqueMobileNumberAsync(string MobileNumber);

        /// <summary>
        /// Has no bearer token parameter, unlike UpdateProfile, which sends the same Participant
        /// shape for an existing user.
        /// </summary>
        Task<ServiceResponse> RegisterAsync(Participant participant);

        /// <summary>
        /// Filters travel as one settings object here, unlike the separate string parameters of
        /// GetPointsStatementList.
        /// </summary>
        Task<ServiceResponse> GetAccountSummaryAsync(string bearerToken,
                                                     AccountSummaryFilterSettings filterSettings);

        /// <summary>
        /// Get the filtered Earn History data
        /// </summary>
        Task<ServiceResponse> GetEarnHistoryAsync(string bearerToken, EarnHistoryFilterSettings filterSettings);

        /// <summary>
        /// Get the User Details using ID
        /// </summary>
        Task<ServiceResponse> GetUserDetailsByIDAsync();

        /// <summary>
        /// Get Profile Picture
        /// </summary>
        Task<ServiceResponse> GetProfilePictureAsync();

        /// <summary>
        /// Update Profile Picture
        /// </summary>
        Task<ServiceResponse> UpdateProfilePictureAsync(string userId, byte[] fileData, string bearerToken);

        /// <summary>
        /// Get Home Page
        /// </summary>
        Task<ServiceResponse> GetHomePageAsync(string bearerToken, string culture);

        /// <summary>
        /// Gets a hub's data
        /// </summary>
        /// <param name="menuId">The hub's identifier</param>
        Task<ServiceResponse> GetHubDataAsync(string bearerToken,
                                                 string menuId, string culture);

        /// <summary>
        /// Carries the file bytes together with a file name and a document type. UpdatePanName and
        /// UpdateOrgGSTName take only a file name and no bytes.
        /// </summary>
        Task<ServiceResponse> UpdateUserDocProofAsync(string userId, byte[] fileData, string fileName, string Doctype);

        /// <summary>
        /// Sends a file name against a user id, with no file content.
        /// </summary>
        Task<ServiceResponse> UpdatePanName(string userId, string fileName);


        /// <summary>
        /// Keyed by organisation id rather than user id, and carries the GST number alongside the
        /// file name.
        /// </summary>
        Task<ServiceResponse> UpdateOrgGSTName(string orgId, string GSTNumber, string fileName);

        /// <summary>
        /// The coupons go as a single string, so a caller holding a list has to join it into one
        /// value first.
        /// </summary>
        Task<ServiceResponse> SubmitClaim(string couponslist);

        /// <summary>
        /// Get User Current Points
        /// </summary>
        Task<ServiceResponse> GetUserCurrentPoints(string bearerToken);

        /// <summary>
        /// Single sign-on redirect to the catalogue
        /// </summary>
        Task<ServiceResponse> SSOCatalogueRedirect(string bearerToken);
    }
}
