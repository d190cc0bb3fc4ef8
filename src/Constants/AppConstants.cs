/*
 * Holds the app's fixed strings and the session state that pages read and write through static
 * fields. Settings mixes key-name strings with live session values. Urls holds service paths that
 * callers join to a services root and fill with string.Format. The remaining nested classes hold
 * error codes, type names and role names that incoming data is compared against. Static
 * initializers run once, in textual order within each class, so values built from TestServicesRoot
 * keep the value it had when the class was first used and do not follow later changes to it.
 */
using System;
using System.Collections.ObjectModel;
using FendaRex.Solmeza.Models;
using Xamarin.Forms;

namespace FendaRex.Solmeza.Constants
{
    public static class AppConstants
    {
        /// <summary>
        /// A key name rather than a value.
        /// </summary>
        public const string RIDKey = "RID";

        //
        // Keys and values kept for the session
        //
        public static class Settings
        {
            /// <summary>
            /// These five fields each hold their own name as text, unlike the fields from
            /// PlatformOs down, which hold live session values.
            /// </summary>
            public static string ServicesRoot = "ServicesRoot";
            public static string InstanceUrl = "InstanceUrl";
            public static string Orgcode = "Orgcode";
            public static string OrgcodeForInstanceUrl = "OrgcodeForInstanceUrl";
            public static string Username = "Username";
            /// <summary>
            /// Has no initializer, so it stays null until some code assigns it.
            /// </summary>
            public static string PlatformOs;
            public static string LoginType = "username";
            /// <summary>
            /// Passed as the login type when the activation page looks up account details, starting
            /// as "username".
            /// </summary>
            public static string ActivateType = "username";
            /// <summary>
            /// Starts as "login". The activation page overwrites it with "Activation" when OTP
            /// activation is chosen, and nothing shown sets it back.
            /// </summary>
            public static string loginMode = "login";
            /// <summary>
            /// referenceID and activateRefID start null.
            /// </summary>
            public static string referenceID;
            public static string activateRefID;
            /// <summary>
            /// Both flags default to false; isOTPActivate follows the activation page's OTP check
            /// box.
            /// </summary>
            public static bool isOTPLogin;
            public static bool isOTPActivate;
            /// <summary>
            /// Null until a hub list is cached, so readers must handle null.
            /// </summary>
            public static ObservableCollection<HubComponentDisplayModel> cachedHub;
            /// <summary>
            /// Defaults to DateTime.MinValue, so any elapsed-time check against it treats points as
            /// never loaded.
            /// </summary>
            public static DateTime datePointsLoaded;
        }

        //
        // The loyalty platform's services
        //
        public static class Urls
        {
            /// <summary>
            /// Every relative path below is appended to a services root. The three page URLs,
            /// InstanceInfoServiceTemplate and loaderContent.url copy this value once, at
            /// initialization.
            /// </summary>
            public static string TestServicesRoot = "http://localhost:5080";
            public static string menuId = "solmeza";

            /// <summary>
            /// Built once, when Urls is first used. It relies on TestServicesRoot being declared
            /// above it: a field placed later would still be null here, and the result would be
            /// just "/terms".
            /// </summary>
            public static string TermsAndConditionsUrl = TestServicesRoot + "/terms";
            public static string PrivacyPolicyUrl = TestServicesRoot + "/privacy";
            public static string ContactUsUrl = TestServicesRoot + "/contact";
            /// <summary>
            /// BricksUrl and PowerBiReportURL have no initializer and stay null until assigned.
            /// </summary>
            public static string BricksUrl;
            public static string PowerBiReportURL;

