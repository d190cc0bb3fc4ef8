/*
 * Shows a popup built from its XAML and closes it with animation when the tap handler fires.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivationTermsAndConditionPage : PopupPage
    {
        public ActivationTermsAndConditionPage()
        {
            InitializeComponent();
        }

        async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // Removes the topmost popup from the popup stack; true animates the close.
            await Rg.Plugins.Popup.Services.PopupNavigation.PopAsync(true);
        }
    }
}
