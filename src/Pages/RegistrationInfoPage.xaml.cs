/*
 * A popup page whose content comes from its compiled XAML, adding no behavior of its own.
 */
using Plugin.Multilingual;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationInfoPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public RegistrationInfoPage()
        {
            // Builds the controls declared in the XAML; must run before any of them are used.
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