            public static string AuthServicePath = "/token";
            /// <summary>
            /// Filled with string.Format, for example "user1", "username", "login" give
            /// /v1.0/account/details?loginId=user1&amp;loginType=username&amp;mode=login. Values
            /// are inserted as given, without URL encoding.
            /// </summary>
            public static string GetAccountDetails = "/v1.0/account/details?loginId={0}&loginType={1}&mode={2}";
            public static string SendOTP = "/v1.0/otp/send";
            public static string validateActivateOTP = "/v1.0/activation/validate-otp";
            public static string ValidateServicePath = "/v1.0/activation/validate";
            public static string ActivateServicePath = "/v1.0/activation/activate";
            /// <summary>
            /// {0} is a mobile number placed directly into the query.
            /// </summary>
            public static string MyProfileExtention = "/v1.0/participants/extension?mobile={0}";
            public static string ResetPasswordServicePath = "/v1.0/account/password/reset";
            public static string ChangePasswordServicePath = "/v1.0/account/password/change";
            public static string UpdateChangePasswordActivity = "/v1.0/activity/password-changed";
            public static string ChangeSecurityQuestionServicePath = "/v1.0/account/security-question";
            public static string getActivationWeburl = "/v1.0/activation/web-url";

            public static string ProfileInfoServicePath = "/v1.0/me";
            /// <summary>
            /// {0} is the participant id; GetProfilePictureServicePath takes the same argument.
            /// </summary>
            public static string GetParticipantDetailsServicePath = "/v1.0/participants/{0}";
            public static string UpdateProfileServicePath = "/v1.0/participants/profile";
            public static string GetProfilePictureServicePath = "/v1.0/participants/{0}/picture";
            public static string UpdateProfilePictureServicePath = "/v1.0/participants/picture";
            public static string UpdatePANProofServicePath = "/v1.0/documents/pan";
            public static string UpdateGSTProofServicePath = "/v1.0/documents/gst";
            public static string UpdatePANNameServicePath = "/v1.0/participants/pan-file";
            public static string UpdateOrgGSTServicePath = "/v1.0/organisations/gst";
            public static string MenuPlatformServicePath = "/v1.0/menus";
            public static string LanguageServicePath = "/v1.0/platform/settings";
            public static string LoginActivityReport = "/v1.0/activity/login";
            public static string LogOutActivityReport = "/v1.0/activity/logout";
            public static string SendDeviceIdServicePath = "/v1.0/devices";

            public static string HomeServicePath = "/v1.0/home";
            /// <summary>
            /// {0} is the hub id and {1} the culture name.
            /// </summary>
            public static string HubDataServicePath = "/v1.0/hubs/{0}?culture={1}";
            public static string UserCurrentPointSummary = "/v1.0/points/summary";
            /// <summary>
            /// Takes three arguments: the page id, then the user culture, then the platform
            /// culture.
            /// </summary>
            public static string UserPointSummary = "/v1.0/points/summary-pages/{0}?userCulture={1}&platformCulture={2}";
            public static string UserCurrentPointsServicePath = "/v1.0/points/current";
            public static string AccountSummaryReportServiceNewPath = "/v1.0/reports/account-summary";
            /// <summary>
            /// Needs twelve format arguments. Index 11 supplies the name of the first query
            /// parameter, and indexes 0 to 10 supply its value followed by the ten filters in
            /// order. string.Format throws FormatException if fewer than twelve are passed.
            /// </summary>
            public static string EarnHistoryReportServicePath = "/v1.0/reports/earn-history?{11}={0}&fromDate={1}&toDate={2}&region={3}&state={4}&memberName={5}&memberRole={6}&shopName={7}&mobileNo={8}&pageNumber={9}&itemsPerPage={10}";
            /// <summary>
            /// Already carries a query string, so further parameters must be added with &amp;
            /// rather than ?.
            /// </summary>
            public static string PointsStatementList = "/v1.0/PointsStatement?sortAscending=false";
            public static string redeemedStatementList = "/v1.0/PointsStatement/Redeemed/Points?sortAscending=false";
            public static string PromotionsList = "/v1.0/promotions";
            public static string MenuMessageArticleDetailServiceTemplate = "/v1.0/messagepages/{0}/articles?culture={1}";
            public static string MessageArticleDetailServiceTemplate = "/v1.0/messagepages/{0}/articles/{1}?culture={2}";
            /// <summary>
            /// Ends with a slash so an id can be appended by concatenation; RedeemPointsTemplate is
            /// used the same way.
            /// </summary>
            public static string MenuArticleImageServiceTemplate = "/v1.0/files/";
            public static string ContentPageServiceTemplate = "/v1.0/contentpages/{0}?culture={1}";
            public static string GetFileLibrary = "/v1.0/files/{0}";
            public static string PerformanceServicePath = "/v1.0/performance/{0}";

