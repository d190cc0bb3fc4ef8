/*
 * Binds the login page's controls to properties of its binding context, by property names taken
 * from LoginPageModel, each time that context changes. The bindings are path-based, so they
 * resolve against whatever object is assigned. IsLoginInProgress drives both the progress
 * indicator and the input blocking.
 */
using FendaRex.Solmeza.Helpers;
using FendaRex.Solmeza.PageModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    public partial class LoginPage : ContentPage
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The as cast leaves pageModel null when the context is not a LoginPageModel, yet the
            // bindings below are still applied.
            pageModel = BindingContext as LoginPageModel;

            UsernameEntry.SetBinding(Entry.TextProperty, nameof(LoginPageModel.Username));
            UsernameValidityLabel.SetBinding(Label.TextProperty, nameof(LoginPageModel.UsernameValidityMessage));


            // Binding IsPassword to HidePassword lets the model mask or unmask the entered
            // password by changing that flag.
            PasswordEntry.SetBinding(Entry.IsPasswordProperty, nameof(LoginPageModel.HidePassword));
            PasswordEntry.SetBinding(Entry.TextProperty, nameof(LoginPageModel.Password));
            PasswordValidityLabel.SetBinding(Label.TextProperty, nameof(LoginPageModel.PasswordValidityMessage));

            LoginButton.SetBinding(Button.TextProperty, nameof(LoginPageModel.LoginButtonText));
            LoginButton.SetBinding(Button.CommandProperty, nameof(LoginPageModel.LoginCommand));
            // While a login runs, InputTransparent lets taps pass through this button, so
            // LoginCommand cannot be triggered again.
            LoginButton.SetBinding(VisualElement.InputTransparentProperty, nameof(LoginPageModel.IsLoginInProgress));

            // The regenerate control is visible only while canResendOTPLogin is true.
            RegenerateOTP.SetBinding(VisualElement.IsVisibleProperty, nameof(LoginPageModel.canResendOTPLogin));

            ForgotPasswordButton.SetBinding(Button.TextProperty, nameof(LoginPageModel.ForgotPasswordButtonText));
            ForgotPasswordButton.SetBinding(Button.CommandProperty, nameof(LoginPageModel.ForgotPasswordCommand));
            ForgotPasswordButton.SetBinding(VisualElement.InputTransparentProperty, nameof(LoginPageModel.IsLoginInProgress));

            TermsandConditionsButton.SetBinding(Label.TextProperty, nameof(LoginPageModel.TermsandConditionsButtonText));
            TermsandConditionsButton.SetBinding(VisualElement.InputTransparentProperty, nameof(LoginPageModel.IsLoginInProgress));

            ContactUsButton.SetBinding(Label.TextProperty, nameof(LoginPageModel.ContactUsButtonText));
            ContactUsButton.SetBinding(VisualElement.InputTransparentProperty, nameof(LoginPageModel.IsLoginInProgress));

            // The layout, the spinner's running state and its visibility all follow
            // IsLoginInProgress, so they show and hide together.
            indicatorLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(LoginPageModel.IsLoginInProgress));
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(LoginPageModel.IsLoginInProgress));
            indicator.SetBinding(VisualElement.IsVisibleProperty, nameof(LoginPageModel.IsLoginInProgress));
        }
    }
}
