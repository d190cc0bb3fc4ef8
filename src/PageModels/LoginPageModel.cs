/*
 * Runs the login screen: it binds credentials, validation messages and localized labels to the
 * view, restores the last username and orgcode from Application.Properties, and asks the service
 * whether OTP login is enabled. When the login command runs, the inputs are checked,
 * IsLoginInProgress is raised, and the work moves to a background task. That task either
 * authenticates directly or, in OTP mode, first requests a one-time code and switches the button
 * text to "Login". Authentication stores the bearer token in Data, fetches the profile to set the
 * app culture, and either opens the home page or shows an alert matched to the server's error
 * code.
 */
using FreshMvvm;
using System;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Helpers;
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.Pages;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Multilingual;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using static FendaRex.Solmeza.Constants.AppConstants;
using static System.Net.WebRequestMethods;

namespace FendaRex.Solmeza.PageModels
{
    /// <summary>
    /// FreshMvvm page model for the login page; state reaches the view through bindable properties
    /// that raise change notifications.
    /// </summary>
    public class LoginPageModel : FreshBasePageModel
    {
        /// <summary>
        /// Cached copies of values read from Application.Properties in LoadUserInfo; each is an
        /// empty string when its key is absent.
        /// </summary>
        private string savedUsername = null;
        private string savedOrgcode = null;
        /// <summary>
        /// Together with savedOrgcodeForInstanceUrl, this picks the background path in
        /// LoginCommand_Execute: an empty URL or an orgcode that differs from it selects
        /// TryFetchUrlAndAuthenticateAsync.
        /// </summary>
        private string savedInstanceUrl = null;
        private string savedOrgcodeForInstanceUrl = null;

        #region 'Interface Methods'

        LoginPage _page;
        string _pageTitle;
        string _userName;
        bool _isOTPEnabled;
        bool _hidePassword;
        string _usernameValidityMessage;
        string _password;
        string _passwordValidityMessage;
        string _orgcode;
        string _orgcodeValidityMessage;
        string _forgotPasswordButtonText;
        string _loginButtonText;
        bool _isLoginInProgress;
        string _contactusButtonText;
        string _privacyPolicyButtonText;
        string _termsandconditionButtonText;



        /// <summary>
        /// FreshMvvm calls Init when the page model is pushed. LoadUserInfo is async void and is
        /// not awaited, so Init returns before the language request finishes.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            PageTitle = AppStrings.Login.PageTitle;
           
            ForgotPasswordButtonText = AppStrings.Login.ForgotPasswordButtonText;
            LoginButtonText = AppStrings.Login.LoginButtonText;

            IsLoginInProgress = false;
           
            TermsandConditionsButtonText = AppStrings.Login.TermsandConditionsButtonText;
            PrivacyPolicyButtonText = AppStrings.Login.PrivacyPolicyButtonText;
            ContactUsButtonText = AppStrings.Login.ContactUsButtonText;
            // Posts through Task.Run to the main thread, so HidePassword becomes true shortly
            // after Init returns rather than during it.
            PasswordViewHide(true);
            // Clears all three messages so the form starts without errors until the first login
            // attempt.
            HideValidityMessages();
            LoadUserInfo();
        }

        private void HideValidityMessages()
        {
            UsernameValidityMessage = string.Empty;
            PasswordValidityMessage = string.Empty;
            OrgcodeValidityMessage = string.Empty;
        }

        /// <summary>
        /// Sets each validity message from the current inputs. The messages only drive the view;
        /// whether login proceeds is decided separately by AreInputsValid.
        /// </summary>
        private void ShowOrHideValidityMessages()
        {
            // Orgcode is overwritten with a fixed value before the checks. The orgcode message
            // below is therefore always cleared, and any orgcode restored by LoadUserInfo is
            // replaced.
            Orgcode = "KASP";
            if (string.IsNullOrWhiteSpace(Username))
            {
                UsernameValidityMessage = AppStrings.General.UsernameValidityMessage;
            }
            else
            {
                UsernameValidityMessage = string.Empty;
            }

            // While the button reads exactly "Send OTP", no code has been sent yet, so an empty
            // Password is not flagged. Otherwise an empty Password shows the password message, or
            // the OTP message when isOTPLogin is true. Example: OTP mode, button "Login", Password
            // "" gives OTPValidityMessage.
            if (LoginButtonText.Equals("Send OTP")==false && string.IsNullOrWhiteSpace(Password))
            {
                if (AppConstants.Settings.isOTPLogin == false)
                {
                    PasswordValidityMessage = AppStrings.General.PasswordValidityMessage;
                }
                else
                {
                    PasswordValidityMessage = AppStrings.General.OTPValidityMessage;

                }
            }
            else
            {
                PasswordValidityMessage = string.Empty;
            }

            if (string.IsNullOrWhiteSpace(Orgcode))
            {
                OrgcodeValidityMessage = AppStrings.General.OrgcodeValidityMessage;
            }
            else
            {
                OrgcodeValidityMessage = string.Empty;
            }
        }

