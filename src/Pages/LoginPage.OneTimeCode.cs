/*
 * Drives the code-behind of the login page, where a user can sign in with a password or with a
 * one-time code. Three checkboxes pick the identifier type and record it in
 * AppConstants.Settings.LoginType, and checking one clears the other two. Ticking the OTP checkbox
 * validates the identifier, asks App.servicesClient for the account details and stores the account
 * id in Models.Global.userdata. The regenerate handler then sends the code and stores its
 * reference id. AppConstants.Settings.isOTPLogin is the state these handlers share: it is set when
 * validation passes and cleared on failure or when the page disappears.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Effect;
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.PageModels;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Text.RegularExpressions;

namespace FendaRex.Solmeza.Pages
{
	public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Page model behind the login button text, the password view and the login-in-progress
        /// flag. The OTP handlers use it without a null check, so it must be assigned before any of
        /// them runs.
        /// </summary>
        public LoginPageModel pageModel;
       
        /// <summary>
        /// Opens the platform dialer with a fixed number; the tap handler below opens the same
        /// number.
        /// </summary>
        private void btnCustomerCareCall_Clicked(object sender, EventArgs e)
        {
            PhoneDialer.Open("5550100100");
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {   
            PhoneDialer.Open("5550100100"); 
        }
        /// <summary>
        /// The null-coalescing keeps a null entry from reaching SetAsync, so an empty field is
        /// stored as an empty string under the "Password" key.
        /// </summary>
        private async void LoginButton_Clicked(object sender, EventArgs e)
        {
            await SecureStorage.SetAsync("Password", PasswordEntry.Text ?? string.Empty);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The colour is passed through StatusBarEffect's static setter before the effect is
            // attached. A new effect instance is added on each appearance.
            StatusBarEffect.SetBackgroundColor(Color.FromHex("#000000"));
            Effects.Add(new StatusBarEffect());
           
          
        }

        /// <summary>
        /// TO SET OTPLOGIN VALUE TO FALSE 
        /// </summary>
        protected override void OnDisappearing()
        {
            // Because the flag is cleared here, the shared OTP state does not carry over to the
            // next visit. The checkbox states on the page are not reset.
            AppConstants.Settings.isOTPLogin = false;
        }

        /// <summary>
        /// Method to Open Terms and Conditions URL on tap event
        /// </summary>
        private void TermsAndConditions_Tapped(object sender, EventArgs e)
        {
            // Any exception from building the Uri or opening it is caught and dropped, so a
            // malformed URL constant makes the tap do nothing. The two handlers below follow the
            // same pattern.
            try
            {
                Device.OpenUri(new Uri(AppConstants.Urls.TermsAndConditionsUrl));
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Method to Open Privacy policy URL on tap event
        /// </summary>
        private void PrivacyPolicy_Tapped(object sender, EventArgs e)
        {

            try
            {
                Device.OpenUri(new Uri(AppConstants.Urls.PrivacyPolicyUrl));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Methord to Open Contact Us URL on tap event
        /// </summary>
        private void ContactUs_Tapped(object sender, EventArgs e)
        {
            try
            {
                Device.OpenUri(new Uri(AppConstants.Urls.ContactUsUrl));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Method to hide the password view
        /// </summary>
        public void hidePassword()
        {
            // Work is queued on the main thread so the visibility change can be requested from
            // background code as well as from UI handlers.
            Device.BeginInvokeOnMainThread(() =>
            {
                PasswordStack.IsVisible=false;

            });
           

        }
        /// <summary>
        /// Method to show the password view
        /// </summary>
        public void showPassword()
        {

            Device.BeginInvokeOnMainThread(() =>
            {
                PasswordStack.IsVisible = true;
            });
        }

        /// <summary>
        /// Method to validate the Input of Username entry box when OTP login is performed.
        /// </summary>
        private async void OTPCheck_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {

            // Fires on every change of the OTP checkbox, including changes the handler makes
            // itself. Setting c.IsChecked from true to false further down re-enters it, and that
            // nested call takes the unchecked path below.
            CheckBox c = sender as CheckBox;
            if (c.IsChecked == true)
            {
            
                UsernameEntry.InputTransparent = true;
                PasswordEntry.Text = string.Empty;
               
                
            }
            else
            {
                
                LoginButton.Text = "SIGN IN";
                UsernameEntry.InputTransparent = false;
                showPassword();            
            }

            // Unchecking always ends here. Checking with no identifier type selected also ends
            // here, for example when all three type boxes were cleared. In both cases the handler
            // falls back to password mode and returns.
            if (c.IsChecked==false || (mobilecheck.IsChecked==false && EmailCheck.IsChecked== false && usernameCheckbox.IsChecked==false))
            {
                
                AppConstants.Settings.isOTPLogin = false;
                c.IsChecked = false;
              
                PasswordPromptLabel.Text = "Password";
                Acr.UserDialogs.UserDialogs.Instance.Toast("Please check all fields");
                return;
            }
            // The first branch runs when no instance information or API URL is known yet. It also
            // rejects an empty identifier. The second branch validates directly, and a null entry
            // text there is not guarded before Trim.
            if (Data.InstanceInfo == null || string.IsNullOrEmpty(Data.InstanceInfo.ApiInstanceUrl))
            {
                if (string.IsNullOrEmpty(UsernameEntry.Text))
                {
                    UserDialogs.Instance.HideLoading();
                    c.IsChecked = false;
                   
                    PasswordPromptLabel.Text = "Password";
                    UsernameValidityLabel.Text = "Please Enter A User Name";
                   
                }
                else
                {

                    if (mobilecheck.IsChecked)
                    {

                        // The trimmed text must match one of three forms. The first is exactly 10
                        // digits, as in 0123456789. The second is a plus sign, 2 digits,
                        // whitespace, then 10 digits, as in +12 3456789012. The third is 3-4-4
                        // digits joined by hyphens, as in 012-3456-7890.
                        if (!Regex.IsMatch(UsernameEntry.Text.Trim(), "(^[0-9]{10}$)|(^\\+[0-9]{2}\\s+[0-9]{2}[0-9]{8}$)|(^[0-9]{3}-[0-9]{4}-[0-9]{4}$)"))
                        {
                            c.IsChecked = false;
                            AppConstants.Settings.isOTPLogin = false;
                            
                            PasswordPromptLabel.Text = "Password";
                            UsernameValidityLabel.Text = "Please enter a valid Mobile number";
                            return;
                        }
                        else
                        {
                            UsernameValidityLabel.Text = string.Empty;
                        }
                        // When the number is valid, the prompt switches to the code label. The
                        // email branch does not set the prompt here.
                        PasswordPromptLabel.Text ="Enter OTP";
                        
                    }
                    else if (EmailCheck.IsChecked)
                    {

                        // The local part allows letters, digits, underscore, hyphen and dot. After
                        // the @ comes either a bracketed dotted-number prefix or one or more
                        // labels each ending in a dot. The text ends with 2 to 4 letters or 1 to 3
                        // digits and an optional closing bracket, so a final label of five or more
                        // letters is rejected.
                        Regex regx = new Regex("^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\\]?)$");
                        if (!regx.IsMatch(UsernameEntry.Text.Trim()))
                        {
                            c.IsChecked = false;
                            AppConstants.Settings.isOTPLogin = false;

                          
                            PasswordPromptLabel.Text = "Password";
                            UsernameValidityLabel.Text = "Please enter a valid email id";
                            return;
                        }
                        else
                        {
                            UsernameValidityLabel.Text = string.Empty;
                        }

                    }
                    // Reached for a valid mobile number or email, or for any non-empty text when
                    // the username type is selected, because that type has no format check. The
                    // box is already checked, so setting IsChecked to true raises no new change
                    // event.
                    AppConstants.Settings.isOTPLogin = true;
                    UserDialogs.Instance.ShowLoading("Validating entered data..", MaskType.Clear);
                    c.IsChecked = true;
                    UsernameValidityLabel.Text = string.Empty;

                    try
                    {
                        
                        // loginMode is set to "login" only in this branch. The lookup sends the
                        // trimmed identifier together with the type chosen by the type checkboxes.
                        AppConstants.Settings.loginMode = "login";
                        var response = await App.servicesClient.GetUserAccountDetails(UsernameEntry.Text.Trim(), AppConstants.Settings.LoginType);
                        if (response.StatusCode == HttpStatusCode.OK)
                        {

                            AppConstants.Settings.isOTPLogin = true;
                            // Only a 200 response with a non-null body moves the page into
                            // code-entry mode. A 200 with a null body leaves the loading dialog
                            // shown.
                            var acctDetails = JsonConvert.DeserializeObject<AcctDetails>(response.Content.ToString());
                            if (acctDetails != null)
                            {
                                Device.BeginInvokeOnMainThread( () =>
                                {
                                 pageModel.SetLoginButtonText("Send OTP");
                                });
                                // The account id is stored in shared user data for the later login
                                // steps. The toast echoes both the registered mobile number and
                                // the email from the response.
                                Models.Global.userdata.id = acctDetails.id.ToString();
                                UserDialogs.Instance.Toast("Info:Your Your registered mobile number is " + acctDetails.mobilePhoneNumber + " and email id is " + acctDetails.emailAddress, TimeSpan.FromSeconds(5));
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    pageModel.SetLoginButtonText("Send OTP");
                                });
                                // The button text is set through the model property as well as by
                                // the queued main-thread calls above. The password field is then
                                // hidden through the page model.
                                pageModel.LoginButtonText = "Send OTP";
                                PasswordPromptLabel.Text = "Enter OTP";
                                ShowhidePasswordField(false);

                                UserDialogs.Instance.HideLoading();
                              
                            }


                        }
                        else
                        {

                            if (response.StatusCode == HttpStatusCode.BadRequest)
                            {
                                // A 400 body is read as model-state errors and checked in a fixed
                                // order: user, mobile, email, then not-activated. Only the first
                                // non-null entry is reported. Any other status, or a 400 with none
                                // of these entries, gets the generic message.
                                var validationErrors = JsonConvert.DeserializeObject<ValidateErrorResponse>(response.Content);

                                if (validationErrors.ModelState.UserInvalid != null)
                                {
                                    UserDialogs.Instance.HideLoading();
                                    UserDialogs.Instance.Toast("The username is invalid", TimeSpan.FromSeconds(3));
                                   
                                    return;
                                }
                                if (validationErrors.ModelState.MobileInvalid != null)
                                {
                                    UserDialogs.Instance.HideLoading();
                                    UserDialogs.Instance.Toast("The mobile number is invalid", TimeSpan.FromSeconds(3));
                                   
                                    return;
                                }
                                if (validationErrors.ModelState.EmailInvalid != null)
                                {
                                    UserDialogs.Instance.HideLoading();
                                    UserDialogs.Instance.Toast("The Email is Invalid", TimeSpan.FromSeconds(3));
                                   
                                    return;
                                }
                                if (validationErrors.ModelState.ParticipantNotActivated != null)
                                {
                                    UserDialogs.Instance.HideLoading();
                                    UserDialogs.Instance.Toast("The User account is not Activated", TimeSpan.FromSeconds(3));
                                    return;
                                }
                                else
                                {
                                    UserDialogs.Instance.HideLoading();
                                    UserDialogs.Instance.Toast("Please check all fields", TimeSpan.FromSeconds(3));
                                }
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Toast("Please check all fields", TimeSpan.FromSeconds(3));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Network or deserialisation failures, including a 400 whose body does not
                        // parse, end up here. Only a toast is shown, and the OTP flag set above
                        // stays true.
                        Acr.UserDialogs.UserDialogs.Instance.Toast("Something went wrong, please check all fields and try again..", TimeSpan.FromSeconds(3));
                        UserDialogs.Instance.HideLoading();
                    }
                }
            }
            else
            {

                // Repeats the first branch's format checks without the empty-text check. Unlike
                // the first branch, a successful lookup here leaves the password field visible and
                // does not queue SetLoginButtonText.
                if (mobilecheck.IsChecked)
                {
                    if(!Regex.IsMatch(UsernameEntry.Text.Trim(), "(^[0-9]{10}$)|(^\\+[0-9]{2}\\s+[0-9]{2}[0-9]{8}$)|(^[0-9]{3}-[0-9]{4}-[0-9]{4}$)"))
                    {
                        c.IsChecked = false;
                        AppConstants.Settings.isOTPLogin = false;
                       
                        PasswordPromptLabel.Text = "Password";
                        UsernameValidityLabel.Text = "Please enter a valid Mobile number";
                        return;
                    }
                    else
                    {
                        UsernameValidityLabel.Text = string.Empty;
                    }
                }
                else if (EmailCheck.IsChecked)
                {
                    Regex regx = new Regex("^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\\]?)$");
                    if (!regx.IsMatch(UsernameEntry.Text.Trim()))
                    {
                        c.IsChecked = false;
                        PasswordPromptLabel.Text = "Password";
                        AppConstants.Settings.isOTPLogin = false;
                      
                        UsernameValidityLabel.Text = "Please enter a valid email id";
                        return;
                    }
                    else
                    {
                        UsernameValidityLabel.Text = string.Empty;
                    }
                }
                // The flag is set before the server call. A non-200 reply unchecks the OTP box
                // below, and the nested handler call then clears the flag again.
                AppConstants.Settings.isOTPLogin = true;
                UserDialogs.Instance.ShowLoading("Validating entered data..", MaskType.Clear);
                try
                {
                    var response = await App.servicesClient.GetUserAccountDetails(UsernameEntry.Text.Trim(), AppConstants.Settings.LoginType);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {

                        var acctDetails = JsonConvert.DeserializeObject<AcctDetails>(response.Content.ToString());

                        if (acctDetails != null)
                        {
                            Models.Global.userdata.id = acctDetails.id.ToString();
                            UserDialogs.Instance.Toast("Info:Your Your registered mobile number is " + acctDetails.mobilePhoneNumber + " and email id is " + acctDetails.emailAddress, TimeSpan.FromSeconds(5));
                            UserDialogs.Instance.HideLoading();
                            // Only the model property carries the new button text here. The
                            // password view is not hidden in this branch.
                            pageModel.LoginButtonText = "Send OTP";
                            PasswordPromptLabel.Text = "Enter OTP";

                        }
                    }
                    else
                    {
                        // Unchecking re-enters the checkbox handler, which restores the password
                        // prompt and shows its own toast before the specific error toast below.
                        OTPCheck.IsChecked = false;
                        if (response.StatusCode == HttpStatusCode.BadRequest)
                        {
                            var validationErrors = JsonConvert.DeserializeObject<ValidateErrorResponse>(response.Content);

                            if (validationErrors.ModelState.UserInvalid != null)
                            {
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Toast("The username is invalid", TimeSpan.FromSeconds(3));

                            }
                            else if (validationErrors.ModelState.MobileInvalid != null)
                            {
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Toast("The mobile number is invalid", TimeSpan.FromSeconds(3));

                            }
                            else if (validationErrors.ModelState.EmailInvalid != null)
                            {
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Toast("The Email is Invalid", TimeSpan.FromSeconds(3));

                            }
                            else if (validationErrors.ModelState.ParticipantNotActivated != null)
                            {
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Toast("The User account is not Activated", TimeSpan.FromSeconds(3));
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Toast("Please check all fields", TimeSpan.FromSeconds(3));
                          
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            UserDialogs.Instance.Toast("Please check all fields", TimeSpan.FromSeconds(3));
                       
                        }
                    }
                }
                catch (Exception)
                {
                    Acr.UserDialogs.UserDialogs.Instance.Toast("Something went wrong, please check all fields and try again..", TimeSpan.FromSeconds(3));
                    UserDialogs.Instance.HideLoading();
                }
            }
        }
        private void mobilecheck_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Checking this box makes "mobile" the login type. Clearing the other two boxes raises
            // their handlers, but they act only when checked, so they change nothing. Unchecking
            // has no effect, so all three boxes can end up clear.
            CheckBox checkBox = sender as CheckBox;
            if (checkBox.IsChecked)
            {

                AppConstants.Settings.LoginType = "mobile";
               UsernamePromptLabel.Text = "Mobile Number";
                EmailCheck.IsChecked = false;
                usernameCheckbox.IsChecked = false;
            }

        }

        private void usernameCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Same exclusive-selection pattern for the "username" type.
            CheckBox checkBox = sender as CheckBox;
            if (checkBox.IsChecked)
            {

                AppConstants.Settings.LoginType = "username";
                UsernamePromptLabel.Text = "Username";
                EmailCheck.IsChecked = false;
                mobilecheck.IsChecked = false;
            }
        }

        private void EmailCheck_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Same exclusive-selection pattern for the "email" type.
            CheckBox checkBox = sender as CheckBox;
            if (checkBox.IsChecked)
            {

                AppConstants.Settings.LoginType = "email";
                UsernamePromptLabel.Text = "Email ID";
                usernameCheckbox.IsChecked = false;
                mobilecheck.IsChecked = false;
            }
        }

        private void RegenerateOTP_Clicked(object sender, EventArgs e)
        {
            // Requires a prior successful OTP check (isOTPLogin true) and a selected identifier
            // type. Otherwise it falls back to password mode. Unchecking OTPCheck here re-enters
            // its handler.
            if (AppConstants.Settings.isOTPLogin != true || (mobilecheck.IsChecked == false && EmailCheck.IsChecked == false && usernameCheckbox.IsChecked == false))
            {
                AppConstants.Settings.isOTPLogin = false;
                OTPCheck.IsChecked = false;
               
                PasswordPromptLabel.Text = "Password";
                Acr.UserDialogs.UserDialogs.Instance.Toast("Please check all fields");
                return;
            }

            // A username is only required to be non-empty. Mobile and email values are checked
            // against the same patterns as in the OTP handler before a code is requested.
            if (usernameCheckbox.IsChecked)
            {
                if (string.IsNullOrEmpty(UsernameEntry.Text))
                {
                    
                    OTPCheck.IsChecked = false;
                    
                    PasswordPromptLabel.Text = "Password";
                    AppConstants.Settings.isOTPLogin = false;
                  
                    UsernameValidityLabel.Text = "Please enter a valid Username";
                    return;
                }
                RegenerateOTPfunc();
            }
            else if (mobilecheck.IsChecked)
            {
                // A null entry text would throw here, because this handler has no try block.
                bool reg = Regex.IsMatch(UsernameEntry.Text.Trim(), "(^[0-9]{10}$)|(^\\+[0-9]{2}\\s+[0-9]{2}[0-9]{8}$)|(^[0-9]{3}-[0-9]{4}-[0-9]{4}$)");
                if (!reg)
                {
                    OTPCheck.IsChecked = false;
                    AppConstants.Settings.isOTPLogin = false;
                   
                    PasswordPromptLabel.Text = "Password";
                    UsernameValidityLabel.Text = "Please enter a valid Mobile number";
                    return;
                }
                else
                {
                    UsernameValidityLabel.Text = string.Empty;
                }
               PasswordPromptLabel.Text = "Enter OTP";
                RegenerateOTPfunc();

            }
            else if (EmailCheck.IsChecked)
            {

                Regex regx = new Regex("^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\\]?)$");
                if (!regx.IsMatch(UsernameEntry.Text.Trim()))
                {
                    OTPCheck.IsChecked = false;
                    AppConstants.Settings.isOTPLogin = false;
                  
                    PasswordPromptLabel.Text = "Password";
                    UsernameValidityLabel.Text = "Please enter a valid email id";
                    return;
                }
                else
                {
                    UsernameValidityLabel.Text = string.Empty;
                }
                PasswordPromptLabel.Text = "Enter OTP";
                RegenerateOTPfunc();
            }

        }

        /// <summary>
        /// Forwards to the page model. False is passed when entering code mode, where the password
        /// view is hidden.
        /// </summary>
        public void ShowhidePasswordField(bool visibilityBool)
        {
            pageModel.PasswordViewHide(visibilityBool);
        }
        /// <summary>
        /// Shows the loading dialog synchronously, then sends the request on a thread-pool task, so
        /// the click handler returns at once. The dialog is hidden on every path inside the task:
        /// success, each error toast, and the catch.
        /// </summary>
        private void RegenerateOTPfunc()
        {
            UserDialogs.Instance.ShowLoading("Generating OTP..", MaskType.Clear);

            Task.Run(async () =>
            {
                try
                {
                    // SendOTPAsync takes no arguments. It runs after the account lookup that
                    // stored the user id.
                    var response = await App.servicesClient.SendOTPAsync();
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // The reference id from the response is kept in shared settings for the
                        // login step that follows. The button changes to "Login" and the
                        // in-progress flag is cleared.
                        AppConstants.Settings.referenceID = JsonConvert.DeserializeObject<OTPResponse>(response.Content.ToString()).referenceID;
                        pageModel.LoginButtonText = "Login";

                        pageModel.IsLoginInProgress = false;

                   
                        // The label is a UI element, so its update is queued to the main thread.
                        // The page-model properties above are set directly from the background
                        // task.
                        Device.BeginInvokeOnMainThread(() => PasswordPromptLabel.Text = "Enter OTP");
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast("OTP sent succesfully!");
                    }
                    else
                    {
                        if (response.StatusCode == HttpStatusCode.BadRequest)
                        {
                            // Unlike the account lookup, this check has no not-activated case. A
                            // 400 with none of these entries falls through to the generic message.
                            var validationErrors = JsonConvert.DeserializeObject<ValidateErrorResponse>(response.Content);

                            if (validationErrors.ModelState.UserInvalid != null)
                            {
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Toast("Username is Invalid", TimeSpan.FromSeconds(3));

                            }
                            else if (validationErrors.ModelState.MobileInvalid != null)
                            {
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Toast("Mobile number is Invalid", TimeSpan.FromSeconds(3));

                            }
                            else if (validationErrors.ModelState.EmailInvalid != null)
                            {
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Toast("Email Id is Invalid", TimeSpan.FromSeconds(3));

                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Toast("Please check all fields", TimeSpan.FromSeconds(3));

                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();

                            // Non-400 failures use a ToastConfig with the library's default
                            // position and duration, not the fixed three seconds used elsewhere.
                            Acr.UserDialogs.ToastConfig toastConfig = new Acr.UserDialogs.ToastConfig("Please check all fields");
                            toastConfig.Position = Acr.UserDialogs.ToastConfig.DefaultPosition;
                            toastConfig.Duration = Acr.UserDialogs.ToastConfig.DefaultDuration;
                            UserDialogs.Instance.Toast(toastConfig);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception from the request or from parsing its body is caught here, so
                    // it does not escape the background task.
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.Toast("Something went wrong, please check all fields and try again..", TimeSpan.FromSeconds(3));
                }
            });
        }
    }
}
