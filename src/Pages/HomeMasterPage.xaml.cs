/*
 * Code-behind for the side menu page: it gets a bearer token, either reusing the one cached in
 * Data or requesting a new one. With that token it loads the user's profile, applies the user's
 * culture and first name, then requests menus, the account summary and the earn history. The
 * constructor starts this load without awaiting it, so the page is built while the requests run
 * behind the busy indicator. Picking a menu entry maps its list index to a navigation call on
 * LeftDrawerPage.Current.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FendaRex.Solmeza.Models;
using System.Collections.Generic;
using FendaRex.Solmeza.Constants;
using Newtonsoft.Json;
using System.Net;
using Plugin.Connectivity;
using CarouselView.FormsPlugin.Abstractions;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using System.Globalization;
using Plugin.Multilingual;
using FendaRex.Solmeza.Effect;
using FendaRex.Solmeza.DataLayer;

namespace FendaRex.Solmeza.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomeMasterPage : ContentPage
	{
        /// <summary>
        /// True once a token is held, from the cache or a successful request; it gates every
        /// follow-up request in GetUserBearerTokenAsync.
        /// </summary>
        bool gotBearerToken;
        string bearerToken = string.Empty;
		public HomeMasterPage()
		{
			InitializeComponent();

            if(string.IsNullOrEmpty(Data.userBearerToken))
            {
                // Not awaited, so the constructor finishes and fills the menu list while the token
                // and profile requests are still running.
                this.GetUserBearerTokenAsync();
            }
            else
            {
                // The cached token is reused with no network call, and on this path UserNameLabel
                // and the culture are not set here.
                this.bearerToken = Data.userBearerToken;
                gotBearerToken = true;
            }

            // The selection handler works by index into this list, so reordering these entries
            // changes which page each one opens.
            this.HomeMasterOptions.ItemsSource = new List<string>()
            {
                "Home",
                "My Profile",
                "Security Settings",
                "Logout",
            };
        }

        /// <summary>
        /// A token is accepted only when the response is OK, its content parses, and its type
        /// matches the bearer constant; otherwise gotBearerToken keeps its prior value and the data
        /// requests are skipped.
        /// </summary>
        public async Task GetUserBearerTokenAsync()
        {
            ShowNetworkOpIndicator(true);
            var response = await App.servicesClient.GetUserBearerTokenAsync();

            if (response != null)
            {
                if (response.StatusCode.Equals(HttpStatusCode.OK))
                {
                    try
                    {
                        var token = JsonConvert.DeserializeObject<BearerTokenResponse>(response.Content);
                        // The comparison ignores case, so "bearer" and "Bearer" both pass.
                        if (token.TokenType.Equals(AppConstants.ApiConstants.TokenTypeBearer, StringComparison.OrdinalIgnoreCase))
                        {
                            // Storing the token in shared Data lets later instances of this page
                            // take the cached path in the constructor.
                            Data.userBearerToken = token.AccessToken;
                            bearerToken = Data.userBearerToken;
                            Data.bearerToken = token;
                            gotBearerToken = true;
                        }
                    }
                    catch (JsonException ex)
                    {
                    }
                }
            }

            if (gotBearerToken)
            {
                var userProfileResponse = await App.servicesClient.FetchProfileInfoAsync(bearerToken);
                if (userProfileResponse != null && userProfileResponse.StatusCode.Equals(HttpStatusCode.OK))
                {
                    Global.userdata = JsonConvert.DeserializeObject<UserData>(userProfileResponse.Content);
                    // The profile's culture feeds both the multilingual plugin and AppResources,
                    // so localized strings follow the user's setting.
                    CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo(Global.userdata.culture);

                    AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                    UserNameLabel.Text = Global.userdata.firstName;
                }

                await App.servicesClient.GetMenus(bearerToken);

                // This reads Global.userdata, which is refreshed above only when the profile
                // request returned OK.
                var accountSummaryFilterDetails = new AccountSummaryFilterSettings();
                accountSummaryFilterDetails.userId = Global.userdata.id;
                var accSummaryResponse = await App.servicesClient.GetAccountSummaryAsync(bearerToken, accountSummaryFilterDetails);
                if (accSummaryResponse != null)
                {
                    if (accSummaryResponse.StatusCode.Equals(HttpStatusCode.OK))
                    {

                    }
                }

                var earnHistoryFilterDetails = new EarnHistoryFilterSettings();
                earnHistoryFilterDetails.MobileNo = Global.userdata.mobileNumber;
                var earnHistoryResponse = await App.servicesClient.GetEarnHistoryAsync(bearerToken, earnHistoryFilterDetails);
                if (earnHistoryResponse != null)
                {
                    if (earnHistoryResponse.StatusCode.Equals(HttpStatusCode.OK))
                    {

                    }
                }
            }

            // The indicator is hidden whether or not a token was obtained.
            ShowNetworkOpIndicator(false);
        }

        void ShowNetworkOpIndicator(bool show)
        {
            indicator.IsVisible = show;
            indicator.IsRunning = show;
        }

        private async void HomeMasterOptions_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // IndexOf gives -1 for a null selection, such as the event raised by clearing
            // SelectedItem, so no branch runs.
            var menu = (this.HomeMasterOptions.ItemsSource as List<string>).IndexOf(e.SelectedItem as string);
            if (menu == 0)
            {
                await LeftDrawerPage.Current.LaunchHomePage();

            }
            else if (menu == 1)
            {
                await LeftDrawerPage.Current.LaunchMyProfile();

            }

            else if (menu == 2)
            {
                await LeftDrawerPage.Current.LaunchSecuritySettings();
            }
            else if (menu == 3)
            {
                HomeMasterOptions.SelectedItem = null;
                App.Current.Properties["IsLoggedIn"] = "True";
                await Application.Current.SavePropertiesAsync();
                await LeftDrawerPage.Current.LaunchStartUpPage(true);
            }
            // ItemSelected fires only when the selection changes, so clearing it lets the same
            // entry be picked again.
            HomeMasterOptions.SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            StatusBarEffect.SetBackgroundColor(Color.FromHex("#000000"));
            Effects.Add(new StatusBarEffect());
        }
    }
}
