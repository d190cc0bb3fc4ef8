/*
 * Shows the signed-in member's points figures for the current calendar month and a history of earn
 * transactions, grouped by member into expandable sections. The constructors start the monthly
 * summary request, and OnAppearing fetches the history each time the page is shown, using the
 * shared filter preferences or a default twelve-month window. The fetched item list is kept in a
 * field so that tapping a group header can rebuild the groups from memory without another request.
 * An activity indicator covers each request and is hidden again whether the request succeeds,
 * fails or throws.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Helpers;
using FendaRex.Solmeza.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Reflection;
using System.IO;
using System.Collections.ObjectModel;
using System.Net;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PointsHistoryPage : ContentPage
    {
        public enum PointsType
        {
            EarnedPoints = 1,
            BurnedPoints = 2,
            BalancedPoints = 3
        }
        public PointsHistoryPage()
        {
            InitializeComponent();
            // Only this constructor sets the shared record count; the TotalPoints overload leaves
            // Data.RecordsCount as it is.
            Data.RecordsCount = 20;

            // Not awaited, so the constructor returns while the summary request runs and the three
            // period labels are filled in later.
            LoadPointsAsync();
        }
        public PointsHistoryPage(string TotalPoints)
        {
            try
            {
                InitializeComponent();
                // The same total goes into both the header and the detail label, so it shows
                // whichever layout PointHeaderLayout_Tapped has made visible.
                TotalPointsValueLabel.Text = TotalPoints;
                TotalPointsDtlValueLabel.Text = TotalPoints;
                LoadPointsAsync();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Set from the server's totalNumberOfItems, while LoadedRecords counts only the items this
        /// response actually carried.
        /// </summary>
        int TotalRecords;
        int LoadedRecords;
        ObservableCollection<GroupedEarnedHistory> groupedEarnedHistory { get; set; }
        int count;
        int IncrementalCount = 100;
        public int PointType;
        /// <summary>
        /// Filter sent with the history request: either Data.EarnHistoryFilterPrefs or a default
        /// built in LoadPointEarnHistory.
        /// </summary>
        EarnHistoryFilterSettings filterSettings;
        /// <summary>
        /// Last fetched items, reused by TapGestureRecognizer_Tapped to regroup the list without a
        /// new request.
        /// </summary>
        List<EarnHistoryApiResponse> earnHistoryApiResponse;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Runs on every appearance, so returning from the filter page pushed by
                // ToolbarItem_Activated fetches again with whatever Data.EarnHistoryFilterPrefs
                // holds at that point.
                LoadPointEarnHistory();
            }
            catch (Exception ex)
            {

            }
        }
        private async Task LoadPointsAsync()
        {
            try
            {
                ShowHideActivityIndicator(true);
                AccountSummaryFilterSettings filterSettings = new AccountSummaryFilterSettings();
                filterSettings.userId = Global.userdata.id;
                DateTime now = DateTime.Today;
                // AddMonths(1) then AddDays(-1) lands on the last day of any month: for a 30-day
                // month the range runs from day 1 to day 30, and for February in a leap year it
                // ends on day 29.
                DateTime startOfMonth = new DateTime(now.Year, now.Month, 1);
                DateTime endOfTheMonth = startOfMonth.AddMonths(1).AddDays(-1);
                filterSettings.startDate = startOfMonth;
                filterSettings.endDate = endOfTheMonth;
                var accountSummaryApiResponse = await App.servicesClient.GetAccountSummaryAsync(Data.userBearerToken, filterSettings);
                if (accountSummaryApiResponse != null)
                {
                    // A null or non-OK response leaves the labels unchanged, but the indicator is
                    // still hidden below.
                    if (accountSummaryApiResponse.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        var balReport = JsonConvert.DeserializeObject<BalanceReport>(accountSummaryApiResponse.Content);
                        ThisMonthPointsValueLabel.Text = balReport.earnBalance.pointsEarnedLastMonth.ToString();
                        TodayPointsValueLabel.Text = balReport.earnBalance.pointsEarnedToday.ToString();
                        ThisweekPointsValueLabel.Text = balReport.earnBalance.pointsEarnedLastWeek.ToString();
                    }
                }
                ShowHideActivityIndicator(false);
            }
            catch (Exception ex)
            {
                ShowHideActivityIndicator(false);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it; every exception is caught here so none escapes
        /// into the UI thread.
        /// </summary>
        private async void LoadPointEarnHistory()
        {
            try
            {
                if (Data.EarnHistoryFilterPrefs != null)
                {
                    filterSettings = Data.EarnHistoryFilterPrefs;
                }
                else
                {
                    // Without saved preferences the default sends empty strings for every text
                    // criterion and a date range of the past twelve months.
                    filterSettings = new EarnHistoryFilterSettings();
                    // The end date is today and the start date is the same day a year earlier.
                    filterSettings.TransactionEndDate = DateTime.Today;
                    if (!filterSettings.TransactionEndDate.Equals(DateTime.MinValue))
                        filterSettings.TransactionStartDate = filterSettings.TransactionEndDate.AddMonths(-12);
                    else
                        filterSettings.TransactionStartDate = filterSettings.TransactionEndDate;
                    filterSettings.Region = string.Empty;
                    filterSettings.State = string.Empty;
                    filterSettings.MemberRole = string.Empty;
                    filterSettings.MobileNo = string.Empty;
                    filterSettings.ShopName = string.Empty;
                    filterSettings.MemberID = string.Empty;
                }
                ShowHideActivityIndicator(true);
                var pointEarnedApiResponse = await App.servicesClient.GetEarnHistoryAsync(Data.userBearerToken, filterSettings);
                if (pointEarnedApiResponse != null)
                {
                    if (pointEarnedApiResponse.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        var earnHistoryResp = JsonConvert.DeserializeObject<GetEarnReport>(pointEarnedApiResponse.Content.ToString());



                        TotalRecords = earnHistoryResp.totalNumberOfItems;

                        earnHistoryApiResponse = earnHistoryResp.items;
                        // Passing null as selectedMember starts every group and item collapsed.
                        UpdateListContent(earnHistoryApiResponse, null);
                    }
                }
                ShowHideActivityIndicator(false);
            }
            catch (Exception ex)
            {
                ShowHideActivityIndicator(false);
            }
        }
        /// <summary>
        /// Groups consecutive runs of equal MemberCode, so the list needs to arrive ordered by
        /// member: codes A, A, B, A produce three groups, A with two items, B with one and A with
        /// one. Each group's TotalPoints is the sum of its items' PointsEarned.
        /// </summary>
        private void UpdateListContent(List<EarnHistoryApiResponse> earnHistoryApiResponse, string selectedMember)
        {
            try
            {
                if (earnHistoryApiResponse != null)
                {
                    string prev_memberCode = string.Empty;
                    groupedEarnedHistory = new ObservableCollection<GroupedEarnedHistory>();
                    GroupedEarnedHistory groupedHistory = new GroupedEarnedHistory();
                    LoadedRecords = earnHistoryApiResponse.Count;
                    foreach (var item in earnHistoryApiResponse)
                    {
                        if (prev_memberCode != item.MemberCode)
                        {
                            groupedHistory = new GroupedEarnedHistory()
                            {
                                MemberCode = item.MemberCode,
                                MemberName = item.MemberName,
                                MemberRole = item.Role,
                                TotalPoints = 0,
                            };
                            // Groups are new objects on every call, so the tapped group's state
                            // comes from negating a fresh instance's default, not its previous
                            // value.
                            if (selectedMember != null && selectedMember == groupedHistory.MemberCode)
                            {
                                groupedHistory.Expanded = !groupedHistory.Expanded;
                            }
                            else
                            {
                                groupedHistory.Expanded = false;
                            }
                            groupedEarnedHistory.Add(groupedHistory);

                        }
                        prev_memberCode = item.MemberCode;
                        // If PointsEarned cannot be converted, the exception ends the loop, and
                        // the catch leaves PointDetailsList showing its previous source.
                        groupedHistory.TotalPoints = groupedHistory.TotalPoints + Convert.ToDouble(item.PointsEarned);
                        // Items are the same objects kept in earnHistoryApiResponse, so each tap
                        // on that member flips their stored Expanded value again.
                        if (selectedMember != null && selectedMember == item.MemberCode)
                        {
                            item.Expanded = !item.Expanded;
                        }
                        else
                        {
                            item.Expanded = false;
                        }
                        groupedHistory.Add(item);
                    }
                    // Assigned only after the whole loop completes, so the list never shows a
                    // half-built set of groups.
                    PointDetailsList.ItemsSource = groupedEarnedHistory;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Switches between the compact header and the detail layout; after each tap exactly one of
        /// the two is visible.
        /// </summary>
        private void PointHeaderLayout_Tapped(object sender, EventArgs e)
        {
            if (PointDetailsLayout.IsVisible)
            {
                PointDetailsLayout.IsVisible = false;
                PointHeaderLayout.IsVisible = true;
            }
            else
            {
                PointDetailsLayout.IsVisible = true;
                PointHeaderLayout.IsVisible = false;
            }
        }

        #region UIEvents
        /// <summary>
        /// PushAsync is not awaited, so the handler returns before the navigation finishes.
        /// </summary>
        private void ToolbarItem_Activated(object sender, EventArgs e)
        {
            Navigation.PushAsync(new PointsHistoryFilterPage());
        }

        #endregion

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The gesture's parameter must be a GroupedEarnedHistory or null; any other type
            // throws here, since this handler has no try block.
            var member = (GroupedEarnedHistory)((Xamarin.Forms.TappedEventArgs)e).Parameter;
            if (member != null)
            {
                member.Expanded = !member.Expanded;
                // Rebuilds the groups from the stored list with this member's group and items
                // toggled and all other members collapsed.
                UpdateListContent(earnHistoryApiResponse, member.MemberCode);
            }
        }


        /// <summary>
        /// Sets the overlay's visibility and the spinner's visibility and animation to the same
        /// flag, so the three always change together; any exception is swallowed.
        /// </summary>
        private void ShowHideActivityIndicator(bool IsActivityIndicatorVisible)
        {
            try
            {
                if (IsActivityIndicatorVisible)
                {
                    indicatorLayout.IsVisible = IsActivityIndicatorVisible;
                    indicator.IsVisible = IsActivityIndicatorVisible;
                    indicator.IsRunning = IsActivityIndicatorVisible;
                }
                else
                {
                    indicatorLayout.IsVisible = IsActivityIndicatorVisible;
                    indicator.IsVisible = IsActivityIndicatorVisible;
                    indicator.IsRunning = IsActivityIndicatorVisible;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
