/*
 * Shows the rewards catalogue inside a web view by exchanging the signed-in user's bearer token
 * for a redirect URL and session ID, then posting the session ID to that URL. When the page
 * appears, the services client is called. On an OK status, an HTML page is built whose body onload
 * script submits a hidden form carrying the session ID as "token". The web view's Navigating and
 * Navigated events toggle the progress indicator around each load. The back button returns to the
 * home page.
 */
using System;
using System.Linq;
using FendaRex.Solmeza.DataLayer;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FendaRex.Solmeza.Models;
using System.Net;
using FendaRex.Solmeza.Constants;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RedeemWeb : ContentPage
    {
        /// <summary>
        /// Set from the SSO response and cleared on a non-OK status, which skips building the form.
        /// </summary>
        string LoadUrl = string.Empty;
        string LoadSessionId = string.Empty;
        public RedeemWeb()
        {
            InitializeComponent();
            redeemWeb.Navigated += RedeemWeb_Navigated;
            redeemWeb.Navigating += RedeemWeb_Navigating;
        }
        /// <summary>
        /// Because this is async void, failures after an await are handled only by the catch below,
        /// which hides the indicator and shows a generic alert.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                ShowNetworkOpIndicator(true);
                base.OnAppearing();
                ServiceResponse response = null;
                // No request is made when there is no bearer token.
                if (!string.IsNullOrEmpty(Data.userBearerToken))
                {
                    response = await App.servicesClient.SSOCatalogueRedirect(Data.userBearerToken);
                    if (response.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        var redemeptionDetails = JsonConvert.DeserializeObject<RewardsSSO>(response.Content);
                        LoadUrl = redemeptionDetails.RedirectURL;
                        LoadSessionId = redemeptionDetails.SessionID;
                        progress.IsVisible = false;
                    }
                    // No Reward data found
                    else
                    {
                        LoadUrl = string.Empty;
                        // The alert is marshalled to the main thread; with LoadUrl empty, the form
                        // step below is skipped.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            progress.IsVisible = false;
                            await DisplayAlert(AppStrings.General.NoDataAlertTitle, AppStrings.General.NoDataAlertText, AppStrings.General.NoDataAlertButtonText);
                            return;
                        });
                    }
                    if (!string.IsNullOrEmpty(LoadUrl))
                    {
                      // The POST is made by a page that submits its own form on load, so the
                      // session ID travels in the request body rather than in the URL.
                      HtmlWebViewSource webViewSource = new HtmlWebViewSource();
                      string Startstring = "<html><body onload=\"myFunction()\">" ; //Load Java Method
                      string Submitstring = " <form id=\"form1\"  runat=\"server\" method=\"post\" "; //form node to contain all other node http://stackoverflow.com/questions/31728113/unable-to-pass-post-method-data-to-webview
                      // HtmlEncode escapes quotes and ampersands so the values stay inside their
                      // single-quoted attributes; for example, an apostrophe in the URL becomes
                      // &#39;.
                      string actionUrl = "action='" + WebUtility.HtmlEncode(LoadUrl) +
                                         "'>"; //Pass the URL from here
                      string myDiv = "  <div> " ;//Div to contain input field
                      string myInput = "<input type=\"hidden\" id=\"token\" name=\"token\""; // Input tag to create token
                      string mySession = "value='" + WebUtility.HtmlEncode(LoadSessionId) + "' />"; //Pass the session ID from here
                      string DivEnd = " </div > </form > "; // End all tags
                      string FormSubmitMethod = " <script> function myFunction() { document.getElementById(\"form1\").submit(); }</script > "; //Call form submit method

                      webViewSource.Html = Startstring + Submitstring + actionUrl + myDiv + myInput + mySession + DivEnd+ FormSubmitMethod + "</body ></html > ";                        
                        redeemWeb.Source = webViewSource;
                    }
                }
            }
            catch (Exception)
            {
                ShowNetworkOpIndicator(false);
                await DisplayAlert(AppStrings.General.CatchAllAlertTitle, AppStrings.General.CatchAllAlertText, AppStrings.General.CatchAllAlertButtonText);
            }
        }
        private void RedeemWeb_Navigating(object sender, WebNavigatingEventArgs e)
        {
            ShowNetworkOpIndicator(true);
        }
        private void RedeemWeb_Navigated(object sender, WebNavigatedEventArgs e)
        {
            ShowNetworkOpIndicator(false);
        }
        /// <summary>
        /// Returning true consumes the back press, so the page is not also popped after the home
        /// page is launched.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            LeftDrawerPage.Current.LaunchHomePage();
            return true;
        }

        /// <summary>
        /// Shared by the navigation events and the error path.
        /// </summary>
        private void ShowNetworkOpIndicator(bool show)
        {
            progress.IsVisible = show;

        }
    }
}
