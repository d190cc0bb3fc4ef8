/*
 * Home page of the app, which loads the signed-in user's data when it appears and turns taps into
 * navigation. OnAppearing checks connectivity and the store version, then requests a bearer token
 * if none is cached and loads the profile into Global.userdata if needed. Next it shows or hides
 * the points and coupon sections by job role and computes a profile-completeness score out of 20
 * from profile fields and the picture. It then starts the data fetch and registers for OneSignal
 * ids. Page properties notify bindings through RaisePropertyChanged, and the pagination fields
 * here drive the handlers in HomePage.Paging.cs.
 */
using System;
using System.IO;
using System.Net;
using System.Timers;
using System.Diagnostics;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

using Acr.UserDialogs;
using Com.OneSignal;
using Newtonsoft.Json;
using Plugin.Multilingual;
using Plugin.LatestVersion;
using Plugin.Connectivity;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.PageModels;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Networking;
using FendaRex.Solmeza.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using CarouselView.FormsPlugin.Abstractions;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage, INotifyPropertyChanged
    {
        #region [ Variable Declaration ]
        //-----------------------------------------
        // Variable Declaration
        //-----------------------------------------

        LoginReport _report;

        // Other
        public HomePageModel PageModel;
        LanguageResponse languageResponse = new LanguageResponse();
        /// <summary>
        /// Display models whose item lists hold the current page of league, claim-form and award
        /// records. The paging handlers refill them from the matching Global lists.
        /// </summary>
        LeagueDisplayModel LeagueModel = new LeagueDisplayModel();
        ClaimFormDisplayModel ClaimModel = new ClaimFormDisplayModel();
        MyAwardsListDisplayModel MyAwardsModel = new MyAwardsListDisplayModel();

        /// <summary>
        /// Set true once a bearer token is fetched or reused from Data.userBearerToken. bearerToken
        /// holds the string passed to FetchProfileInfoAsync and stays empty until then.
        /// </summary>
        bool gotBearerToken;
        string bearerToken = string.Empty;

        /// <summary>
        /// Paging state for each list: Start is the zero-based offset into the Global list, and
        /// RecordsPerPage is the page size of 5. End is the Take count and equals RecordsPerPage.
        /// CurrentPageNumber is one-based, and TotalPageNumber defaults to 0.
        /// </summary>
        int LeagueStart;
        int MyAwardsStart;
        int ClaimFormsStart;
        int LeagueRecordsPerPage = 5;
        int MyAwardsRecordsPerPage = 5;
        int ClaimFormsRecordsPerPage = 5;
        int LeagueEnd = 5;
        int MyAwardsEnd = 5;
        int ClaimFormsEnd = 5;
        int LeagueCurrentPageNumber = 1;
        int MyAwardsCurrentPageNumber = 1;
        int ClaimFormsCurrentPageNumber = 1;
        int LeagueTotalPageNumber;
        int MyAwardsTotalPageNumber;
        int ClaimFormsTotalPageNumber;
        string GoalQuestID;

        bool HasClaims = false;

        /// <summary>
        /// Page-local client used for user details and the profile picture. The token, profile,
        /// login-report and device-id calls go through App.servicesClient instead.
        /// </summary>
        ServicesClient servicesClient = new ServicesClient();
        GoalQuestDisplayModel GoalQuestModel = new GoalQuestDisplayModel();
        ObservableCollection<Performance> performance = new ObservableCollection<Performance>();

        /// <summary>
        /// Running count of filled profile items, at most 20: up to 19 from
        /// CalculateProfileCompleteness plus 1 for a profile picture. It is a float so the
        /// percentage division below is not integer division.
        /// </summary>
        float profilecompleteness = 0;

        /// <summary>
        /// Backing fields for IsDataNotReady and IsWebViewVisible, whose properties are in
        /// HomePage.Paging.cs.
        /// </summary>
        bool _isDataNotReady;
        bool _isWebViewVisible;

        #endregion

        #region [ Properties ] 
        //-----------------------------------------
        // Properties
        //-----------------------------------------

        private string _pageTitle;
        public string PageTitle
        {
            get { return _pageTitle; }
            set
            {
                _pageTitle = value;
                // With no argument, CallerMemberName supplies PageTitle as the property name. The
                // other setters in this region rely on the same mechanism.
                RaisePropertyChanged();
            }
        }

        private string _isUserLoggedIn;
        public string IsUserLoggedIn
        {
            get { return _isUserLoggedIn; }
            set
            {
                _isUserLoggedIn = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification. It keeps TryPresentLoginScreen from
        /// showing the login page twice.
        /// </summary>
        public bool IsPresentingLoginScreen { get; set; }

        private bool _isDataReady;
        public bool IsDataReady
        {
            get { return _isDataReady; }
            set
            {
                _isDataReady = value;
                RaisePropertyChanged();
            }
        }

        string hubPageId = "b2dab8ac-6cf7-4978-86c1-9159b73287a3";

        ObservableCollection<HubComponentDisplayModel> _hubItems;
        public ObservableCollection<HubComponentDisplayModel> HubItems
        {
            get { return _hubItems; }
            set
            {
                _hubItems = value;
                RaisePropertyChanged();
            }
        }

        private string _cmsContentBody;

        public string CMSContentBody
        {
            get
            {
                return _cmsContentBody;
            }

            set
            {
                _cmsContentBody = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region [ Commands ]
        //-----------------------------------------
        // Commands
        //-----------------------------------------

        public Command RefreshCommand
        {
            // Each read builds a new Command around RefreshCommand_Execute.
            get { return new Command(RefreshCommand_Execute); }
        }

        #endregion

        #region [ Refresh Data Operations ]
        //---------------------------------------
        // Refresh Data Operations
        //---------------------------------------

        void RefreshCommand_Execute()
        {
            // TryFetchData is async void and is not awaited, so IsDataReady becomes true as soon
            // as the fetch starts, not when it completes.
            TryFetchData();
            IsDataReady = true;
        }

        async void TryFetchData()
        {
            // Without a connection nothing is fetched. The alert goes through
            // BeginInvokeOnMainThread so it runs on the UI thread.
            if (CrossConnectivity.Current.IsConnected)
            {
                // * Fetch Data * //
                await FetchData();
            }

            // * No Network Connection * //
            else
            {
                Device.BeginInvokeOnMainThread(async () => { await DisplayAlert(AppStrings.General.NotConnectedAlertTitle, AppStrings.General.NotConnectedAlertText, AppStrings.General.NotConnectedAlertButtonText); });
            }
        }
        #endregion

        #region [ Control Events ]
        //-------------------------------------
        // Control Events
        //-------------------------------------

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Does nothing when no handler is subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        void LinksList_LinkTapped(object sender, ItemTappedEventArgs e)
        {
            // Only LinkItem entries with a non-blank, absolute, well-formed URL are opened.
            // Relative or malformed links are ignored without feedback.
            if (e.Item != null)
            {
                if (e.Item is LinkItem)
                {
                    string url = (e.Item as LinkItem).Link;

                    if (!string.IsNullOrWhiteSpace(url) && Uri.IsWellFormedUriString(url, UriKind.Absolute))
                    {
                        // Opening is queued on a background task, so the tap handler returns at
                        // once.
                        Task.Run(() => { Device.OpenUri(new Uri(url)); });
                    }
                }
            }
        }

        void Points_Tapped(object sender, EventArgs e)
        {
            // The balance label's current text is handed to the history page. Only the "Earned"
            // parameter leads to navigation, with PointType 1; for any other parameter the page is
            // built but not pushed. The parameter must be non-null, since ToString is called on
            // it.
            PointsHistoryPage page = new PointsHistoryPage(BalancePointsValueLabel.Text);

            if (((TappedEventArgs)e).Parameter.ToString() == "Earned")
            {
                page.PointType = 1;
                Navigation.PushAsync(page);
            }
        }

        void ClaimButton_Clicked(object sender, EventArgs e)
        {
            var page = new ClaimPage();
            // The claim and scan handlers differ only in the ClaimType given to ClaimPage:
            // coupon-code entry here, barcode scan in the next handler.
            page.ClaimType = (int)ClaimPage.ClaimTypes.EnterCouponCode;
            Navigation.PushAsync(page);
        }

        void ScanCouponTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var page = new ClaimPage();
            page.ClaimType = (int)ClaimPage.ClaimTypes.ScanBarCode;
            Navigation.PushAsync(page);
        }

        void ViewAllTapGestureRecognizer_Clicked(object sender, EventArgs e)
        {
            DetailsPage page = new DetailsPage();

            // Maps the tap's command parameter to a DetailsPage type. An unmatched parameter still
            // pushes the page with its default PageType.
            if (((TappedEventArgs)e).Parameter.ToString() == "News")
            {
                page.PageType = (int)DetailsPage.PageTypes.News;
            }
            else if (((TappedEventArgs)e).Parameter.ToString() == "Parts")
            {
                page.PageType = (int)DetailsPage.PageTypes.Parts;
            }
            else if (((TappedEventArgs)e).Parameter.ToString() == "Career")
            {
                page.PageType = (int)DetailsPage.PageTypes.Career;
            }
            else if (((TappedEventArgs)e).Parameter.ToString() == "Shop")
            {
                page.PageType = (int)DetailsPage.PageTypes.Shop;
            }
            else if (((TappedEventArgs)e).Parameter.ToString() == "Training")
            {
                page.PageType = (int)DetailsPage.PageTypes.Training;
            }
            else if (((TappedEventArgs)e).Parameter.ToString() == "Technology")
            {
                page.PageType = (int)DetailsPage.PageTypes.Technology;
            }
            Navigation.PushAsync(page);
        }

        #endregion

        #region [ Implementation ]
        //---------------------------------------
        // Implementation
        //---------------------------------------

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so Xamarin.Forms does not pop the
            // page. BackButton runs without being awaited.
            BackButton();
            return true;
        }

        async void BackButton()
        {
            // On Android, an OTP login first saves IsLoggedIn as "True" so it persists once the
            // app closes, then the main window is closed. On iOS the press is absorbed and nothing
            // else happens.
            if (Device.RuntimePlatform.Equals("Android"))
            {
                //For Otp login - When back btn is pressed while logging in with OTP
                if (AppConstants.Settings.isOTPLogin)
                {
                    App.Current.Properties["IsLoggedIn"] = "True";
                    await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                }
                Process.GetCurrentProcess().CloseMainWindow();
            }
            else if (Device.RuntimePlatform.Equals("iOS"))
            {
                //Don't have any hadling for iOS device
            }
        }
        #endregion

        #region [ Constructors ] 
        //-----------------------------------------
        // Constructors
        //-----------------------------------------

        public HomePage()
        {
            try
            {
                // InitializeComponent must run before Init, because Init writes to named XAML
                // elements that exist only after it. Any exception during construction is
                // swallowed, which leaves a partly built page.
                InitializeComponent();

                // Initialize
                Init();

                // Bind to Local ViewModel
                BindingContext = this;

                // Set Culture Info Info
                if (!string.IsNullOrEmpty(AppResources.Culture.ToString()))
                {
                    CrossMultilingual.Current.CurrentCultureInfo = AppResources.Culture;
                }
            }
            catch (Exception)
            {
                // Log Exception
            }
        }
        #endregion

        #region [ Overrides ] 
        //-----------------------------------------
        // Overrides
        //-----------------------------------------

        protected override async void OnAppearing()
        {
            try
            {
                // Base
                base.OnAppearing();

                //For Otp login - to set login to true while logging in with OTP
                if (AppConstants.Settings.isOTPLogin)
                {
                    // Marks an OTP login as logged in within the application properties. Unlike
                    // the back-button path, it is not saved with SavePropertiesAsync here.
                    App.Current.Properties["IsLoggedIn"] = "True";
                }

                // Network connection check
                if (CrossConnectivity.Current.IsConnected)
                {
                    // * If Latest Version of App is not used, provide a prompt to upgrade * //
                    var isLatest = await CrossLatestVersion.Current.IsUsingLatestVersion();

                    // The store name only changes the message text: any PlatformOs other than
                    // "Android" gets the App Store wording.
                    var storeName = AppConstants.Settings.PlatformOs == "Android" ? "Play Store" : "App Store";
                    // When a newer version exists, only the update alert is shown and the rest of
                    // loading in the else branch is skipped. The Update App action opens the store
                    // listing.
                    if (!isLatest)
                    {
                        var config = new AlertConfig
                        {
                            Message = "Updated Version of Solmeza India Rewards App is available in the " + storeName,
                            OkText = "Update App",
                            OnAction = async () =>
                            {
                                await CrossLatestVersion.Current.OpenAppInStore();
                            }
                        };
                        UserDialogs.Instance.Alert(config);
                    }
                    else
                    {
                        // * Check if Bearer Token exists, meaning, user has logged in earlier and we have the token * //
                        if (Data.userBearerToken == null || Data.userBearerToken == string.Empty)
                        {
                            // A null or empty cached token triggers a token request. Otherwise the
                            // cached token is reused without a network call.
                            await GetUserBearerTokenAsync();
                        }
                        else
                        {
                            gotBearerToken = true;
                            bearerToken = Data.userBearerToken;
                        }

                        // * If No User Profile Saved Locally * //
                        if (Global.userdata.id == null)
                        {
                            // * Pull User Details * //
                            var profileResponse = await App.servicesClient.FetchProfileInfoAsync(bearerToken);

                            // On success the fetched profile replaces Global.userdata and switches
                            // both the plugin culture and AppResources to the profile's culture.
                            if (profileResponse.StatusCode.Equals(HttpStatusCode.OK))
                            {
                                Global.userdata = JsonConvert.DeserializeObject<UserData>(profileResponse.Content);
                                CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo(Global.userdata.culture);
                                AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                            }
                        }

                        // Runs whether or not the profile fetch succeeded, reading whatever
                        // Global.userdata holds at this point.
                        FullNameLabel.Text = Global.userdata.firstName + " " + Global.userdata.lastName;
                        // Retailer and Mechanic roles see the points, claim-coupon and scan-coupon
                        // sections. Every other role gets the reduced layout below.
                        if (Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.Retailer
                            || Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.Mechanic)
                        {
                            PointsSectionHeader.IsVisible = true;
                            PointsSection.IsVisible = true;
                            ClaimCouponHeader.IsVisible = true;
                            ClaimCouponSection.IsVisible = true;
                            ScanCouponHeader.IsVisible = true;
                            ScanCouponSection.IsVisible = true;
                        }
                        else
                        {
                            EarnedPointsLayout.IsVisible = true;
                            RedeemedPointsLayout.IsVisible = false;
                            BalancePointsLayout.IsVisible = false;
                            // Rows 1 to 4 of PointsGrid collapse to zero height, and column 0 of
                            // ProfileDetailsGrid to zero width, so star-sized column 1 takes all
                            // the width.
                            PointsGrid.RowDefinitions[1].Height = 0;
                            PointsGrid.RowDefinitions[2].Height = 0;
                            PointsGrid.RowDefinitions[3].Height = 0;
                            PointsGrid.RowDefinitions[4].Height = 0;
                            ClaimCouponHeader.IsVisible = false;
                            ClaimCouponSection.IsVisible = false;
                            ScanCouponHeader.IsVisible = false;
                            ScanCouponSection.IsVisible = false;
                            ProfileDetailsGrid.ColumnDefinitions[0].Width = 0;
                            ProfileDetailsGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                        }

                        // On an OK user-details response the count is reset to 0 and rebuilt by
                        // CalculateProfileCompleteness.
                        var response = await servicesClient.GetUserDetailsByIDAsync();
                        if (response != null)
                        {
                            if (response.StatusCode.Equals(HttpStatusCode.OK))
                            {
                                profilecompleteness = 0;
                                CalculateProfileCompleteness(response);
                            }
                        }

                        if (Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.Retailer || Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.Mechanic)
                        {
                            // The profile picture, and the one point it adds, is loaded only for
                            // the Retailer and Mechanic roles.
                            response = await servicesClient.GetProfilePictureAsync();

                            if (response != null)
                            {
                                if (response.StatusCode == HttpStatusCode.OK)
                                {
                                    try
                                    {
                                        var profileDetails = JsonConvert.DeserializeObject<ProfilePictureApiResponse>(response.Content);

                                        if (profileDetails != null)
                                        {
                                            var base64pic = profileDetails.ProfilePicturePath;
                                            if (!string.IsNullOrEmpty(profileDetails.ProfilePicturePath))
                                            {
                                                profilecompleteness++;
                                                // The picture path arrives as a data URI. Everything
                                                // up to and including the 7-character marker
                                                // "base64," is dropped, leaving only the encoded
                                                // bytes.
                                                int index = base64pic.IndexOf("base64,");
                                                base64pic = base64pic.Substring(index + 7);

                                                if (!string.IsNullOrEmpty(base64pic))
                                                {
                                                    // Convert.FromBase64String throws FormatException on
                                                    // invalid input. The surrounding catch absorbs it
                                                    // and leaves the image unchanged.
                                                    var bytes = Convert.FromBase64String(base64pic);

                                                    // FromStream takes a factory, so each load gets a
                                                    // fresh MemoryStream over the same decoded bytes.
                                                    ProfilePicImage.Source = ImageSource.FromStream(
                                                       () => new MemoryStream(bytes));
                                                }
                                                else
                                                {
                                                    ProfilePicImage.Source = ImageSource.FromFile("default_profile.png");
                                                }
                            
                                            }
                                            else
                                            {
                                                // An empty picture path shows the bundled default
                                                // image and adds no point.
                                                ProfilePicImage.Source = ImageSource.FromFile("default_profile.png");
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        //JSON deserialisation error
                                    }
                                }
                            }
                        }
                        // Score out of 20 as a percentage, truncated by the int cast. For example,
                        // 15 items give 15 / 20 = 0.75, shown as "75%" with a progress of 0.75.
                        // Both are written after the picture step so its point is included.
                        ProfileCompletenessValueLabel.Text = ((int)((profilecompleteness / 20) * 100)).ToString() + "%";
                        ProfileCompletenessProgress.Progress = (profilecompleteness / 20);

                        // * Check Network Status Before Fetching Data * //
                        TryFetchData();

                        //Send Device ID for Notification
                        Notification();
                    }

                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () => { await DisplayAlert(AppStrings.General.NotConnectedAlertTitle, AppStrings.General.NotConnectedAlertText, AppStrings.General.NotConnectedAlertButtonText); });
                }
            }
            catch (Exception)
            {
                // Track/Handle Exception
            }
        }

        /// <summary>
        /// Adds one point for each non-empty field: six from Global.userdata and thirteen from the
        /// participant details in the response, for at most 19. The caller resets the counter
        /// first. An exception stops counting at the field reached and keeps the points added so
        /// far.
        /// </summary>
        private void CalculateProfileCompleteness(ServiceResponse response)
        {
            try
            {
                if (!string.IsNullOrEmpty(Global.userdata.firstName))
                {
                    profilecompleteness++;
                }
                if (!string.IsNullOrEmpty(Global.userdata.lastName))
                {
                    profilecompleteness++;
                }
                if (!string.IsNullOrEmpty(Global.userdata.primaryJobRoleDescription))
                {
                    profilecompleteness++;
                }
                // Organisation is an object, so it counts when it is non-null rather than
                // non-empty.
                if (Global.userdata.primaryOrganisation != null)
                {
                    profilecompleteness++;
                }
                if (!string.IsNullOrEmpty(Global.userdata.mobileNumber))
                {
                    profilecompleteness++;
                }
                if (!string.IsNullOrEmpty(Global.userdata.email))
                {
                    profilecompleteness++;
                }

                if (response != null)
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {

                        var participant = JsonConvert.DeserializeObject<ParticipantApiResponse>(response.Content).ParticipantDetail;
                        if (!string.IsNullOrEmpty(participant.DateofBirth))
                        {
                            profilecompleteness++;
                        }
                        if (!string.IsNullOrEmpty(participant.ResidentialCountry))
                        {
                            profilecompleteness++;
                        }
                        if (!string.IsNullOrEmpty(participant.ResidentialState))
                        {
                            profilecompleteness++;
                        }
                        if (!string.IsNullOrEmpty(participant.ResidentialDistrict))
                        {
                            profilecompleteness++;
                        }
                        if (!string.IsNullOrEmpty(participant.ResidentialPostalCode))
                        {
                            profilecompleteness++;
                        }
                        if (!string.IsNullOrEmpty(participant.ResidentialCity))
                        {
                            profilecompleteness++;
                        }
                        if (!string.IsNullOrEmpty(participant.ResidentialAddress1))
                        {
                            profilecompleteness++;
                        }
                        if (!string.IsNullOrEmpty(participant.ResidentialAddress2))
                        {
                            profilecompleteness++;
                        }
                        if (!string.IsNullOrEmpty(participant.ResidentialAddress3))
                        {
                            profilecompleteness++;
                        }
                        if (!string.IsNullOrEmpty(participant.Gender))
                        {
                            profilecompleteness++;
                        }
                        if (!string.IsNullOrEmpty(participant.MaritalStatus))
                        {
                            profilecompleteness++;
                        }
                        if (!string.IsNullOrEmpty(participant.DateofAnniversary))
                        {
                            profilecompleteness++;
                        }
                        if (!string.IsNullOrEmpty(participant.PanNo))
                        {
                            profilecompleteness++;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Registers IdsAvailable with OneSignal. The callback supplies the OneSignal user id and
        /// push token once they are known.
        /// </summary>
        private void Notification()
        {
            OneSignal.Current.IdsAvailable(IdsAvailable);
        }

        private async void IdsAvailable(string userID, string pushToken)
        {
            // Sends the app user's id together with the OneSignal user id; the push token is not
            // passed on.
            await App.servicesClient.SendDeviceID(Global.userdata.id, userID);
        }

        /// <summary>
        /// Perform subscription initialisations.
        /// </summary>
        void Init()
        {
            try
            {
                // Resets the login-screen guard and the data-ready flag before the labels are
                // filled.
                IsPresentingLoginScreen = false;
                IsDataReady = false;

                // * Page Title * //
                Title = AppStrings.Home.PageTitle;
                ProfileCompletenessLabel.Text = AppStrings.Home.ProfileCompleteness;
                StockPriceLabel.Text = AppStrings.Home.StockPrice;
                EarnedPointsLabel.Text = AppStrings.Home.EarnedPoints;
                BurnedPointsLabel.Text = AppStrings.Home.BurnedPoints;
                BalancePointsLabel.Text = AppStrings.Home.BalancedPoints;
                ClaimCouponLabel.Text = AppStrings.Home.ClaimCoupon;
                ClaimCouponDescLabel.Text = AppStrings.Home.ClaimCoupon;
                ClaimButton.Text = AppStrings.Home.Claim;
                ScanCouponLabel.Text = AppStrings.Home.ScanCoupon;
                // Item templates for ComponentListView come from a ComponentTemplateSelector built
                // with this page.
                ComponentListView.ItemTemplate = new ComponentTemplateSelector(this);

            }
            catch (Exception)
            {
                // Log Exception
            }
        }
        #endregion

        #region [ UI Helpers ]
        //-------------------------------------
        // UI Helpers
        //-------------------------------------

        public async Task GetUserBearerTokenAsync()
        {
            // The indicator stays visible for the whole request and is hidden again after both the
            // success and the failure paths handled here.
            ShowNetworkOpIndicator(true);

            var response = await App.servicesClient.GetUserBearerTokenAsync();

            if (response != null)
            {
                if (response.StatusCode.Equals(HttpStatusCode.OK))
                {
                    try
                    {
                        var tokenResponse = JsonConvert.DeserializeObject<BearerTokenResponse>(response.Content);

                        // The token is accepted only when its type matches the bearer constant,
                        // ignoring case. Any other type leaves the cached token and gotBearerToken
                        // unchanged.
                        if (tokenResponse.TokenType.Equals(AppConstants.ApiConstants.TokenTypeBearer, StringComparison.OrdinalIgnoreCase))
                        {
                            // The token is kept in three places: the string in
                            // Data.userBearerToken and in this page's bearerToken, and the full
                            // response in Data.bearerToken.
                            Data.userBearerToken = tokenResponse.AccessToken;
                            bearerToken = Data.userBearerToken;
                            Data.bearerToken = tokenResponse;
                            gotBearerToken = true;

                            // Once a token is obtained, a login record is sent with the local
                            // time, source MobileApp, and the device's platform, version,
                            // manufacturer, model and name. The response status is read but does
                            // not change the flow.
                            _report = new LoginReport();
                            _report.LoginDateTime = DateTime.Now;
                            _report.Source = "MobileApp";
                            _report.browserName = DeviceInfo.Platform.ToString();
                            _report.browserVersion = DeviceInfo.VersionString;
                            _report.userAgent = "Make | " + DeviceInfo.Manufacturer + " | Model | " + DeviceInfo.Model + " | Device Name | " + DeviceInfo.Name;
                            var loginReport = await App.servicesClient.LoginActivityReport(_report); //Report Login Timestamp
                            var loginReportResponse = loginReport.StatusCode;
                        }
                    }
                    catch (JsonException)
                    {
                        // Track/Handle Exception
                    }
                }
            }

            ShowNetworkOpIndicator(false);
        }

        /// <summary>
        /// Shows or hides the indicator, its layout and its animation together.
        /// </summary>
        private void ShowNetworkOpIndicator(bool show)
        {
            indicator.IsVisible = show;
            indicatorLayout.IsVisible = show;
            indicator.IsRunning = show;
        }

        private void TryPresentLoginScreen()
        {
            // The flag keeps the login page from being presented again until HandleUserLoggedIn
            // clears it.
            if (!IsPresentingLoginScreen)
            {
                PresentLoginScreen();
                IsPresentingLoginScreen = true;
            }
        }

        private void PresentLoginScreen()
        {
            App.Current.LoginPage();
        }

        private void HandleUserLoggedIn()
        {
            // Reads the stored IsLoggedIn value as text and clears the login-screen guard, so a
            // later TryPresentLoginScreen can show the page again.
            IsUserLoggedIn = App.Current.Properties["IsLoggedIn"].ToString();
            IsPresentingLoginScreen = false;
        }


        #endregion
    }
}
