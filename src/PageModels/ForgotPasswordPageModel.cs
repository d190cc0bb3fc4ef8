/*
 * Backs a password-reset screen. Init fills the page text, clears the validation messages and
 * reads a stored setting from the application properties. The reset command checks the username,
 * sets IsResetInProgress and starts the network work on a background task without awaiting it.
 * That task checks connectivity, asks the services client to start a reset, and posts every UI
 * outcome back to the main thread, clearing IsResetInProgress before it shows an alert. An
 * Accepted status shows a success alert and pops the page; any other status, or a null response,
 * shows a generic error alert.
 */
using FendaRex.Solmeza.Constants;
using FreshMvvm;
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FendaRex.Solmeza.PageModels
{
    public class ForgotPasswordPageModel : FreshBasePageModel
    {
        /// <summary>
        /// Set by OnLoad: the stored value when the key exists, otherwise an empty string.
        /// </summary>
        private string savedOrgcode;

        private string _pageTitle;
        public string PageTitle { get { return _pageTitle; } set { _pageTitle = value; RaisePropertyChanged("PageTitle"); } }
        private string _userName;
        public string Username { get { return _userName; } set { _userName = value; RaisePropertyChanged("Username"); } }
        private string _usernameValidityMessage;
        public string UsernameValidityMessage { get { return _usernameValidityMessage; } set { _usernameValidityMessage = value; RaisePropertyChanged("UsernameValidityMessage"); } }
        private string _orgcode;
        public string Orgcode { get { return _orgcode; } set { _orgcode = value; RaisePropertyChanged("Orgcode"); } }
        private string _orgcodeValidityMessage;
        public string OrgcodeValidityMessage { get { return _orgcodeValidityMessage; } set { _orgcodeValidityMessage = value; RaisePropertyChanged("OrgcodeValidityMessage"); } }
        private string _resetPasswordButtonText;
        public string ResetPasswordButtonText { get { return _resetPasswordButtonText; } set { _resetPasswordButtonText = value; RaisePropertyChanged("ResetPasswordButtonText"); } }

        private bool _isResetInProgress;
        /// <summary>
        /// True while a reset request is running. It is set on the UI thread before the background
        /// task starts and cleared on the main thread in the offline, error and success paths.
        /// </summary>
        public bool IsResetInProgress { get { return _isResetInProgress; } set { _isResetInProgress = value; RaisePropertyChanged("IsResetInProgress"); } }

        public override void Init(object initData)
        {
            PageTitle = AppStrings.ForgotPassword.PageTitle;
            ResetPasswordButtonText = AppStrings.ForgotPassword.ResetPasswordButtonText;
            IsResetInProgress = false;
            HideValidityMessages();
            // Runs after the display text and messages are set, so the bindings already have
            // values when the saved settings are read.
            OnLoad();
        }

        public void OnLoad()
        {
            // Load the saved orgcode, if any
            if (Application.Current.Properties.ContainsKey(AppConstants.Settings.Orgcode))
                savedOrgcode = Application.Current.Properties[AppConstants.Settings.Orgcode] as string;
            else
                savedOrgcode = string.Empty;
        }

        private void HideValidityMessages()
        {
            UsernameValidityMessage = string.Empty;
            OrgcodeValidityMessage = string.Empty;
        }

        /// <summary>
        /// Only the username is checked here. A null, empty or whitespace-only value such as "  "
        /// gets the general message; anything else clears it.
        /// </summary>
        private void ShowOrHideValidityMessages()
        {
            if (String.IsNullOrWhiteSpace(Username))
                UsernameValidityMessage = AppStrings.General.UsernameValidityMessage;
            else
                UsernameValidityMessage = string.Empty;
        }

        /// <summary>
        /// Each read builds a new Command whose lambda starts ResetPasswordCommand_Execute without
        /// awaiting the returned Task.
        /// </summary>
        public Command ResetPasswordCommand
        {
            get
            {
                return new Command(() => ResetPasswordCommand_Execute());
            }
        }

        private async Task ResetPasswordCommand_Execute()
        {
            ShowOrHideValidityMessages();

            if (AreInputsValid())
            {
                IsResetInProgress = true;
                // The reset runs on a thread-pool thread and is not awaited, so the command
                // returns at once. Results reach the UI only through
                // Device.BeginInvokeOnMainThread.
                Task.Run(() => TryFetchInstanceInfoAndResetPasswordAsync());
            }
        }

        /// <summary>
        /// True only for a non-null, non-empty username; the org code plays no part.
        /// </summary>
        private bool AreInputsValid()
        {
            var areInputsValid = false;
            if (!String.IsNullOrEmpty(Username))
            {
                areInputsValid = true;
            }

            return areInputsValid;
        }

        /// <summary>
        /// This runs off the UI thread, so the offline branch posts back to the main thread to
        /// clear the busy flag and show the not-connected alert.
        /// </summary>
        private async Task TryFetchInstanceInfoAndResetPasswordAsync()
        {
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                await PerformPasswordResetAsync(Username);
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    IsResetInProgress = false;
                    await this.CoreMethods.DisplayAlert(AppStrings.General.NotConnectedAlertTitle, AppStrings.General.NotConnectedAlertText, AppStrings.General.NotConnectedAlertButtonText);
                });
            }
        }

        private async Task DisplayGeneralErrorMessageAsync()
        {
            await this.CoreMethods.DisplayAlert(AppStrings.General.CatchAllAlertTitle, AppStrings.General.CatchAllAlertText, AppStrings.General.CatchAllAlertButtonText);
        }

        /// <summary>
        /// Shared by the non-Accepted and null-response paths. The flag is cleared before the alert
        /// is awaited, so the busy state ends while the alert is still open.
        /// </summary>
        private void QuitResetAndDisplayGeneralErrorMessage()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                IsResetInProgress = false;
                await DisplayGeneralErrorMessageAsync();
            });
        }

        private async Task PerformPasswordResetAsync(string username)
        {
            var response = await App.servicesClient.InitiatePasswordResetAsync(username);

            if (response != null)
            {
                // Successful, return to previous screen
                if (response.StatusCode.Equals(HttpStatusCode.Accepted))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsResetInProgress = false;
                        await this.CoreMethods.DisplayAlert(AppStrings.ForgotPassword.SuccessAlertTitle,
                                AppStrings.ForgotPassword.SuccessAlertText,
                                AppStrings.ForgotPassword.SuccessAlertButtonText);
                        // Runs only after the success alert is dismissed, because DisplayAlert is
                        // awaited first.
                        await this.CoreMethods.PopPageModel(false, true);
                    });
                }
                else
                {
                    QuitResetAndDisplayGeneralErrorMessage();
                }
            }
            else
            {
                QuitResetAndDisplayGeneralErrorMessage();
            }
        }
    }
}
