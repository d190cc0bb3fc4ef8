/*
 * Lets the user pick a sale date range, a claim date range and a value text for filtering awards,
 * then stores that choice. The constructor loads the shared settings from Data, or builds
 * one-month defaults if none exist. It copies them into bindable properties and replays the stored
 * "no filter" flags by calling the toggle handlers. Each toggle hides or shows one range's pickers
 * and labels, and the update handler reads that visibility back as the flags. On update the
 * settings are replaced in Data, serialized to JSON, saved in the background and announced through
 * MessagingCenter.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Models;
using Newtonsoft.Json;
using FreshMvvm;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Multilingual;


namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAwardsFilterPage : ContentPage, INotifyPropertyChanged
    {

        /// <summary>
        /// Holds either the shared instance from Data or a fresh default object. The update handler
        /// writes the no-filter flags into it before copying them into a new settings object.
        /// </summary>
        MyAwardsFilterSettings prefs;

        private DateTime _saleStartDate;
        private DateTime _saleEndDate;
        private DateTime _claimStartDate;
        private DateTime _claimEndDate;
        private string _valueFilter;

        public MyAwardsFilterPage()
        {
            InitializeComponent();
            BindingContext = this;
            Title = AppStrings.MyAwards.FiltersPageTitle;

            // No picker can choose a future day, and each range starts out covering the past year.
            DateTime now = DateTime.Today;
            DateTime oneYearAgo = now.AddYears(-1);

            saleStartDatePicker.MaximumDate = now;
            saleEndDatePicker.MaximumDate = now;
            claimStartDatePicker.MaximumDate = now;
            claimEndDatePicker.MaximumDate = now;

            saleStartDatePicker.Date = oneYearAgo;
            saleEndDatePicker.Date = DateTime.Today;
            claimStartDatePicker.Date = oneYearAgo;
            claimEndDatePicker.Date = DateTime.Now;

            if (Data.MyAwardsFilterPrefs != null)
            {
                prefs = Data.MyAwardsFilterPrefs;
            }
            else
            {
                // When nothing was saved, each range ends now and starts one month earlier.
                // AddMonths clamps the day, so an end on the 31st gives a start on the last day of
                // a 30-day month.
                prefs = new MyAwardsFilterSettings();

                prefs.SaleEndDate = DateTime.Now;
                if (!prefs.SaleEndDate.Equals( DateTime.MinValue))
                {
                    prefs.SaleStartDate = prefs.SaleEndDate.AddMonths(-1);
                }
                else
                {
                    prefs.SaleStartDate = prefs.SaleEndDate;
                }

                prefs.ClaimEndDate = DateTime.Now;
                if (!prefs.ClaimEndDate.Equals(DateTime.MinValue))
                {
                    prefs.ClaimStartDate = prefs.ClaimEndDate.AddMonths(-1);
                }
                else
                {
                    prefs.ClaimStartDate = prefs.ClaimEndDate;
                }

                prefs.ValueFilter = string.Empty;
            }

            // Each setter raises PropertyChanged, so bindings against this page, the
            // BindingContext, receive the loaded values.
            SaleStartDate = prefs.SaleStartDate;
            SaleEndDate = prefs.SaleEndDate;
            ClaimStartDate = prefs.ClaimStartDate;
            ClaimEndDate = prefs.ClaimEndDate;
            ValueFilter = prefs.ValueFilter;
            // Each toggle flips the current visibility, so one call hides a range only when it
            // starts out shown.
            if (prefs.noClaimFilter)
            {
                dtClaimNotNeeded_Clicked(this, EventArgs.Empty);
            }
            if (prefs.noSaleFilter)
            {
                dtSaleNotNeeded_Clicked(this, EventArgs.Empty);
            }
        }

        private void SaleStartDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Stops the end picker from choosing a day before the chosen start. The Date property
            // drops the time part.
            saleEndDatePicker.MinimumDate = e.NewDate.Date;
        }

        private void ClaimStartDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            claimEndDatePicker.MinimumDate = e.NewDate.Date;
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter raises a change
        /// for itself on every assignment, even of an equal value.
        /// </summary>
        void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public DateTime SaleStartDate
        {
            get { return _saleStartDate; }
            set { _saleStartDate = value;
                RaisePropertyChanged();
            }
        }

        public DateTime SaleEndDate
        {
            get { return _saleEndDate; }
            set { _saleEndDate = value;
                RaisePropertyChanged();
            }
        }

        public DateTime ClaimStartDate
        {
            get { return _claimStartDate; }
            set { _claimStartDate = value;
                RaisePropertyChanged();
            }
        }

        public DateTime ClaimEndDate
        {
            get { return _claimEndDate; }
            set { _claimEndDate = value;
                RaisePropertyChanged();
            }
        }

        public string ValueFilter
        {
            get { return _valueFilter; }
            set { _valueFilter = value;
                RaisePropertyChanged();
            }
        }

        void UpdateButtonClicked(object sender, EventArgs e)
        {

            // The start pickers' visibility, set only by the toggle handlers, is the sole record
            // of whether a range was removed.
            if (!claimStartDatePicker.IsVisible)
            {
                prefs.noClaimFilter = true;
            }
            else
            {
                prefs.noClaimFilter = false;
            }

            if (!saleStartDatePicker.IsVisible)
            {
                prefs.noSaleFilter = true;
            }
            else
            {
                prefs.noSaleFilter = false;
            }

            // A new object replaces the shared settings. The flags were also written into prefs,
            // which may be the previous shared instance.
            Data.MyAwardsFilterPrefs = new MyAwardsFilterSettings
            {
                SaleStartDate = SaleStartDate,
                SaleEndDate = SaleEndDate,
                ClaimStartDate = ClaimStartDate,
                ClaimEndDate = ClaimEndDate,
                ValueFilter = ValueFilter,
                noSaleFilter = prefs.noSaleFilter,
                noClaimFilter = prefs.noClaimFilter

            };

            // Serializing here, before the background task starts, makes the saved JSON match
            // exactly what was just assigned.
            var prefsJson = JsonConvert.SerializeObject(Data.MyAwardsFilterPrefs);

            // The save runs off the UI thread and is not awaited. The page pops at once, and
            // listeners hear of the update only after the save finishes.
            Task.Run(async () =>
            {
                await App.settingsManager.SaveMyAwardsFiltersAsync(prefsJson);
                MessagingCenter.Send(this, AppConstants.MessageType.MyAwardsFiltersUpdated);
            });

            Navigation.PopAsync(true);
        }

        void Reset_Clicked(object sender, EventArgs e)
        {
            // Restores the constructor's one-year picker span, not the one-month span built when
            // no settings were saved. Range visibility is left as it is.
            FilterByValueEntry.Text = "";
            saleStartDatePicker.Date = DateTime.Today.AddYears(-1);
            saleEndDatePicker.Date = DateTime.Today;
            claimStartDatePicker.Date = DateTime.Today.AddYears(-1);
            claimEndDatePicker.Date = DateTime.Now;
        }
 

        async void dtClaimNotNeeded_Clicked(object sender, EventArgs e)
        {
            
            // The visibility of dtFromdate decides the direction. All four claim controls switch
            // together, so it agrees with claimStartDatePicker, which the update handler checks.
            if (dtFromdate.IsVisible)
            {
                
                dtFromdate.IsVisible = false;
                dtTodate.IsVisible = false;
                claimStartDatePicker.IsVisible = false;
                claimEndDatePicker.IsVisible = false;
                dtClaimNotNeeded.Text = "Add Filter";

            }
            else
            {
               
                dtFromdate.IsVisible = true;
                dtTodate.IsVisible = true;
                claimStartDatePicker.IsVisible = true;
                claimEndDatePicker.IsVisible = true;
                dtClaimNotNeeded.Text = "Remove";

            }
        }

		private void dtSaleNotNeeded_Clicked(object sender, EventArgs e)
		{
            // Works the same way for the sale range, keyed on the end picker while the update
            // handler reads the start picker. Both pickers always switch together.
            if (saleEndDatePicker.IsVisible)
            {
                saleEndDatePicker.IsVisible = false;
                saleStartDatePicker.IsVisible = false;
                lblSalesToDate.IsVisible = false;
                lblSalesFromDate.IsVisible = false;
                dtSaleNotNeeded.Text = "Add Filter";
                
            }
            else
            {
                saleEndDatePicker.IsVisible = true;
                saleStartDatePicker.IsVisible = true;
                lblSalesToDate.IsVisible = true;
                lblSalesFromDate.IsVisible = true;
                dtSaleNotNeeded.Text = "Remove";
                
            }
        }
    }
}
