/*
 * Sets up a forgot-password screen: black navigation and status bars, a username prompt, and two
 * tap handlers that open the phone dialer.
 */
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Effect;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : ContentPage
    {
        /// <summary>
        /// Requires the app's main page to be a NavigationPage, or the casts throw.
        /// </summary>
        public ForgotPasswordPage()
        {
            InitializeComponent();
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#000000");
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            UsernamePromptLabel.Text = AppStrings.ForgotPassword.UsersnamePrompt;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reapplied on every appearance, not only at construction.
            StatusBarEffect.SetBackgroundColor(Color.FromHex("#000000"));
            Effects.Add(new StatusBarEffect());
        }
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // Same fixed number as the call button handler below.
            PhoneDialer.Open("5550100123");
        }
        private void btnCustomerCareCall_Clicked(object sender, System.EventArgs e)
        {
            PhoneDialer.Open("5550100123");
        }
    }
}
