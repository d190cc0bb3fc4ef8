/*
 * Builds the security settings creation page and sets the text of its password and security
 * question labels from the shared app string constants.
 */
using FendaRex.Solmeza.Constants;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SecuritySettingsCreationPage : ContentPage
    {
        public SecuritySettingsCreationPage()
        {
            // This must run first because it loads the XAML and assigns the label fields, which
            // are still null before it.
            InitializeComponent();

            PasswordSubSectionTitleLabel.Text = AppStrings.SecuritySettingsCreation.PasswordSectionTitle;
            Password1PromptLabel.Text = AppStrings.SecuritySettingsCreation.PasswordPrompt;
            Password2PromptLabel.Text = AppStrings.SecuritySettingsCreation.ConfirmPasswordPrompt;
            SecQuestionSubSectionTitleLabel.Text = AppStrings.SecuritySettingsCreation.SecQuestionSectionTitle;
        }
    }
}
