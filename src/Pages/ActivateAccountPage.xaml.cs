/*
 * Code-behind for the activation page. Most handlers forward to the page model, while the OTP
 * check box also looks up the account before OTP activation can continue. The public pageModel
 * field must be assigned before any handler fires, since each handler uses it directly.
 */
using System;
using System.Net;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.PageModels;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivateAccountPage : ContentPage
    {
        public ActivateAccountPageModel pageModel;

        public ActivateAccountPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checking the box sets loginMode to "Activation" and fetches account details for the
        /// entered username. A null or non-200 reply shows the username message and unchecks the
        /// box, which raises this handler again with false and resets isOTPActivate and the button
        /// text. Unchecking leaves loginMode as "Activation".
        /// </summary>
        private async void OTPCheck_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            AppConstants.Settings.isOTPActivate = e.Value;
            pageModel.ValidateButtonText = e.Value ? "Send OTP" : AppStrings.ActivateAccount.ValidateButtonText;
            if (e.Value)
            {
                AppConstants.Settings.loginMode = "Activation";
                ServiceResponse response = await App.servicesClient.GetUserAccountDetails(pageModel.Username, AppConstants.Settings.ActivateType);
                if (response == null || response.StatusCode != HttpStatusCode.OK)
                {
                    pageModel.UsernameValidityMessage = AppStrings.General.UsernameValidityMessage;
                    ((CheckBox)sender).IsChecked = false;
                    return;
                }
                AcctDetails acctDetails = JsonConvert.DeserializeObject<AcctDetails>(response.Content);
                // The numeric account id is stored as text in the shared Global.userdata.
                Global.userdata.id = acctDetails.id.ToString();
                Global.userdata.username = acctDetails.username;
            }
        }

        private async void ResendOTP_Clicked(object sender, EventArgs e)
        {
            await pageModel.ResendOTPCommand_Execute();
        }

        private void TermsAndConditions_Tapped(object sender, EventArgs e)
        {
            pageModel.TermsAndConditionsTapped();
        }

        private void PrivacyPolicy_Tapped(object sender, EventArgs e)
        {
            pageModel.PrivacyPolicyTapped();
        }
    }
}