        /// <summary>
        /// Async void, so callers cannot await it or observe its exceptions. It reads four keys
        /// from Application.Properties, and then queries the service for the OTP setting.
        /// </summary>
        private async void LoadUserInfo()
        {
            if (App.Current.Properties.ContainsKey(AppConstants.Settings.Username))
            {
                // The "as string" cast yields null if the stored value is not a string.
                savedUsername = App.Current.Properties[AppConstants.Settings.Username] as string;
            }
            else
            {
                savedUsername = string.Empty;
            }

            Username = savedUsername;

            if (App.Current.Properties.ContainsKey(AppConstants.Settings.Orgcode))
            {
                savedOrgcode = App.Current.Properties[AppConstants.Settings.Orgcode] as string;
            }
            else
            {
                savedOrgcode = string.Empty;
            }

            Orgcode = savedOrgcode;

            // Also load instance url data
            if (App.Current.Properties.ContainsKey(AppConstants.Settings.InstanceUrl))
            {
                savedInstanceUrl = App.Current.Properties[AppConstants.Settings.InstanceUrl] as string;
            }
            else
            {
                savedInstanceUrl = string.Empty;
            }

            if (App.Current.Properties.ContainsKey(AppConstants.Settings.OrgcodeForInstanceUrl))
            {
                savedOrgcodeForInstanceUrl = App.Current.Properties[AppConstants.Settings.OrgcodeForInstanceUrl] as string;
            }
            else
            {
                savedOrgcodeForInstanceUrl = string.Empty;
            }


           

            try
            {
                ServiceResponse serviceResponse = await App.servicesClient.GetLanguagesAsync();
                // On any status other than OK, isOTPEnabled keeps its current value and no alert
                // is shown.
                if (serviceResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {

                    LanguageResponse languageResponse = JsonConvert.DeserializeObject<LanguageResponse>(serviceResponse.Content);
                    // The service's otpBasedLogin flag feeds only this bindable property. The
                    // login flow itself branches on AppConstants.Settings.isOTPLogin.
                    isOTPEnabled = languageResponse.otpBasedLogin;
                   
                }
            }
            catch (Exception ex)
            {
                // Alerts must run on the UI thread, so the catch posts the generic message there
                // instead of displaying it from the awaiting context.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await CoreMethods.DisplayAlert("Alert", "Something went wrong! Please try again later!", "Ok");
                });
            }
        }

        /// <summary>
        /// Writes IsLoggedIn as "False", and writes the username and orgcode under their settings
        /// keys, then persists the dictionary. It runs from a background task after a successful
        /// non-admin login.
        /// </summary>
        private async void SaveUserInfoAsync()
        {
            App.Current.Properties["IsLoggedIn"] = "False";

            // The ContainsKey branch updates an existing entry or adds a new one. Calling Add on a
            // key that already exists would throw.
            if (App.Current.Properties.ContainsKey(AppConstants.Settings.Username))
            {
                App.Current.Properties[AppConstants.Settings.Username] = Username;
            }
            else
            {
                App.Current.Properties.Add(AppConstants.Settings.Username, Username);
            }

            if (App.Current.Properties.ContainsKey(AppConstants.Settings.Orgcode))
            {
                App.Current.Properties[AppConstants.Settings.Orgcode] = Orgcode;
            }
            else
            {
                App.Current.Properties.Add(AppConstants.Settings.Orgcode, Orgcode);
            }

            // Without SavePropertiesAsync, the values live only in memory and are not restored by
            // LoadUserInfo on the next launch.
            await App.Current.SavePropertiesAsync();
        }
        #endregion

        #region '[Data Bindings]'

        /// <summary>
        /// Each bindable property below stores its field and then calls RaisePropertyChanged() with
        /// no argument, so the change notification names the property being set.
        /// </summary>
        public string PageTitle
        {
            get
            {
                return _pageTitle;
            }
            set
            {
                _pageTitle = value;
                RaisePropertyChanged();
            }
        }

        public string Username
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Set from the language response; exposed for binding only.
        /// </summary>
        public bool isOTPEnabled
        {
            get
            {
                return _isOTPEnabled;
            }
            set
            {
                _isOTPEnabled = value;
                RaisePropertyChanged();
            }
        }

        public bool HidePassword
        {
            get
            {
                return _hidePassword;
            }
            set
            {
                _hidePassword = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Hops to the thread pool and then posts to the main thread. The method returns before
        /// LoginButtonText actually changes.
        /// </summary>
        public async void SetLoginButtonText(string text)
        {
            await Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    LoginButtonText = text;
                });
            });

        }

        /// <summary>
        /// Passing true sets HidePassword to true, and false clears it. The update is posted to the
        /// main thread, so it happens after the call returns.
        /// </summary>
        public async void PasswordViewHide(bool show)
        {
          await Task.Run(() =>
          {
              Device.BeginInvokeOnMainThread(() =>
              {
                  if (show)
                  {

                      HidePassword = true;
                  }
                  else
                  {
                      HidePassword = false;


                  }
              });
          });
        }
        public string UsernameValidityMessage
        {
            get
            {
                return _usernameValidityMessage;
            }
            set
            {
                _usernameValidityMessage = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// Holds the account password in password mode, and the one-time code in the second OTP
        /// step.
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                RaisePropertyChanged();
            }
        }

        public string PasswordValidityMessage
        {
            get
            {
                return _passwordValidityMessage;
            }
            set
            {
                _passwordValidityMessage = value;
                RaisePropertyChanged();
            }
        }

        public string Orgcode
        {
            get
            {
                return _orgcode;
            }
            set
            {
                _orgcode = value;
                RaisePropertyChanged();
            }
        }

        public string OrgcodeValidityMessage
        {
            get
            {
                return _orgcodeValidityMessage;
            }
            set
            {
                _orgcodeValidityMessage = value;
                RaisePropertyChanged();
            }
        }

        public string ForgotPasswordButtonText
        {
            get
            {
                return _forgotPasswordButtonText;
            }
            set
            {
                _forgotPasswordButtonText = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Besides labelling the button, this value marks the OTP step. LoginCommand_Execute and
        /// ShowOrHideValidityMessages compare it with the literal "Send OTP" using case-sensitive
        /// ordinal matching, so any other text is treated as the authentication step.
        /// </summary>
        public string LoginButtonText
        {
            get
            {
                return _loginButtonText;
            }
            set
            {
                _loginButtonText = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Raised when a valid login starts. It is cleared by the completion handlers and the error
        /// handlers.
        /// </summary>
        public bool IsLoginInProgress
        {
            get
            {
                return _isLoginInProgress;
            }
            set
            {
                _isLoginInProgress = value;
                RaisePropertyChanged();
            }
        }


        public string ContactUsButtonText
        {
            get
            {
                return _contactusButtonText;
            }
            set
            {
                _contactusButtonText = value;
                RaisePropertyChanged();
            }
        }
        public string PrivacyPolicyButtonText
        {
            get
            {
                return _privacyPolicyButtonText;
            }
            set
            {
                _privacyPolicyButtonText = value;
                RaisePropertyChanged();
            }
        }
        public string TermsandConditionsButtonText
        {
            get
            {
                return _termsandconditionButtonText;
            }
            set
            {
                _termsandconditionButtonText= value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// Auto-property that backs the bindable canResendOTPLogin below.
        /// </summary>
        bool _canResendOTPLogin { get; set; }
        /// <summary>
        /// Set to true after a one-time code is sent successfully.
        /// </summary>
        public bool canResendOTPLogin
        {
            get
            {
                return _canResendOTPLogin;
            }

            set
            {
                _canResendOTPLogin = value;
                RaisePropertyChanged();
            }

        }

        #endregion

        #region '[User Actions (Commands)]'

        /// <summary>
        /// Each command getter builds a new Command on every read. The binding keeps whichever
        /// instance it read.
        /// </summary>
        public Command ForgotPasswordCommand
        {
            get
            {
                return new Command(() =>
                {
                    ForgotPasswordCommand_Execute();
                });
            }
        }

        private void ForgotPasswordCommand_Execute()
        {
            CoreMethods.PushPageModel<ForgotPasswordPageModel>();
        }

        public Command ActivateAccountCommand
        {
            get
            {
                return new Command(() =>
                {
                    ActivateAccountCommand_Execute();
                });
            }
        }

        /// <summary>
        /// Unsubscribing first means that repeated taps leave at most one ActivationDone handler.
        /// When ActivateAccountPageModel sends that message, the pushed page is popped and the user
        /// returns to login.
        /// </summary>
        private void ActivateAccountCommand_Execute()
        {
            MessagingCenter.Unsubscribe<ActivateAccountPageModel>(this, MessageType.ActivationDone);
            MessagingCenter.Subscribe<ActivateAccountPageModel>(this, MessageType.ActivationDone, async (sender) => {
                 await this.CoreMethods.PopPageModel();
               
            });
            CoreMethods.PushPageModel<ActivateAccountPageModel>();
        }

        public Command RegisterAccountCommand
        {
            get
            {
                return new Command(() =>
                {
                    RegisterAccountCommand_Execute();
                });
            }
        }

        private void RegisterAccountCommand_Execute()
        {
            CoreMethods.PushPageModel<RegistrationPageModel>();
        }

        public Command LoginCommand
        {
            get
            {
                return new Command(() =>
                {
                    LoginCommand_Execute();
                });
            }
        }

        /// <summary>
        /// Runs on the UI thread and returns at once. All network work is started with Task.Run and
        /// not awaited.
        /// </summary>
        private void LoginCommand_Execute()
        {
            ShowOrHideValidityMessages();
            ShowOrHideValidityMessages();

            // Invalid input stops here. The validity messages set just above are the only
            // feedback.
            if (AreInputsValid())
            {


                // Set before the background task starts, so the busy state shows while the request
                // runs.
                IsLoginInProgress = true;
                

                if (AppConstants.Settings.isOTPLogin == false)
                {


                

                    // Orgcode is compared ignoring case under the current culture. Example: saved
                    // orgcode "abc" with Orgcode "ABC" counts as a match and authenticates
                    // directly, as long as savedInstanceUrl is not blank.
                    if (string.IsNullOrWhiteSpace(savedInstanceUrl) || !Orgcode.Equals(savedOrgcodeForInstanceUrl, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Need to fetch service url
                        Task.Run(() => TryFetchUrlAndAuthenticateAsync());
                    }
                    else
                    {
                        // No need to fetch service url
                        Task.Run(() => TryPerformAuthenticationAsync(Username, Password));
                    }
                }
                else
                {
                    // First OTP step: request a code. The second step reaches the else branch
                    // below once the button text has changed to "Login".
                    if (LoginButtonText=="Send OTP")
                    {
                        Task.Run(async () =>
                        {
                            try
                            {

                                // No request is made to fetch the service URL in this branch.
                                ServiceResponse serviceResponse = await App.servicesClient.SendOTPAsync();
                                if (serviceResponse.StatusCode == System.Net.HttpStatusCode.OK)
                                {

                                    OTPResponse otpResponse = JsonConvert.DeserializeObject<OTPResponse>(serviceResponse.Content.ToString());
                                    // Stores the server's reference ID in the shared static
                                    // settings for later OTP use.
                                    AppConstants.Settings.referenceID = otpResponse.referenceID;
                                    // Switching the text moves the form to the second step. The
                                    // next tap then authenticates with the code typed into
                                    // Password.
                                    LoginButtonText = "Login";
                                    canResendOTPLogin = true;
                                    IsLoginInProgress = false;
                                    UserDialogs.Instance.HideLoading();
                                    UserDialogs.Instance.Toast("OTP sent succesfully!");
                                    HidePassword = true;
                                }
                                else
                                {
                                    // A non-OK status and a thrown exception both end the attempt
                                    // with the generic error.
                                    QuitLoginAndDisplayGeneralErrorMessage();
                                }
                            }
                            catch (Exception)
                            {
                                QuitLoginAndDisplayGeneralErrorMessage();
                            }
                        });
                    }
                    else
                    {
                        // Second OTP step: the code entered in Password is sent as the password
                        // argument.
                        Task.Run(() => TryPerformAuthenticationAsync(Username, Password));
                    }
                }
               

                
            }
        }

        /// <summary>
        /// Uses IsNullOrEmpty rather than IsNullOrWhiteSpace, so a username made only of spaces
        /// counts as present here. In OTP mode, Password is not required at all.
        /// </summary>
        private bool AreInputsValid()
        {
            bool returnValue = false;

            if (AppConstants.Settings.isOTPLogin == false)
            {
                if (!String.IsNullOrEmpty(Username) && !String.IsNullOrEmpty(Password) && !String.IsNullOrEmpty(Orgcode))
                {
                    returnValue = true;
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(Username) && !String.IsNullOrEmpty(Orgcode))
                {
                    returnValue = true;
                }
            }
            
            return returnValue;
        }
        /// <summary>
        /// Checks connectivity before any request. When offline, it clears the busy flag and shows
        /// the not-connected alert on the main thread.
        /// </summary>
        private async Task TryPerformAuthenticationAsync(string username, string password)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                await PerformAuthenticationAsync(username, password);
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () => {
                    IsLoginInProgress = false;

                    await CoreMethods.DisplayAlert(AppStrings.General.NotConnectedAlertTitle,
                AppStrings.General.NotConnectedAlertText,
                AppStrings.General.NotConnectedAlertButtonText);

                });
            }

        }

        /// <summary>
        /// Builds a LoginReport from device information and posts it. The returned status code is
        /// only stored in a local variable.
        /// </summary>
        public async void SendLoginReport()
        {
            var loginReport = new LoginReport();

            // DateTime.Now converted to a DateTimeOffset carries the device's local UTC offset.
            loginReport.LoginDateTime = new DateTimeOffset(DateTime.Now);
            loginReport.Source = "MobileApp";
            loginReport.browserName = DeviceInfo.Platform.ToString();
            loginReport.browserVersion = DeviceInfo.VersionString;
            // Example: manufacturer "M", model "X1", name "Phone" give "Make | M | Model | X1 |
            // Device Name | Phone".
            loginReport.userAgent = "Make | " + DeviceInfo.Manufacturer + " | Model | " + DeviceInfo.Model + " | Device Name | " + DeviceInfo.Name;

            HttpStatusCode statusCode = (await App.servicesClient.LoginActivityReport(loginReport)).StatusCode;

        }



       
        

        /// <summary>
        /// Runs on a background thread. A null response or an unexpected status ends with the
        /// generic error. OK continues to the token and profile steps, and BadRequest is mapped to
        /// specific alerts. IsLoggedIn is updated along the way and persisted at the end.
        /// </summary>
        private async Task PerformAuthenticationAsync(string username, string password)
        {
            ServiceResponse serviceResponse = await App.servicesClient.AuthenticateAsync(username, password);

            if (serviceResponse != null)
            {


                if (serviceResponse.StatusCode.Equals(HttpStatusCode.OK))
                {
                    

                    // The token type is compared case-insensitively with the Bearer constant. Any
                    // other type is rejected before the token is stored.
                    BearerTokenResponse responseBody = JsonConvert.DeserializeObject<BearerTokenResponse>(serviceResponse.Content);

                    // Validate Token Type
                    if (string.Equals(responseBody.TokenType, AppConstants.ApiConstants.TokenTypeBearer, StringComparison.OrdinalIgnoreCase))
                    {
                        // Token type is OKAY
                        Data.userBearerToken = responseBody.AccessToken;
                        // The full token response is kept in Data alongside the raw access token.
                        Data.bearerToken = responseBody;
                        // Password login records "False" and OTP login records "True" at this
                        // point.
                        if (AppConstants.Settings.isOTPLogin == false)
                        {
                            App.Current.Properties["IsLoggedIn"] = "False";
                        }
                        else
                        {
                            App.Current.Properties["IsLoggedIn"] = "True";
                        }
                        await App.Current.SavePropertiesAsync();

                        // Also fetch the profile info
                        ServiceResponse profileResponse = await App.servicesClient.FetchProfileInfoAsync(Data.userBearerToken);
                        if (profileResponse != null)
                        {



                            if (profileResponse.StatusCode.Equals(HttpStatusCode.OK))
                            {
                                Global.userdata = JsonConvert.DeserializeObject<UserData>(profileResponse.Content);

                                // The CultureInfo constructor throws for a culture name it does
                                // not recognize. Nothing in this method catches that exception.
                                CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo(Global.userdata.culture);


                                // Keeps the resource lookups in step with the plugin's culture, so
                                // localized strings follow the profile's culture.
                                AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                                // All view state and navigation after the profile loads runs on
                                // the main thread.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    IsLoginInProgress = false;
                                    Data.isUserLoggedIn = true;
                                    Data.Username = username;
                                    // Non-admin users get the login report and saved user info in
                                    // the background, then go to the home page.
                                    if (!Global.userdata.isAdmin)
                                    {
                                        Task.Run(() =>
                                        {
                                            SendLoginReport();
                                            SaveUserInfoAsync();
                                        });

                                        App.Current.HomePage();
                                    }
                                    else
                                    {
                                        // Admin accounts are signed back out: the token and the
                                        // logged-in state are cleared, and the admin alert is
                                        // shown while the user stays on login.
                                        Device.BeginInvokeOnMainThread(async () => {
                                            Data.isUserLoggedIn = false;
                                            Data.userBearerToken = null;
                                            Data.bearerToken = null;
                                            App.Current.Properties["IsLoggedIn"] = "True";
                                            await App.Current.SavePropertiesAsync();
                                            await CoreMethods.DisplayAlert(AppStrings.Login.IsadminAlertTitle,
                                       AppStrings.Login.IsadminAlertText,
                                       AppStrings.Login.IsadminAlertButtonText);

                                        });

                                    }

                                });

                            }
                            else
                            {
                                App.Current.Properties["IsLoggedIn"] = "True";
                                QuitLoginAndDisplayGeneralErrorMessage();
                            }

                        }
                        else
                        {
                            App.Current.Properties["IsLoggedIn"] = "True";
                            QuitLoginAndDisplayGeneralErrorMessage();
                        }

                    }
                    else
                    {
                        QuitLoginAndDisplayGeneralErrorMessage();
                    }

                }
                else if (serviceResponse.StatusCode.Equals(HttpStatusCode.BadRequest))
                {

                    // For every BadRequest the flag is set to "True" first. A branch below that
                    // shows a specific alert leaves it that way.
                    App.Current.Properties["IsLoggedIn"] = "True";

                    AuthBadRequestResponse badRequestResponse = null;

                    // An error body that cannot be parsed leaves badRequestResponse null, which
                    // falls through to the wrong-credentials message.
                    try
                    {
                        badRequestResponse = JsonConvert.DeserializeObject<AuthBadRequestResponse>(serviceResponse.Content);
                    }
                    catch (Exception ex)
                    {
                        // Do nothing
                    }

                    if (badRequestResponse != null && badRequestResponse.Error != null)
                    {
                        if (badRequestResponse.Error.Equals(AppConstants.AuthError.AccountLockedOut))
                        {

                            Device.BeginInvokeOnMainThread(async () => {
                                IsLoginInProgress = false;
                                await CoreMethods.DisplayAlert(AppStrings.Login.LockedOutAlertTitle,
                                AppStrings.Login.LockedOutAlertText,
                                AppStrings.Login.LockedOutAlertButtonText);
                
                            });
                        }
                        else if (badRequestResponse.Error.Equals(AppConstants.AuthError.InvalidUserNameOrPassword))
                        {

                            Device.BeginInvokeOnMainThread(async () => {
                                IsLoginInProgress = false;
                                await
                                CoreMethods.DisplayAlert(AppStrings.Login.InvalidUsernameAlertTitle,
                                AppStrings.Login.InvalidUsernameAlertText,
                                AppStrings.Login.InvalidUsernameAlertButtonText);

                            });
                        }
                        else if (badRequestResponse.Error.Equals(AppConstants.AuthError.AccountDisabled))
                        {

                            // The alert text for a disabled account comes from the server's
                            // ErrorDescription, not from the app strings.
                            Device.BeginInvokeOnMainThread(async () => {
                                IsLoginInProgress = false;
                                await CoreMethods.DisplayAlert(AppStrings.Login.AccountDisabledAlertTitle,
                                badRequestResponse.ErrorDescription,
                                AppStrings.Login.AccountDisabledAlertButtonText);
                                
                            });
                        }


                        else if (badRequestResponse.Error.Equals(AppConstants.AuthError.PasswordExpired))
                        {
                            // After the password-expired alert is dismissed, the username is
                            // stored under the literal "Username" key and the security settings
                            // page is pushed.
                            Device.BeginInvokeOnMainThread(async () => {
                                IsLoginInProgress = false;
                                await CoreMethods.DisplayAlert(AppStrings.Login.PasswordExpiredAlertTitle,
                                badRequestResponse.ErrorDescription,
                                AppStrings.Login.PasswordExpiredAlertButtonText);
                                App.Current.Properties["Username"] = username;
                                await this.CoreMethods.PushPageModel<SecuritySettingsPageModel>(true);
                            });
                        }
                        else
                        {
                            // An unrecognized error code is treated as wrong credentials.
                            App.Current.Properties["IsLoggedIn"] = "True";
                            QuitLoginAndDisplayWrongCredentialsMessage();
                        }
                    }
                    else
                    {
                        App.Current.Properties["IsLoggedIn"] = "True";
                        QuitLoginAndDisplayWrongCredentialsMessage();
                    }

                }
                else
                {
                    App.Current.Properties["IsLoggedIn"] = "True";
                    QuitLoginAndDisplayGeneralErrorMessage();
                }
            }
            else
            {
                App.Current.Properties["IsLoggedIn"] = "True";
                QuitLoginAndDisplayGeneralErrorMessage();
            }
            // Persists whatever IsLoggedIn value the branches above set. It runs after the
            // main-thread callbacks are queued, not after they finish.
            await App.Current.SavePropertiesAsync();
        }

     
        /// <summary>
        /// Checks connectivity, then authenticates with the Username and Password values read when
        /// it runs. When offline, it shows the not-connected alert.
        /// </summary>
        private async Task TryFetchUrlAndAuthenticateAsync()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                
                // Perform authentication
                await PerformAuthenticationAsync(Username, Password);
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () => {
                    IsLoginInProgress = false;

                    await CoreMethods.DisplayAlert(AppStrings.General.NotConnectedAlertTitle,
                AppStrings.General.NotConnectedAlertText,
                AppStrings.General.NotConnectedAlertButtonText);

                });
            }
        }

        /// <summary>
        /// Can be called from the background task, because both the flag reset and the alert are
        /// posted to the main thread.
        /// </summary>
        private void QuitLoginAndDisplayWrongCredentialsMessage()
        {
            Device.BeginInvokeOnMainThread(async () => {
                IsLoginInProgress = false;

                await DisplayWrongCredentialsMessageAsync();
            });
        }

        private async Task DisplayWrongCredentialsMessageAsync()
        {
            await CoreMethods.DisplayAlert(AppStrings.Login.WrongCredentialsAlertTitle,
                AppStrings.Login.WrongCredentialsAlertText,
                AppStrings.Login.WrongCredentialsAlertButtonText);
        }

        /// <summary>
        /// Same pattern as the wrong-credentials helper, but shows the catch-all error alert.
        /// </summary>
        private void QuitLoginAndDisplayGeneralErrorMessage()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                IsLoginInProgress = false;

                await DisplayGeneralErrorMessageAsync();
            });
        }

        private async Task DisplayGeneralErrorMessageAsync()
        {
            await CoreMethods.DisplayAlert(AppStrings.General.CatchAllAlertTitle,
                AppStrings.General.CatchAllAlertText,
                AppStrings.General.CatchAllAlertButtonText);
        }
        #endregion
    }
}
