/*
 * Greets the signed-in user by name and shows their point balance from shared global state, then
 * starts the redemption flow when the button is tapped; the hardware back button goes to the home
 * page instead.
 */
using System;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Helpers;
using FendaRex.Solmeza.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RedeemPointsPage : ContentPage
    {
        public RedeemPointsPage()
        {
            InitializeComponent();

            // Any exception while filling the labels, such as missing user data, is swallowed, so
            // the page still opens.
            try
            {
                RedeemPointsNameLabel.Text = "Hi " + Global.userdata.firstName + " " + Global.userdata.lastName + "!!!";

                // With no points record the balance reads as zero.
                if (Global.points != null)
                {
                    UserPoints.Text = "You have " + Global.points.points + " points";
                }
                else
                {
                    UserPoints.Text = "You have 0 points";
                }
            }
            catch (Exception)
            {
                
            }
        }

        protected override bool OnBackButtonPressed()
        {
            App.Current.HomePage();
            // Returning true marks the back press as handled, so default back navigation does not
            // also run.
            return true;
        }

        async void Redeempointsbtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The spinner is hidden again only in the failure path.
                progress.IsVisible = true;
                await LeftDrawerPage.Current.LaunchRedeemWeb();
            }
            catch (Exception)
            {
                progress.IsVisible = false;
                // The alert is queued onto the main thread, which owns the UI.
                Device.BeginInvokeOnMainThread(async() =>
                {
                    await DisplayAlert(AppStrings.General.CatchAllAlertTitle, AppStrings.General.CatchAllAlertText, AppStrings.General.CatchAllAlertButtonText);
                });
            }
        }
    }
}
