/*
 * Shows the outcome of a coupon claim as a popup. The constructor that takes a ClaimApiResponse
 * fills the header, message, status icon and coupon list from it. OK closes the popup, while
 * GoBack closes it and then starts the claim-coupon flow again through the drawer page.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.Constants;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CouponClaimSuccessPage : PopupPage
    {
        public string MessageHeader = string.Empty;
        public string Message = string.Empty;
        public string Points = string.Empty;
        /// <summary>
        /// Items bound to the coupon list view; replaced with a fresh list on each fill.
        /// </summary>
        List<ClaimCouponCode> ListCoupons = new List<ClaimCouponCode>();
        bool ClaimSuccessStatus = true;
        public CouponClaimSuccessPage()
        {
            InitializeComponent();
            OKButton.Text = AppStrings.ClaimForm.Ok;
        }

        /// <summary>
        /// Builds the popup and fills it from the response immediately.
        /// </summary>
        public CouponClaimSuccessPage(ClaimApiResponse claimApiResponse, bool showBack)
        {
            try
            {
                InitializeComponent();
                OKButton.Text = AppStrings.ClaimForm.Ok;
                DisplayClaimDetails(claimApiResponse);
            }
            catch (Exception ex)
            {

            }
        }

        private void DisplayClaimDetails(ClaimApiResponse claimApiResponse)
        {
            try
            {
                // With a null response, the labels, icon and list keep their XAML values.
                if (claimApiResponse != null)
                {
                    ListCoupons = new List<ClaimCouponCode>();
                    int totalpoints = 0;
                    foreach (var coupon in claimApiResponse.CouponCodes)
                    {
                        totalpoints += Convert.ToInt32(coupon.Point);
                        // Each response coupon is copied into a ClaimCouponCode for display, and
                        // its points are added to the running total, so points 10 and 5 give 15.
                        ListCoupons.Add(new ClaimCouponCode(coupon.CouponCode, coupon.CouponCodeStatus, coupon.CouponCodeMessage, coupon.Point));
                    }

                    HeaderLabel.Text = claimApiResponse.Status;
                    ContentLabel.Text = claimApiResponse.StatusMessage;
                    // "success" matches in any case, "Failed" only exactly, so a status such as
                    // "failed" leaves the icon unchanged.
                    if (claimApiResponse.Status.ToLower() == "success")
                    {
                        SuccessIcon.Source = "icon_success_state.png";
                    }
                    else if (claimApiResponse.Status == "Failed")
                    {
                        SuccessIcon.Source = "icon_exclamation.png";
                    }
                    ListAppliedCoupons.ItemsSource = ListCoupons;
                }
            }
            catch (Exception ex)
            {

            }

        }

        private void OKButton_Clicked(object sender, EventArgs e)
        {
            // Close dialog
            ClaimPage page = new ClaimPage();
            page.scancouponcalled = false;
            // Not awaited, so the handler returns before the close animation finishes.
            Navigation.PopPopupAsync(true);
        }

        private async void GoBack_Clicked(object sender, EventArgs e)
        {
            // Close dialog
            await Navigation.PopPopupAsync(true);
            // Runs only after the popup has been removed, so the claim flow starts with no dialog
            // on top.
            await LeftDrawerPage.Current.LaunchClaimCoupon();
        }
    }
}
