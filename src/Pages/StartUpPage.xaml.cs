/*
 * Sets up the start-up screen: the constructor fills button captions from the shared string
 * tables, and each time the page appears it checks connectivity and, when online, asks whether the
 * installed build is the newest store release. An outdated build gets an alert whose button opens
 * the store listing, while no connection gets a plain not-connected alert instead. The remaining
 * handlers react to taps by opening the phone dialer or launching configured web addresses.
 */
using Plugin.Connectivity;
using Plugin.LatestVersion;
using System;
using FendaRex.Solmeza.Constants;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Acr.UserDialogs;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartUpPage : ContentPage
    {
        public StartUpPage()
        {
            InitializeComponent();
            // Captions are set after InitializeComponent, because the named buttons only exist
            // once the XAML has been loaded.
            SignInButton.Text = AppStrings.StartUpScreen.LoginButtonText;
            RegisterButton.Text = AppStrings.StartUpScreen.RegisterAccountButtonText;
            ActivateAccountButton.Text = AppStrings.StartUpScreen.ActivateAccountButtonText;
            ContactUsButton.Text = AppStrings.StartUpScreen.ContactUsButtonText;
            TermsandConditionsButton.Text = AppStrings.StartUpScreen.TermsandConditionsButtonText;
        }
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();


                if (CrossConnectivity.Current.IsConnected)
                {
                    // The version lookup runs only inside the connected branch; offline it is
                    // skipped entirely.
                    bool isLatestVersion = await CrossLatestVersion.Current.IsUsingLatestVersion();
                    // Any platform value other than exactly "Android" is treated as the App Store,
                    // so "iOS" gives "App Store".
                    var platformName = AppConstants.Settings.PlatformOs == "Android" ? "Play Store" : "App Store" ;
                    if (isLatestVersion == false)
                    {
                        var config = new AlertConfig()
                        {
                            Message = "Updated Version of Solmeza India Rewards App is available in the " + platformName,
                            OkText = "Update App",
                            OnAction = async () =>
                            {
                                await CrossLatestVersion.Current.OpenAppInStore();
                            }
                        };
                        UserDialogs.Instance.Alert(config);
                    }
                }
                else
                {
                    // The alert is posted to the main thread rather than awaited, so OnAppearing
                    // returns without waiting for the user to dismiss it.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlert(AppStrings.General.NotConnectedAlertTitle, AppStrings.General.NotConnectedAlertText, AppStrings.General.NotConnectedAlertButtonText);
                    });
                }
            }
            catch (Exception e) { }
        }

        private void btnCustomerCareCall_Clicked(object sender, EventArgs e)
        {           
            PhoneDialer.Open("5550100123");
        }

        /// <summary>
        /// Dials the same number as the customer-care button handler above.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {          
            PhoneDialer.Open("5550100123");
            
        }

        void TermsAndConditions_Tapped(object sender, System.EventArgs e)
        {
            // new Uri throws for a malformed address setting; the try keeps that inside the tap
            // handler.
            try
            {                
                    Device.OpenUri(new Uri(AppConstants.Urls.TermsAndConditionsUrl));              
            }
            catch(Exception ex)
            {             
            }

        }

        void PrivacyPolicy_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                    Device.OpenUri(new Uri(AppConstants.Urls.PrivacyPolicyUrl));                
            }
            catch (Exception ex)
            {               
            }
        }
        void ContactUs_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                    // Same pattern as the two handlers above, using the contact-us address.
                    Device.OpenUri(new Uri(AppConstants.Urls.ContactUsUrl));              
            }
            catch (Exception ex)
            {          
            }
        }
    }
}