            /// <summary>
            /// {0} is the username and {1} the coupon list, both placed into the query as given.
            /// </summary>
            public static string SubmitClaimCounpons = "/v1.0/claims/coupons?username={0}&coupons={1}";
            /// <summary>
            /// Seven arguments: {0} goes in the path, and {1} to {6} are the claim and sale date
            /// ranges, the value and the page size.
            /// </summary>
            public static string MyAwardsFilterServiceTemplate = "/v1.0/myawards/{0}?claimEndDate={1}&claimStartDate={2}&saleEndDate={3}&saleStartDate={4}&value={5}&itemsPerPage={6}";
            public static string UpdateSelectedRewardServicePath = "/v1.0/goalquest/selected-reward";
            public static string SelectedRewardServiceTemplate = "/v1.0/goalquest/selected-goal";
            public static string RedeemPointsTemplate = "/v1.0/catalogue/sso/";
            /// <summary>
            /// Seven arguments: claim form id, page size, user id, claim status, the date range and
            /// the value.
            /// </summary>
            public static string ClaimFormFilterServiceTemplate = "/v1.0/claimforms/{0}/sales?itemsPerPage={1}&userId={2}&claimStatus={3}&fromDate={4}&toDate={5}&value={6}";
            public static string ClaimConfigServiceTemplate = "/v1.0/claimforms/{0}/config";
            /// <summary>
            /// {0} is the claim form id and {1} the sale id.
            /// </summary>
            public static string SaleClaimServiceTemplate = "/v1.0/claimforms/{0}/sales/{1}/claim";
            /// <summary>
            /// Unlike the other paths this one is absolute, already joined to TestServicesRoot, so
            /// it must not be prefixed with a root again.
            /// </summary>
            public static string InstanceInfoServiceTemplate = TestServicesRoot + "/v1.0/instances/{0}";

            public static string RegistrationServicePath = "/v1.0/register";
            /// <summary>
            /// All three values go into one request; an empty string leaves that parameter present
            /// but blank.
            /// </summary>
            public static string CheckUniqueDataServicePath = "/v1.0/register/check?email={0}&username={1}&pan={2}";
            public static string CheckUniqueMobileNumberServicePath = "/v1.0/register/check-mobile?mobile={0}";
            public static string JobRoleServicePath = "/v1.0/jobroles";
            public static string CountriesServicePath = "/v1.0/countries";
            public static string CountryDialCode = "/v1.0/countries/dial-codes";
            /// <summary>
            /// Ends in "=", so the id is concatenated rather than formatted.
            /// StatesByRegionServicePath and RegionsByCountryservicePath work the same way, while
            /// the district and city paths use {0}.
            /// </summary>
            public static string StatesByCountryServicePath = "/v1.0/states?countryId=";
            public static string StatesByRegionServicePath = "/v1.0/states?regionId=";
            public static string DistrictByStateServicePath = "/v1.0/districts?stateId={0}";
            public static string CitiesByDistrictServicePath = "/v1.0/cities?districtId={0}";
            public static string RegionsByCountryservicePath = "/v1.0/regions?countryId=";
            public static string AllOrganisationsServicePath = "/v1.0/organisations/online";
        }

        public static class loadUrls
        {
            public static class loaderContent
            {
                /// <summary>
                /// Absolute, like InstanceInfoServiceTemplate, and takes Urls.TestServicesRoot as
                /// it stands when Urls initializes.
                /// </summary>
                public static string url = Urls.TestServicesRoot + "/v1.0/activation/web-form";
                /// <summary>
                /// The three form ids start as empty strings rather than null.
                /// </summary>
                public static string regId = string.Empty;
                public static string companyId = string.Empty;
                public static string activationFormId = string.Empty;
            }
        }

