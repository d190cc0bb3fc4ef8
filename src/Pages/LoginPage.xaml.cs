/*
 * Sets up the login screen's code-behind. The constructor fills the prompt labels and sets the
 * login type setting to "username". It then uses the shared application configuration to show or
 * hide the username, mobile and email checkboxes and to pick which one starts checked. Tapping the
 * password icon flips the bound page model's HidePassword flag and swaps the icon. The password
 * entry fades out and back in around each visibility change.
 */
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Configuration;
using FendaRex.Solmeza.Helpers;
using FendaRex.Solmeza.PageModels;
using System.Threading.Tasks;
using Com.OneSignal;
using Plugin.FilePicker;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            UsernamePromptLabel.Text = AppStrings.Login.UsernamePrompt;
            PasswordPromptLabel.Text = AppStrings.Login.PasswordPrompt;
            AppConstants.Settings.LoginType = "username";
            #region User Feature Enable/Disable
            // When username selection is off, its checkbox and label are hidden and the entry
            // takes a participant id instead; the mobile and email settings are not read in this
            // branch.
            if (ApplicationConfiguration.Instance.usernameSelectionEnabled == false)
            {
                usernameCheckbox.IsChecked = false;
                usernameCheckbox.IsVisible = false;
                UsernamePromptLabel.IsEnabled = false;
                UsernamePromptLabel.IsVisible = false;
                UsernameEntry.Keyboard = Keyboard.Text;
                UsernameEntry.Placeholder = "Enter 8-digit participant id";
            }
            else
            {
                if (ApplicationConfiguration.Instance.mobileSelectionEnabled == false)
                {
                    mobilecheck.IsChecked = false;
                    mobilecheck.IsVisible = false;
                }
                if (ApplicationConfiguration.Instance.emailSelectionEnabled == false)
                {
                    EmailCheck.IsChecked = false;
                    EmailCheck.IsVisible = false;
                }
                // Default priority is username, then mobile; email is checked when neither of
                // those is the default.
                if (ApplicationConfiguration.Instance.usernameSelectionDefault == true)
                {
                    usernameCheckbox.IsChecked = true;
                }
                else
                {
                    if (ApplicationConfiguration.Instance.mobileSelectionDefault == true)
                    {
                        mobilecheck.IsChecked = true;
                    }
                    else
                    {
                        EmailCheck.IsChecked = true;
                    }
                }
            }
            #endregion

        }

        #region View Password event handlers
        public async void PasswordIconTapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // The handler expects the binding context to be a LoginPageModel.
            var vm = BindingContext as LoginPageModel;
            vm.HidePassword = !vm.HidePassword;
            if (vm.HidePassword)
            {
                PasswordIcon.ResourceId = "FendaRex.Solmeza.Images.icon_eye.svg";
            }
            else
            {
                PasswordIcon.ResourceId = "FendaRex.Solmeza.Images.icon_eye_slash.svg";
                // The text is revealed at once and then re-hidden after 10000 ms, so the fade
                // below always applies the hidden state on this path.
                PasswordEntry.IsPassword = false;
                await Task.Delay(10000);
                vm.HidePassword = true;
                PasswordIcon.ResourceId = "FendaRex.Solmeza.Images.icon_eye.svg";
            }
            await PasswordEntry.FadeTo(0, 500, Easing.SpringIn);
            PasswordEntry.IsPassword = vm.HidePassword;
            await PasswordEntry.FadeTo(1, 500, Easing.SpringIn);
        }
        #endregion
    }
}
