/*
 * Lets the user claim coupons either by scanning a code with the camera or by typing up to eight
 * codes by hand. The caller sets ClaimType before the page appears, and that picks which of the
 * two grids is shown. Scanner results go through Handle_OnScanResult, which uses scannedQRCode,
 * lastScannedQR and scancouponcalled to stop repeat submissions. Typed codes collect in
 * ListCoupons, can be removed by tapping them, and are sent together by ClaimCouponButton_Clicked.
 * Both paths call App.servicesClient.SubmitClaim and show CouponClaimSuccessPage as a popup when a
 * claim succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Effect;
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.Util;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimPage : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Numbering starts at 1, so EnterCouponCode is 2; a ClaimType left at 0 matches neither
        /// value, and OnAppearing then leaves the grids as the XAML set them.
        /// </summary>
        public enum ClaimTypes {
            ScanBarCode = 1,
            EnterCouponCode,
        }

        /// <summary>
        /// Codes waiting to be claimed, capped at eight by AddCoupon_Clicked. A List raises no
        /// change events, so each edit sets the ListView's ItemsSource to null and back to force a
        /// redraw.
        /// </summary>
        List<ClaimCouponCode> ListCoupons = new List<ClaimCouponCode>();

        public int ClaimType;
        /// <summary>
        /// Text of the last scan that was submitted; together with lastScannedQR it blocks the same
        /// code from being sent again within 30 seconds.
        /// </summary>
        string scannedQRCode = string.Empty;
        DateTime lastScannedQR = DateTime.UtcNow;
        /// <summary>
        /// True while a scanned code is being submitted, so results that arrive during the request
        /// are ignored.
        /// </summary>
        public bool scancouponcalled = false;

        public ClaimPage()
        {
            InitializeComponent();
            lastScannedQR = DateTime.Now.AddSeconds(-60);
            // Uppercases typed characters as the user enters a coupon code.
            CouponEntry.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeCharacter);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            StatusBarEffect.SetBackgroundColor(Color.FromHex("#000000"));
            Effects.Add(new StatusBarEffect());

            // Manual entry shows the coupon grid and returns early, so the scan check below never
            // runs.
            if (ClaimType == (int)ClaimTypes.EnterCouponCode) {
                ClaimCouponGrid.IsVisible = true;
                ScanClaimGrid.IsVisible = false;
                return;
            }

            if (ClaimType == (int)ClaimTypes.ScanBarCode) {
                ClaimCouponGrid.IsVisible = false;
                ScanClaimGrid.IsVisible = true;
            }
        }

        private void ScanCouponToolbarItem_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                OpenScanner();
            }
            catch (System.Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Checks camera permission and asks for it only if it is not already granted. Only a
        /// Granted result shows the scan grid and clears scancouponcalled so new scan results are
        /// handled again; otherwise the view stays as it was.
        /// </summary>
        async void OpenScanner()
        {
            var permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);

            if (permissionStatus == PermissionStatus.Granted) {
                ClaimCouponGrid.IsVisible = false;
                ScanClaimGrid.IsVisible = true;
                scancouponcalled = false;
            } else {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
                PermissionStatus status = PermissionStatus.Denied;

                results.TryGetValue(Permission.Camera, out status);

                if (status == PermissionStatus.Granted) {
                    ClaimCouponGrid.IsVisible = false;
                    ScanClaimGrid.IsVisible = true;
                    scancouponcalled = false;
                }
            }
        }

        /// <summary>
        /// Submits a scanned code unless it repeats the last one within 30 seconds. For example,
        /// "ABC" succeeds at t=0; "ABC" again at t=10 only shows a toast; "ABC" at t=40, or "XYZ"
        /// at any time, is submitted.
        /// </summary>
        public async void Handle_OnScanResult(global::ZXing.Result result)
        {
            try {
                if (result != null && scancouponcalled == false)
                {
                    bool IsScanned = false;
                    if (string.IsNullOrEmpty(scannedQRCode))
                    {
                        IsScanned = true;
                    }
                    else if (scannedQRCode != result.Text)
                    {
                        IsScanned = true;
                    }
                    else if (DateTime.UtcNow.Subtract(lastScannedQR).TotalSeconds > 30)
                    {
                        IsScanned = true;
                    }
                    if (!string.IsNullOrEmpty(result.Text) && IsScanned) {
                        UserDialogs.Instance.ShowLoading("Processing..", MaskType.Black);
                        // Set before the await so scans that arrive during the request are
                        // skipped.
                        scancouponcalled = true;
                        // Recorded before the request, so a code whose claim fails still counts
                        // toward the 30-second repeat check.
                        scannedQRCode = result.Text;
                        var ApiResponse = await App.servicesClient.SubmitClaim(result.Text);
                        // A claim counts as a success only on HTTP 200 with a body that
                        // deserializes to a non-null ClaimApiResponse.
                        if (ApiResponse != null && ApiResponse.StatusCode == System.Net.HttpStatusCode.OK) {
                            lastScannedQR = DateTime.UtcNow;
                            UserDialogs.Instance.HideLoading();
                            var Response = JsonConvert.DeserializeObject<ClaimApiResponse>(ApiResponse.Content);

                            if (Response != null) {
                                UserDialogs.Instance.HideLoading();
                                CouponClaimSuccessPage SuccessPage = new CouponClaimSuccessPage(Response, true);
                                await Navigation.PushPopupAsync(SuccessPage);
                                scancouponcalled = false;
                            }
                            else {
                                scancouponcalled = false;
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Alert("Something went wrong.. Please try later", "Ok");
                            }
                        }
                        else
                        {
                            // A non-OK reply also updates the time, so retrying the same code
                            // right away gets the toast instead of another request.
                            lastScannedQR = DateTime.UtcNow;
                            scancouponcalled = false;
                            UserDialogs.Instance.HideLoading();
                            UserDialogs.Instance.Alert("Something went wrong.. Please try later", "Ok");
                        }
                    }
                    else
                    {
                        scancouponcalled = false;
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast("scanned already..try again in 30 seconds", TimeSpan.FromSeconds(2));
                    }
                }
            } catch (Exception ex) {
                // Any exception resets the gate and hides the spinner, so scanning can continue.
                scancouponcalled = false;
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Alert("Something went wrong.. Please try later", "Ok");
            }
        }

        /// <summary>
        /// Returning true handles the back press here. From manual entry it goes to the home page;
        /// from the scan grid it relaunches the claim page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if(ScanClaimGrid.IsVisible == false)
            {
                LeftDrawerPage.Current.LaunchHomePage();
            }
            else
            {
                LeftDrawerPage.Current.LaunchClaimCoupon();
            }
            return true;
        }

        /// <summary>
        /// Sends all listed codes in one request, joined by spaces, e.g. ["AB12","CD34"] becomes
        /// "AB12 CD34". Does nothing when the list is empty. The button is disabled while the
        /// request runs.
        /// </summary>
        private async void ClaimCouponButton_Clicked(object sender, System.EventArgs e)
        {
                if (ListCoupons.Count > 0)
                {
                    ClaimCouponButton.IsEnabled = false;
                    try
                    {
                        string SubmitClaimCouponString = string.Join(" ", ListCoupons.Select(coupons => coupons.CouponCode));
                        var ApiResponse = await App.servicesClient.SubmitClaim(SubmitClaimCouponString);
                        if (ApiResponse != null && ApiResponse.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var Response = JsonConvert.DeserializeObject<ClaimApiResponse>(ApiResponse.Content);
                            if (Response != null)
                            {
                                // The list is cleared only after a success, so it is not submitted
                                // a second time.
                                ListAppliedCoupons.ItemsSource = null;
                                ListCoupons.Clear();
                                CouponClaimSuccessPage SuccessPage = new CouponClaimSuccessPage(Response, true);
                                await Navigation.PushPopupAsync(SuccessPage);
                                // Waits two seconds after the popup before clearing
                                // scancouponcalled.
                                await Task.Delay(2000);
                                scancouponcalled = false;
                            }
                            ClaimCouponButton.IsEnabled = true;
                        }
                        else
                        {
                            // On a non-OK reply the list is cleared and the first error message
                            // from the ErrorList body is shown.
                            ListAppliedCoupons.ItemsSource = null;
                            ListCoupons.Clear();
                            var FailedResponse = JsonConvert.DeserializeObject<ErrorList>(ApiResponse.Content);
                            await DisplayAlert("Alert", FailedResponse.errors[0].errorMessage, "OK");
                            ClaimCouponButton.IsEnabled = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        ClaimCouponButton.IsEnabled = true;
                        // Any exception clears the pending list and shows the app's general alert
                        // text.
                        ListAppliedCoupons.ItemsSource = null;
                        ListCoupons.Clear();
                        await DisplayAlert("Alert", AppStrings.General.CatchAllAlertText, "OK");
                    }
                }      
        }

        /// <summary>
        /// Adds the typed code when there are fewer than eight listed, the text is not empty,
        /// StringUtil.IsValidCouponCode accepts it and it is not a duplicate; otherwise it sets the
        /// validation label text.
        /// </summary>
        private void AddCoupon_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                    if (ListCoupons.Count < 8)
                {
                    if (!string.IsNullOrEmpty(CouponEntry.Text)) {
                        if (StringUtil.IsValidCouponCode(CouponEntry.Text) && !IsDuplicateCouponCode(CouponEntry.Text)) {
                            ListAppliedCoupons.ItemsSource = null;
                            // Only the code is filled in; the other three constructor arguments
                            // are empty strings.
                            ClaimCouponCode coupon = new ClaimCouponCode(CouponEntry.Text, "", "", "");
                            ListCoupons.Add(coupon);
                            ListAppliedCoupons.ItemsSource = ListCoupons;
                            CouponEntry.Text = string.Empty;
                        }
                        else {
                            CouponCodeValidityLabel.Text = "Enter a valid coupon code";
                        }
                    }
                    else {
                        CouponCodeValidityLabel.Text = "Enter a valid coupon code";
                    }
                }
                else
                {
                    CouponCodeValidityLabel.Text = "Can claim max of 8 coupons at a time";
                }
                
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The tap's command parameter is the coupon code. The first listed coupon with an exactly
        /// equal code is removed; if none matches, Remove gets null and the list stays the same.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                var commparam = (TappedEventArgs)e;

                var s = commparam.Parameter.ToString();
                if (s != null)
                {
                    ListCoupons.Remove(ListCoupons.Find(p => p.CouponCode.Equals(s)));
                }
                ListAppliedCoupons.ItemsSource = null;
                ListAppliedCoupons.ItemsSource = ListCoupons;
            }
            catch (Exception ex)
            {

            }
        }

        private bool IsDuplicateCouponCode(string text)
        {
            // Uses substring matching: if "ABC123" is already listed, typing "ABC" also counts as
            // a duplicate.
            if (ListCoupons.Exists(e => e.CouponCode.Contains(text)))
            {
                return true;
            }
            return false;
        }

        private void CouponEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clears the validation message as soon as the user edits the code.
            CouponCodeValidityLabel.Text = string.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged; the caller's member name is passed in when no name is given.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