        public static class ApiConstants
        {
            /// <summary>
            /// "Bearer" is the scheme name for an Authorization header. TokenTypeBearer is lower
            /// case for comparing a token response's type, so a case-sensitive comparison needs the
            /// matching constant.
            /// </summary>
            public const string AuthenticationSchemeBearer = "Bearer";
            public const string TokenTypeBearer = "bearer";
        }

        public static class AuthError
        {
            /// <summary>
            /// Error codes from the token endpoint; invalid_grant is the standard OAuth 2.0 code
            /// for rejected credentials.
            /// </summary>
            public const string InvalidUserNameOrPassword = "invalid_grant";
            public const string AccountLockedOut = "account_locked";
            public const string AccountDisabled = "account_disabled";
            public const string PasswordExpired = "password_expired";
            public const string OTPInvalid = "invalid_otp";
        }

        public static class ApiErrorReason
        {
            /// <summary>
            /// Reason codes carried in API error bodies, compared as exact strings.
            /// </summary>
            public const string Validation_InvalidCredentials = "Validation_InvalidCredentials";
            public const string Validation_UserAlreadyActive = "Validation_UserAlreadyActive";
        }

        public static class MessageType
        {
            /// <summary>
            /// Message names, so sender and subscriber must use the same constant.
            /// </summary>
            public const string ActivationDone = "ActivationDone";
            public const string MyAwardsFiltersUpdated = "MyAwardsFiltersUpdated";
        }

        public static class Colors
        {
            /// <summary>
            /// Declared static readonly rather than const because Color is a struct, which C# does
            /// not allow as a constant.
            /// </summary>
            public static readonly Color PasswordValidityInfoColor = Color.Gray;
            public static readonly Color PasswordValidityErrorColor = Color.Red;
        }

        public static class ComponentType
        {
            /// <summary>
            /// Component type names, all in camelCase.
            /// </summary>
            public const string CmsPage = "cmsPage";
            public const string MessagePage = "messagePage";
            public const string League = "league";
            public const string MyPerformance = "myPerformance";
            public const string GoalQuest = "goalQuest";
            public const string MyAwards = "myAwards";
            public const string ClaimForm = "claimForm";
            public const string Links = "links";
        }

        public static class GroupId
        {
            /// <summary>
            /// Sentinel value meaning no valid group.
            /// </summary>
            public const long Invalid = -1;
        }

        public static class MenuType
        {
            /// <summary>
            /// Mostly PascalCase, but PointsSummaryPage is all lower case, so case-sensitive
            /// matching must use that exact form.
            /// </summary>
            public const string Expand = "Expand";
            public const string Quizpage = "Quizpage";
            public const string PowerBIReportPage = "PowerBIReportPage";
            public const string ExternalLink = "ExternalLink";
            public const string QuestionPage = "QuestionPage";
            public const string MessagePage = "MessagePage";
            public const string PointsSummaryPage = "pointssummarypage";
            public const string MyAwards = "MyAwards";
        }

        public static class MessageDisplayType
        {
            public const string TeaserImage = "TeaserImage";
            public const string TeaserImageAndTitle = "TeaserImageAndTitle";
            public const string TeaserImageAndTitleAndTeaserCopy = "TeaserImageAndTitleAndTeaserCopy";
        }

        public static class SaleAttribute
        {
            public const string DateOfSale = "DateOfSale";
            public const string Description = "Description";
            public const string Product = "Product";
            public const string Quantity = "Quantity";
            public const string SellingUser = "SellingUser";
            public const string Value = "Value";
        }

        public static class SaleClaim
        {
            /// <summary>
            /// Status texts a sale's claim status is compared with.
            /// </summary>
            public const string ClaimedStatus = "Claimed";
            public const string UnclaimedStatus = "Unclaimed";
        }

        public static class UserRole
        {
            public const string Retailer = "Retailer";
            public const string Mechanic = "Mechanic";
            public const string TSO = "TSO";
            public const string ASM = "ASM";
            public const string RSM = "RSM";
            /// <summary>
            /// Contains spaces, unlike the other role names.
            /// </summary>
            public const string ProgramControllerIndia = "Program Controller India";
        }
    }
}
