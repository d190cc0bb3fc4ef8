/*
 * Collects filter criteria for a point statement (a date range, a promotion, a point range and a
 * free-text value) and passes them as strings to LeftDrawerPage.Current.LaunchPointstatement.
 * Promotions are loaded from App.servicesClient each time the page appears and bound through the
 * items property. Text placeholders stand in for the date pickers until the user focuses or taps
 * them, which swaps in the picker and sets StartEnabled or EndEnabled. StartEnabled decides
 * whether the start date is checked against the end date and whether it is sent at all.
 */
using FendaRex.Solmeza.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPoints : ContentPage
    {
        /// <summary>
        /// Start false and become true only once the user opens the matching picker; Cancel_Clicked
        /// resets StartEnabled.
        /// </summary>
        bool _endEnabled = false;
        bool _startEnabled = false;
        List<PromotionsList> _items;
        /// <summary>
        /// Passed unchanged as the fetch-type argument of every filtered LaunchPointstatement call.
        /// </summary>
        public string _fetchType = string.Empty;
        public FilterPoints(string fetchType)
        {

            InitializeComponent();
            // The page is its own binding source, so XAML bindings to items, StartEnabled and
            // EndEnabled update through the OnPropertyChanged calls in their setters.
            BindingContext = this;
            _fetchType = fetchType;
            // Capping both pickers at today keeps future dates out of the range.
            startDatePicker.MaximumDate = DateTime.Now;
            startDatePicker.DateSelected += StartDatePicker_DateSelected;
            endDatePicker.MaximumDate = DateTime.Now;
            endDatePicker.DateSelected += EndDatePicker_DateSelected;
            txtStartDate.Unfocused += TxtStartDate_Unfocused;
            txtEndDate.Unfocused += TxtEndDate_Unfocused;
            startDatePicker.Date = DateTime.Now;
        }

        private void TxtEndDate_Unfocused(object sender, FocusEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                endDatePicker.Focus();
                EndEnabled = true;
            });
        }

        private void EndDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {

            // Until the start picker has been opened, its date is not part of the filter, so the
            // end date is not compared against it.
            if (StartEnabled)
            {
                if (endDatePicker.Date < startDatePicker.Date)
                {
                    endDatePicker.BackgroundColor = Color.Red;
                }
                else
                {
                    startDatePicker.BackgroundColor = Color.White;
                    endDatePicker.BackgroundColor = Color.White;
                }
            }
        }

        private void TxtStartDate_Unfocused(object sender, FocusEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                startDatePicker.Focus();
                StartEnabled = true;
            });
        }

        private void StartDatePicker_Unfocused(object sender, FocusEventArgs e)
        {

        }

        private void StartDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            // For example, a start of the 10th and an end of the 5th marks the end picker red;
            // moving the start back to the 5th or earlier clears both colours.
            if (endDatePicker.Date < startDatePicker.Date)
            {
                endDatePicker.BackgroundColor = Color.Red;
            }
            else
            {
                endDatePicker.BackgroundColor = Color.White;
                startDatePicker.BackgroundColor = Color.White;
            }
        }

        public List<PromotionsList> items
        {
            get { return _items; }
            set
            {
                _items = value;
                OnPropertyChanged("items");
            }
        }

        public bool EndEnabled
        {
            get { return _endEnabled; }
            set
            {
                _endEnabled = value;
                OnPropertyChanged("EndEnabled");
            }
        }

        public bool StartEnabled
        {
            get { return _startEnabled; }
            set
            {
                _startEnabled = value;
                OnPropertyChanged("StartEnabled");
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Any non-OK status leaves items as it was, which is null on first appearance, so the
            // promotion list stays empty.
            ServiceResponse responseService = await App.servicesClient.GetPromotionsList();
            if (responseService.StatusCode == HttpStatusCode.OK)
            {
                items = JsonConvert.DeserializeObject<List<PromotionsList>>(responseService.Content);
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            PromotionsList selectedPromotion = new PromotionsList();
            string promotionID = string.Empty;
            // Clears an earlier red mark before the check runs again.
            startDatePicker.BackgroundColor = Color.White;
            // With a start of the 12th and an end of the 10th, the start picker turns red and no
            // statement is launched.
            if (StartEnabled == true && startDatePicker.Date > endDatePicker.Date)
            {
                startDatePicker.BackgroundColor = Color.Red;
                return;
            }
            if (claimStatusPicker.SelectedItem != null)
            {
                selectedPromotion = (PromotionsList)claimStatusPicker.SelectedItem;
            }
            // Null entries become empty strings so that every argument is a string and the TrimEnd
            // call below cannot throw.
            if (pointFrom.Text == null)
                pointFrom.Text = string.Empty;
            if (pointTo.Text == null)
                pointTo.Text = string.Empty;
            if (ClaimFilterByValue.Text == null)
                ClaimFilterByValue.Text = string.Empty;
            // promotionID stays empty when nothing is selected or the selection has no id.
            if (selectedPromotion.id != null)
                promotionID = selectedPromotion.id;

            // Without an opened start picker, an empty string is sent in place of a start date.
            if (StartEnabled == false)
            {
                // AddHours(23) moves the end to 23:00 on the chosen day, so records from that day
                // fall within the range; both dates are formatted with the current culture.
                await LeftDrawerPage.Current.LaunchPointstatement(string.Empty, endDatePicker.Date.AddHours(23).ToString(), promotionID, pointFrom.Text, pointTo.Text, ClaimFilterByValue.Text.TrimEnd(), _fetchType, 10);
            }
            else
            {
                await LeftDrawerPage.Current.LaunchPointstatement(startDatePicker.Date.ToString(), endDatePicker.Date.AddHours(23).ToString(), promotionID, pointFrom.Text, pointTo.Text, ClaimFilterByValue.Text.TrimEnd(), _fetchType, 10);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the page does not also run the default
            // back navigation.
            LeftDrawerPage.Current.LaunchPointstatement();
            return true;
        }

        private void EndDate_Focused(object sender, FocusEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Hides the placeholder and toggles the picker's visibility before focusing it, so
                // the picker is shown in place of the placeholder when its dialog opens.
                txtEndDate.IsVisible = false;
                endDatePicker.IsVisible = false;
                endDatePicker.IsVisible = true;
                endDatePicker.Focus();
                EndEnabled = true;
            });
            // Runs at once, before the queued action above.
            endDatePicker.Focus();
        }

        private void TxtFromDate_Focused(object sender, FocusEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                txtStartDate.IsVisible = false;

                startDatePicker.IsVisible = false;
                startDatePicker.IsVisible = true;
                startDatePicker.Focus();
                StartEnabled = true;
            });
        }

        private void TxtStartDate_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                startDatePicker.IsVisible = false;
                startDatePicker.IsVisible = true;
                startDatePicker.Focus();
                // Focus is requested again after one second, in case the first request did not
                // open the dialog.
                await Task.Delay(1000);
                startDatePicker.Focus();
                StartEnabled = true;
            });
        }

        private void _Date_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Copies the chosen date into the start picker, which raises its DateSelected handler
            // if the date changes.
            startDatePicker.Date = e.NewDate;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            startDatePicker.IsVisible = false;
            startDatePicker.IsVisible = true;
            startDatePicker.Focus();
        }

        /// <summary>
        /// Restores the placeholders, clears the text and promotion inputs and resets StartEnabled,
        /// so the next apply omits the start date; EndEnabled and the picker dates are left as they
        /// were.
        /// </summary>
        private void Cancel_Clicked(object sender, EventArgs e)
        {
            txtStartDate.IsVisible = true;
            txtEndDate.IsVisible = true;

            startDatePicker.IsVisible = false;
            endDatePicker.IsVisible = false;

            pointFrom.Text = string.Empty;
            pointTo.Text = string.Empty;
            ClaimFilterByValue.Text = string.Empty;
            claimStatusPicker.SelectedItem = null;
            StartEnabled = false;
        }
    }
}
