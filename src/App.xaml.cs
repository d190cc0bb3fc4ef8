/*
 * Boots the app: it sets the UI culture from the device and creates the shared services client and
 * settings manager. It then copies the stored user, instance and filter settings into Data and
 * picks the first page from the persisted IsLoggedIn flag. A value of "True", which is also the
 * default when nothing is stored, shows the StartUpPageModel stack, and any other value shows
 * LeftDrawerPage. Each page method replaces MainPage outright, dropping the previous root.
 */
using System;
using FreshMvvm;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Networking;
using FendaRex.Solmeza.PageModels;
using FendaRex.Solmeza.Pages;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace FendaRex.Solmeza
{
    public partial class App : Application
    {
        /// <summary>
        /// These statics let other code reach the client, the settings and this instance without
        /// injection, and they are assigned in the constructor.
        /// </summary>
        public static IServicesClient servicesClient;
        public static ISettingsManager settingsManager;
        public static App Current;
        /// <summary>
        /// The flag is compared as a string, so only the exact text "True" selects the launch page.
        /// </summary>
        public static string isLoggedIn;

        public App()
        {

            try
            {
                InitializeComponent();
                AppResources.Culture = CrossMultilingual.Current.DeviceCultureInfo;
                // This must come before the Properties read below, which goes through Current.
                Current = this;
                servicesClient = new ServicesClient();
                settingsManager = new SettingsManager();
                // Stored settings are loaded into Data before any page is resolved, so the first
                // page can read them.
                Data.SetUserInfo(settingsManager.RetrieveUserInfo());
                Data.SetInstanceInfo(settingsManager.RetrieveInstanceInfo());
                Data.SetClaimFormFilters(settingsManager.RetrieveClaimFormFilters());
                Data.SetMyAwardsFilters(settingsManager.RetrieveMyAwardsFilters());

                AppConstants.Settings.PlatformOs = DeviceInfo.Platform.ToString();
                try
                {
                    // When the key is missing, the dictionary indexer throws, and control passes
                    // to the catch block.
                    isLoggedIn = Current.Properties["IsLoggedIn"].ToString();
                }
                catch
                {
                    // On a first run nothing is stored, so the flag becomes "True" and is saved,
                    // which sends a new install to the launch page.
                    if (isLoggedIn == null)
                    {
                        isLoggedIn = "True";
                        Current.Properties["IsLoggedIn"] = "True";
                    }
                }

                if (isLoggedIn == "True")
                {
                    AppLaunchPage();
                }
                else
                {
                    HomePage();
                }

                //For OneSignal
                Com.OneSignal.OneSignal.Current.StartInit("ONESIGNAL_APP_ID").EndInit();
            }
            catch (Exception ex)
            {
                string exceptionMessage = ex.Message;
            }
        }
        /// <summary>
        /// Wraps the page resolved for StartUpPageModel in a FreshMvvm navigation container and
        /// makes it the root.
        /// </summary>
        public void AppLaunchPage()
        {
            try
            {
                FreshNavigationContainer freshMainPage = new FreshNavigationContainer(FreshPageModelResolver.ResolvePageModel<StartUpPageModel>());
                MainPage = freshMainPage;
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Follows the same pattern as AppLaunchPage but is rooted at LoginPageModel.
        /// </summary>
        public void LoginPage()
        {
            FreshNavigationContainer freshMainPage = new FreshNavigationContainer(FreshPageModelResolver.ResolvePageModel<LoginPageModel>());
            MainPage = freshMainPage;
        }
        /// <summary>
        /// The drawer page becomes the root directly, with no navigation container around it.
        /// </summary>
        public void HomePage()
        {
            LeftDrawerPage lefMenu = new LeftDrawerPage();
            MainPage = lefMenu;
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
