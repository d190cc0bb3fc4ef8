/*
 * Backs a settings page where the signed-in user changes their password and, when that section is
 * shown, their security question and answer. A password change is first checked locally by
 * IsInputValid, then sent through ServicesClient with the username from App.Current.Properties. On
 * success the new password is saved to SecureStorage; on BadRequest the server's ModelState
 * messages are read from the JSON body. A question update needs a non-blank answer, a picked
 * question and a non-empty bearer token from Solmeza.DataLayer.Data. The public pageModel field is
 * not assigned here; its IsSecurityQuestionVisible flag decides whether the question section shows
 * and where a successful change or the back button leads. Text-change and selection handlers hide
 * each field's error label as soon as the user edits that field.
 */
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Helpers;
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.Networking;
using FendaRex.Solmeza.PageModels;
using FendaRex.Solmeza.Util;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    /// <summary>
    /// Page for changing the password and the security question
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SecuritySettingsPage : ContentPage
    {
        /// <summary>
        /// One client per page instance serves both the password request and the security question
        /// request.
        /// </summary>
        ServicesClient servicesClient = new ServicesClient();
        private string bearerToken = string.Empty;
        private bool gotBearerToken;
        /// <summary>
        /// When this is null, the page acts as if the question section is visible: OnAppearing
        /// shows it, back goes home, and a successful password change stays on the page.
        /// </summary>
        public SecuritySettingsPageModel pageModel;

        /// <summary>
        /// Constructor for SecuritySettingsPage
        /// </summary>
        public SecuritySettingsPage()
        {
            InitializeComponent();
            // The picker's selected item string is the question text sent to the server in
            // Updatesecurityquestion_Clicked.
            SecurityQuestionPicker.ItemsSource = AppStrings.SecuritySettingsCreation.Questions;
        }

        /// <summary>
        /// Method triggerd before page is rendered onscreen
        /// </summary>
        protected override void OnAppearing()
        {
            // The check runs on every appearance, so a pageModel assigned after construction takes
            // effect the next time the page appears. Only an explicit false hides the section.
            if (pageModel!=null && !pageModel.IsSecurityQuestionVisible)
            {
                securityQuestionLayout.IsVisible = false;
            } else
            {
                securityQuestionLayout.IsVisible = true;
            }
        }

        /// <summary>
        /// Click event of Reset Password
        /// </summary>
        async void Resetpasswordbtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // When validation fails no request is made, because IsInputValid has already shown
                // the matching error labels.
                if (IsInputValid())
                {
                    // The busy overlay is hidden again after the await, and the catch block also
                    // hides it so a failure does not leave it on screen.
                    indicator.IsVisible = true;
                    indicatorLayout.IsVisible = true;
                    indicator.IsRunning = true;
                    // If the "Username" key is missing from Properties, the indexer throws and the
                    // catch block shows the generic alert instead.
                    ServiceResponse response = await servicesClient.ChangePasswordAsync(App.Current.Properties["Username"].ToString(), CurrentPasswordEntry.Text, NewPasswordEntry.Text, ConfirmNewPasswordEntry.Text);
                    indicator.IsVisible = false;
                    indicatorLayout.IsVisible = false;
                    indicator.IsRunning = false;
                    if (response.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        await DisplayAlert("Success", "Password has been changed Successfully", "Ok");
                        // The confirm text is stored here; validation has already required it to
                        // equal the new password.
                        await SecureStorage.SetAsync("Password", ConfirmNewPasswordEntry.Text);

                        CurrentPasswordEntry.Text = "";
                        NewPasswordEntry.Text = "";
                        ConfirmNewPasswordEntry.Text = "";
                        // When the question section is hidden, a successful change sends the user
                        // to the login page.
                        if (pageModel != null && !pageModel.IsSecurityQuestionVisible)
                        {
                            App.Current.LoginPage();
                        }
                    }
                    else if (response.StatusCode.Equals(HttpStatusCode.BadRequest))
                    {
                        // The BadRequest body is parsed as ValidateErrorResponse. The same-as-old
                        // message is checked before the wrong-old-password message, and only the
                        // first entry of the first non-null list is shown.
                        ValidateErrorResponse data = JsonConvert.DeserializeObject<ValidateErrorResponse>(response.Content);
                        string ErrorMessage = string.Empty;
                        if(data.ModelState.AccountsTheNewPasswordcannotBeSameAsOld != null)
                        {
                            ErrorMessage = data.ModelState.AccountsTheNewPasswordcannotBeSameAsOld[0];
                            await DisplayAlert("Error", ErrorMessage, "Ok");
                            return;
                        } else if(data.ModelState.AccountsTheOldPasswordIsIncorrect != null)
                        {
                            ErrorMessage = data.ModelState.AccountsTheOldPasswordIsIncorrect[0];
                            await DisplayAlert("Error", ErrorMessage, "Ok");
                            return;
                        }

                        
                    }
                    else
                    {
                        // Any status other than OK or BadRequest gets this single generic message.
                        await DisplayAlert("Error", "Password invalid", "Ok");
                    }
                }
            }
            catch (Exception ex)
            {
                indicator.IsVisible = false;
                indicatorLayout.IsVisible = false;
                indicator.IsRunning = false;
                await DisplayAlert(AppStrings.General.CatchAllAlertTitle, AppStrings.General.CatchAllAlertText, AppStrings.General.CatchAllAlertButtonText);
            }
        }

        /// <summary>
        /// Checks the input validity
        /// </summary>
        private bool IsInputValid()
        {
            // Starts true and any failed check sets it to false. All three empty-field checks run,
            // so every missing field gets its label in one pass.
            bool validAnswer = true;
                       
            try
            {
                if (string.IsNullOrEmpty(this.CurrentPasswordEntry.Text)) {
                    validAnswer = false;
                    this.ECurrentPasswordEntry.IsVisible = true;

                }
                else
                {
                    this.ECurrentPasswordEntry.IsVisible = false;
                }
                if (string.IsNullOrEmpty(this.NewPasswordEntry.Text))
                {
                    validAnswer = false;
                    this.ENewPasswordEntry.IsVisible = true;

                }
                else
                {
                    this.ENewPasswordEntry.IsVisible = false;
                }

                
                if (string.IsNullOrEmpty(this.ConfirmNewPasswordEntry.Text))
                {
                    validAnswer = false;
                    this.EConfirmPasswordEntry.IsVisible = true;

                }
                else
                {
                    this.EConfirmPasswordEntry.IsVisible = false;
                }



                // The format and match checks run only when all three fields are non-empty, so the
                // Equals call below never sees a null new password.
                if (validAnswer)
                {
                    if (!StringUtil.IsValidPassword(this.NewPasswordEntry.Text))
                    {
                        string passwordError = "Password does not meet the minimum requirements.\n" +
                    "a) Must be atleast 8 characters:\n" +
                    "b) Must include atleast 1 upper case\n" +
                    "c) Must include atleast 1 lower case\n" +
                    "d) Must include atleast 1 number\n" +
                    "e) Must include a special character(such as ` ~ ! @ # $ % ^ & * ( ) _ + - = { } | [ ]\\ :\"; ' < > ? , . /) ";
                        // The new-password error label holds this requirements text when the
                        // format check fails.
                        ENewPasswordEntry.Text = passwordError;
                        ENewPasswordEntry.IsVisible = true;
                        validAnswer = false;
                    }
                    // string.Equals is an exact ordinal comparison, so "Abc1!xyz" and "abc1!xyz"
                    // count as a mismatch.
                    if (this.NewPasswordEntry.Text.Equals(this.ConfirmNewPasswordEntry.Text))
                    {
                        this.EConfirmPasswordEntry.Text = "";
                        this.EConfirmPasswordEntry.IsVisible = false;
                    }
                    else
                    {
                        this.EConfirmPasswordEntry.Text = "New password and confirm password is mismatching";
                        this.EConfirmPasswordEntry.IsVisible = true;
                        validAnswer = false;
                    }
                }
            }
            catch (Exception ex)
            {
            }

            // An exception inside the checks is swallowed, and whatever validAnswer held at that
            // point is returned.
            return validAnswer;
        }


        /// <summary>
        /// Click event of Backbutton
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Uses the same pageModel rule as OnAppearing. Returning true stops the default back
            // navigation and lets these App methods choose the destination.
            if (pageModel != null && !pageModel.IsSecurityQuestionVisible)
            {
                App.Current.LoginPage();
            } else
            {
                App.Current.HomePage();
            }
            return true;
        }

        /// <summary>
        /// Updation of security question
        /// </summary>
        async void Updatesecurityquestion_Clicked(object sender, EventArgs e)
        {
            try
            {
                // An answer of only spaces, such as "   ", trims to length 0 and counts as
                // missing.
                if (string.IsNullOrEmpty(this.SecurityAnswerEntry.Text) || this.SecurityAnswerEntry.Text.Trim().Length==0)
                {
                    this.ESecurityAnswerEntry.IsVisible = true;

                }
                else
                {
                    this.ESecurityAnswerEntry.IsVisible = false;
                }

                if (this.SecurityQuestionPicker.SelectedIndex < 0)
                {
                    this.ESecurityQuestionPicker.IsVisible = true;

                }
                else
                {
                    this.ESecurityQuestionPicker.IsVisible = false;
                }

                // The same conditions as the two checks above gate the request, so both labels can
                // be updated before anything is sent.
                if(!string.IsNullOrEmpty(this.SecurityAnswerEntry.Text) && this.SecurityAnswerEntry.Text.Trim().Length > 0 && this.SecurityQuestionPicker.SelectedIndex>=0)
                {
                    // The request is sent only when the shared user bearer token is non-empty.
                    if (Solmeza.DataLayer.Data.userBearerToken != null && Solmeza.DataLayer.Data.userBearerToken != string.Empty)
                    {
                        indicator.IsVisible = true;
                        indicatorLayout.IsVisible = true;
                        indicator.IsRunning = true;
                        // The answer is sent as typed, without trimming; the question is the
                        // picker's selected string.
                        ServiceResponse response = await servicesClient.ChangeSecurityQuestionAsync(this.SecurityQuestionPicker.SelectedItem.ToString(), this.SecurityAnswerEntry.Text, Solmeza.DataLayer.Data.userBearerToken);
                        indicator.IsVisible = false;
                        indicatorLayout.IsVisible = false;
                        indicator.IsRunning = false;
                        // Only an OK response clears the inputs and confirms; other statuses leave
                        // the fields as they are.
                        if (response.StatusCode.Equals(HttpStatusCode.OK))
                        {
                            await DisplayAlert("Success", "Security Question has been changed Successfully", "OK");
                            // Clearing the selection and the answer resets the form for another
                            // update.
                            this.SecurityQuestionPicker.SelectedItem = null;
                            this.SecurityAnswerEntry.Text = "";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                indicator.IsVisible = false;
                indicatorLayout.IsVisible = false;
                indicator.IsRunning = false;
                await DisplayAlert(AppStrings.General.CatchAllAlertTitle, AppStrings.General.CatchAllAlertText, AppStrings.General.CatchAllAlertButtonText);
            }
        }

        /// <summary>
        /// Event triggered when new password entry text changes
        /// </summary>
        private void NewPasswordEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
                        
            // Any edit hides the error, and it only shows again on the next Reset Password click,
            // when IsInputValid runs.
            this.ENewPasswordEntry.IsVisible = false;
        }

        /// <summary>
        /// Event triggered when confirm password entry text changes
        /// </summary>
        private void ConfirmNewPasswordEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Hides the mismatch or empty error while the user edits the confirmation.
            this.EConfirmPasswordEntry.IsVisible = false;
        }

        /// <summary>
        /// Event triggered when current password entry text changes
        /// </summary>
        private void CurrentPasswordEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Hides the empty-field error once the user types in the current password.
            this.ECurrentPasswordEntry.IsVisible = false;
        }

        void SecurityQuestionPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            // A valid selection hides the error; a cleared selection (index -1) does not show it
            // again.
            if (this.SecurityQuestionPicker.SelectedIndex >= 0)
            {
               
                this.ESecurityQuestionPicker.IsVisible = false;

            }
        }

        private void SecurityAnswerEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit hides the answer error until the next update attempt checks the answer
            // again.
            this.ESecurityAnswerEntry.IsVisible = false;
        }
    }
}
