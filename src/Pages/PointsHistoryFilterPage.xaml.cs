/*
 * A Xamarin.Forms page for editing the earn/points history filters: a date range plus region,
 * state, member role, shop, mobile number and member name. The constructor hides the non-date
 * filters for retailer and mechanic users, then starts LoadDataAsync, which fills the region, role
 * and shop pickers and then calls PopulateUI to restore the saved filters from
 * Data.EarnHistoryFilterPrefs. Choosing a region loads that region's states and reselects the
 * saved state using the shared prefs field. Update checks the dates, stores new settings in Data,
 * saves them as JSON in the background and closes the page. Reset only clears the controls and the
 * in-memory settings.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PointsHistoryFilterPage : ContentPage
    {
        /// <summary>
        /// The filter values shown on the page. PopulateUI sets this from
        /// Data.EarnHistoryFilterPrefs or from fresh defaults, and the region handler reads its
        /// State to reselect a saved state.
        /// </summary>
        EarnHistoryFilterSettings prefs;
        public PointsHistoryFilterPage()
        {
            InitializeComponent();
            // Retailers and mechanics see only the date range. PopulateUI skips restoring the
            // hidden controls for these same two roles.
            if (Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.Retailer || Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.Mechanic)
            {
                ElevatedUsersLayout.IsVisible = false;
            }
            else
            {
                ElevatedUsersLayout.IsVisible = true;
            }
            // This call is not awaited, so the constructor returns while the lists are still
            // loading. The saved filters are applied only when the load reaches PopulateUI.
            LoadDataAsync();
        }

        /// <summary>
        /// Loads the three lists one after another. Each list is assigned to its picker only when
        /// the response is non-null with status 200; a failed call leaves that picker's ItemsSource
        /// null and loading moves on. The pickers must be filled before PopulateUI so that saved
        /// IDs can be matched to items.
        /// </summary>
        async Task LoadDataAsync()
        {
            try
            {
                ShowHideActivityIndicator(true);
                // Regions are requested for the fixed country code "IND". The body is a JSON
                // object whose regionList array is converted to Region objects.
                ServiceResponse response = await App.servicesClient.GetRegionsByCountry("IND");
                if(response != null)
                {
                    if (response.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        var result = JsonConvert.DeserializeObject<dynamic>(response.Content);
                        var regionList = ((JArray)result.regionList).ToObject<List<Region>>();
                        RegionPicker.ItemsSource = regionList;
                    }
                }

                response = await App.servicesClient.GetAllJobRolesAsync();
                if(response != null)
                {
                    if (response.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        // Job roles and organisations come back as bare JSON arrays, unlike the
                        // wrapped region list.
                        var jobRoleList = JsonConvert.DeserializeObject<List<JobRole>>(response.Content);
                        MemberRolePicker.ItemsSource = jobRoleList;
                    }
                }

                response = await App.servicesClient.GetOnlineOrganizations();
                if(response != null)
                {
                    if (response.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        var organizationList = JsonConvert.DeserializeObject<List<Organisation>>(response.Content);
                        ShopNamePicker.ItemsSource = organizationList;
                    }
                }
                
                // This is reached only if nothing above threw. An exception skips PopulateUI, so
                // the saved filters are not restored.
                PopulateUI();
                ShowHideActivityIndicator(false);
            }
            catch (Exception ex)
            {
                ShowHideActivityIndicator(false);
            }

        }

        /// <summary>
        /// Sets the date limits and defaults, chooses the settings to show, and for elevated users
        /// selects the picker items whose IDs or names match those settings.
        /// </summary>
        private void PopulateUI()
        {
            try
            {
                DateTime endDate = DateTime.Today;
                DateTime startDate = endDate.AddYears(-1);
                // Both pickers are capped at today, so no future date can be chosen. The default
                // range ends today and starts on the same day one year earlier.
                StartDatePicker.MaximumDate = endDate;
                EndDatePicker.MaximumDate = endDate;
                StartDatePicker.Date = startDate;
                EndDatePicker.Date = DateTime.Today;
                if(Data.EarnHistoryFilterPrefs != null)
                {
                    prefs = Data.EarnHistoryFilterPrefs;
                }
                else
                {
                    prefs = new EarnHistoryFilterSettings();
                    prefs.TransactionEndDate = DateTime.Today;
                    if (!prefs.TransactionEndDate.Equals(DateTime.MinValue))
                    {
                        prefs.TransactionStartDate = prefs.TransactionEndDate.AddMonths(-12);
                    }
                    else
                    {
                        prefs.TransactionStartDate = prefs.TransactionEndDate;
                    }
                    // An empty string means "no filter". The restore checks below skip empty
                    // values.
                    prefs.Region = string.Empty;
                    prefs.State = string.Empty;
                    prefs.MemberRole = string.Empty;
                    prefs.MobileNo = string.Empty;
                    prefs.ShopName = string.Empty;
                    prefs.MemberID = string.Empty;
                    prefs.MemberName = string.Empty;
                }

                // Replaces the default dates set above with the stored or default settings.
                StartDatePicker.Date = prefs.TransactionStartDate;
                EndDatePicker.Date = prefs.TransactionEndDate;

                if (Global.userdata.primaryJobRoleDescription != AppConstants.UserRole.Retailer && Global.userdata.primaryJobRoleDescription != AppConstants.UserRole.Mechanic)
                {
                    MobileNumberEntry.Text = prefs.MobileNo;
                    MemberNameEntry.Text = prefs.MemberName;

                    // Matching is skipped when the region list failed to load. Setting
                    // SelectedItem raises RegionPicker_SelectedIndexChanged, which fetches the
                    // states. prefs is already assigned at that point, so the handler can reselect
                    // the saved state.
                    if (!string.IsNullOrEmpty(prefs.Region) && RegionPicker.ItemsSource != null)
                    {
                        foreach (Region rg in RegionPicker.ItemsSource)
                        {
                            // The first region whose RegionID equals the stored value is selected.
                            if (rg.RegionID.Equals(prefs.Region))
                            {
                                RegionPicker.SelectedItem = rg;
                                break;
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(prefs.MemberRole) && MemberRolePicker.ItemsSource != null)
                    {
                        foreach (JobRole jb in MemberRolePicker.ItemsSource)
                        {
                            if (jb.Id.Equals(prefs.MemberRole))
                            {
                                MemberRolePicker.SelectedItem = jb;
                                break;
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(prefs.ShopName) && ShopNamePicker.ItemsSource != null)
                    {
                        foreach (Organisation og in ShopNamePicker.ItemsSource)
                        {
                            // Shops are stored and matched by Name rather than by an ID, so the
                            // first organisation with that name is chosen.
                            if (og.Name.Equals(prefs.ShopName))
                            {
                                ShopNamePicker.SelectedItem = og;
                                break;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Clears the state list, fetches the states for the chosen region and reselects
        /// prefs.State if it is present. A null selection, as after Reset sets the index to -1,
        /// does nothing and leaves the current state list in place.
        /// </summary>
        async void RegionPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Picker picker = (Picker)sender;
                Region selectedItem = (Region)picker.SelectedItem;
                if (selectedItem != null)
                {
                    ShowHideActivityIndicator(true);
                    // The list is cleared first so that states from the previous region are not
                    // offered while the request runs or if it fails.
                    StatePicker.ItemsSource = null;
                    ServiceResponse response = await App.servicesClient.GetAllStatesByCountryOrRegion(selectedItem.RegionID, "Region");
                    if(response != null)
                    {
                        if (response.StatusCode.Equals(HttpStatusCode.OK))
                        {
                            var result = JsonConvert.DeserializeObject<dynamic>(response.Content);
                            var stateList = ((JArray)result.stateList).ToObject<List<State>>();
                            StatePicker.ItemsSource = stateList;
                            // This also runs when the user later picks a different region, so the
                            // saved state is reselected whenever it appears in the new list.
                            if(!string.IsNullOrEmpty(prefs.State)) 
                            {
                                foreach(State st in StatePicker.ItemsSource)
                                {
                                    if(st.StateID.Equals(prefs.State))
                                    {
                                        StatePicker.SelectedItem = st;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    ShowHideActivityIndicator(false);
                }
            }
            catch (Exception ex)
            {
                ShowHideActivityIndicator(false);
            }
        }

        /// <summary>
        /// Tapping the surrounding element focuses the picker, which opens its selection list.
        /// </summary>
        void RegionPickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            RegionPicker.Focus();
        }

        /// <summary>
        /// Selections of state, role and shop are read only when Update is pressed, so these
        /// handlers need no code.
        /// </summary>
        void StatePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        void StatePickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            StatePicker.Focus();
        }

        void MemberRolePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        void MemberRoleTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            MemberRolePicker.Focus();
        }

        void ShopNamePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        void ShopNameTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            ShopNamePicker.Focus();
        }

        /// <summary>
        /// Rejects a start date later than the end date, otherwise replaces the settings in Data
        /// with values read from the controls, saves them and closes the page.
        /// </summary>
        void UpdateButton_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // Equal start and end dates are accepted; only a start after the end is rejected.
                if (StartDatePicker.Date > EndDatePicker.Date)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlert(AppStrings.PointsHistory.StartDateAlertTitle,
                            AppStrings.PointsHistory.StartDateAlertText,
                            AppStrings.PointsHistory.StartDateAlertButtonText);
                    });

                    // Returning leaves the page open and the stored settings unchanged, so the
                    // user can correct the dates.
                    return;
                }

                // Any picker with no selection is saved as an empty string, which PopulateUI
                // treats as no filter.
                var selectedRegion = RegionPicker.SelectedItem == null ? string.Empty : ((Region)RegionPicker.SelectedItem).RegionID.ToString();
                var selectedState = StatePicker.SelectedItem == null ? string.Empty : ((State)StatePicker.SelectedItem).StateID.ToString();
                var selectedMemberRole = MemberRolePicker.SelectedItem == null ? string.Empty : ((JobRole)MemberRolePicker.SelectedItem).Id.ToString();
                var selectedShop = ShopNamePicker.SelectedItem == null ? string.Empty : ((Organisation)ShopNamePicker.SelectedItem).Name.ToString();
                Data.EarnHistoryFilterPrefs = new EarnHistoryFilterSettings
                {
                    TransactionStartDate = StartDatePicker.Date,
                    TransactionEndDate = EndDatePicker.Date,
                    Region = selectedRegion,
                    State = selectedState,
                    MemberRole = selectedMemberRole,
                    MobileNo = MobileNumberEntry.Text,
                    ShopName = selectedShop,
                    MemberName = MemberNameEntry.Text
                };

                // The JSON is built on this thread before Task.Run, so the background save writes
                // a fixed snapshot. The save is not awaited, so the page closes before it finishes
                // and any failure is not seen here.
                string prefsJson = JsonConvert.SerializeObject(Data.EarnHistoryFilterPrefs);
                Task.Run(async () =>
                {
                    await App.settingsManager.SaveEarnHistoryFiltersAsync(prefsJson);
                });
                // PopAsync is not awaited, and the handler returns as the navigation starts.
                Navigation.PopAsync(animated: true);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Resets the controls and replaces Data.EarnHistoryFilterPrefs with the defaults. It does
        /// not save to settings, update the prefs field or close the page.
        /// </summary>
        void ResetButton_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                StartDatePicker.Date = DateTime.Today.AddYears(-1);
                EndDatePicker.Date = DateTime.Today;
                // An index of -1 clears the selection. The region handler ignores the resulting
                // null, so the state items stay loaded while the state selection is cleared on the
                // next line.
                RegionPicker.SelectedIndex = -1;
                StatePicker.SelectedIndex = -1;
                MemberRolePicker.SelectedIndex = -1;
                MobileNumberEntry.Text = "";
                ShopNamePicker.SelectedIndex = -1;
                MemberNameEntry.Text = "";

                Data.EarnHistoryFilterPrefs = new EarnHistoryFilterSettings
                {
                    TransactionStartDate = DateTime.Today.AddYears(-1),
                    TransactionEndDate = DateTime.Today,
                    Region = string.Empty,
                    State = string.Empty,
                    MemberRole = string.Empty,
                    MobileNo = string.Empty,
                    ShopName = string.Empty,
                    MemberID = string.Empty,
                    MemberName = string.Empty
                };
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows or hides the overlay layout and the spinner together, and starts or stops the
        /// spinner to match.
        /// </summary>
        void ShowHideActivityIndicator(bool IsActivityIndicatorVisible)
        {
            try
            {
                indicatorLayout.IsVisible = IsActivityIndicatorVisible;
                indicator.IsVisible = IsActivityIndicatorVisible;
                indicator.IsRunning = IsActivityIndicatorVisible;
            }
            catch (Exception ex)
            {
            }
        }
    }
}
