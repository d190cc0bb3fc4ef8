/*
 * Drives the home page's interactive parts: loading the user's point balance, showing or hiding
 * next/previous buttons for three paged lists, reacting to taps, list selections and web view
 * navigation, and picking a cell template for each hub component. FetchPoints and
 * SetSelectedReward call App.servicesClient with Data.userBearerToken and update page state from
 * the response. The three visibility methods turn current and total page counters into flags on
 * LeagueModel, ClaimModel and MyAwardsModel. ComponentTemplateSelector maps each display model
 * type to a template once, when it is constructed, and uses an empty ViewCell for anything else.
 */
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Models;
using Microcharts.Forms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : ContentPage
    {
        private async Task FetchPoints()
        {
            // The service call sits outside the try block, so an exception thrown while fetching
            // reaches the caller; only failures in parsing and updating the page are caught below.
            ServiceResponse response = await App.servicesClient.GetUserCurrentPoints(Data.userBearerToken);
            try
            {
                Points points = new Points();
                if (response != null)
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // Returning here skips the timestamp, Global.points and label updates, so
                        // the previous balance stays in place while the login page opens.
                        await LeftDrawerPage.Current.LaunchLoginPage();
                        return;
                    }
                    points = JsonConvert.DeserializeObject<Points>(response.Content);
                }
                else
                {
                    // A null response is treated as a zero balance: the load time is still
                    // recorded, the label reads "0" and the section is shown.
                    points.points = 0;
                }
                AppConstants.Settings.datePointsLoaded = DateTime.Now;
                Global.points = points;
                Pointsavlbl = points.points.ToString();
                PointsSection.IsVisible = true;
            }
            catch (Exception)
            {
                // Any parsing or update failure still reveals the section, with whatever
                // Pointsavlbl held before.
                PointsSection.IsVisible = true;
            }
        }

        /// <summary>
        /// Sets the league next/previous flags from the page counters. With total 5: current 1
        /// shows only Next, current 3 shows both, current 5 shows only Previous. A total of 1 hides
        /// both and returns early. With a total below 1, Next is never assigned and keeps its
        /// earlier value.
        /// </summary>
        public void IsLeagueVisibleStatus()
        {
            if (LeagueTotalPageNumber == 1)
            {
                LeagueModel.IsLeagueNextVisible = false;
                LeagueModel.IsLeaguePreviousVisible = false;
                return;
            }
            if (LeagueTotalPageNumber > 1)
            {
                LeagueModel.IsLeagueNextVisible = true;
            }
            if (LeagueCurrentPageNumber == 1)
            {
                LeagueModel.IsLeaguePreviousVisible = false;
            }
            if (LeagueCurrentPageNumber > 1)
            {
                LeagueModel.IsLeaguePreviousVisible = true;
            }
            if (LeagueCurrentPageNumber == LeagueTotalPageNumber)
            {
                LeagueModel.IsLeagueNextVisible = false;
            }
            if (LeagueCurrentPageNumber > 1 && LeagueCurrentPageNumber < LeagueTotalPageNumber)
            {
                LeagueModel.IsLeagueNextVisible = true;
                LeagueModel.IsLeaguePreviousVisible = true;
            }
        }

        /// <summary>
        /// Applies the same next/previous rules as the league method to the claim forms counters
        /// and flags.
        /// </summary>
        public void IsClaimFormsVisibleStatus()
        {
            if (ClaimFormsTotalPageNumber == 1)
            {
                ClaimModel.IsClaimFormsNextVisible = false;
                ClaimModel.IsClaimFormsPreviousVisible = false;
                return;
            }
            if (ClaimFormsTotalPageNumber > 1)
            {
                ClaimModel.IsClaimFormsNextVisible = true;
            }
            if (ClaimFormsCurrentPageNumber == 1)
            {
                ClaimModel.IsClaimFormsPreviousVisible = false;
            }
            if (ClaimFormsCurrentPageNumber > 1)
            {
                ClaimModel.IsClaimFormsPreviousVisible = true;
            }
            if (ClaimFormsCurrentPageNumber == ClaimFormsTotalPageNumber)
            {
                ClaimModel.IsClaimFormsNextVisible = false;
            }
            if (ClaimFormsCurrentPageNumber > 1 && ClaimFormsCurrentPageNumber < ClaimFormsTotalPageNumber)
            {
                ClaimModel.IsClaimFormsNextVisible = true;
                ClaimModel.IsClaimFormsPreviousVisible = true;
            }
        }

        /// <summary>
        /// Applies the same next/previous rules as the league method to the my awards counters and
        /// flags.
        /// </summary>
        public void IsMyAwardsVisibleStatus()
        {
            if (MyAwardsTotalPageNumber == 1)
            {
                MyAwardsModel.IsMyAwardsNextVisible = false;
                MyAwardsModel.IsMyAwardsPreviousVisible = false;
                return;
            }
            if (MyAwardsTotalPageNumber > 1)
            {
                MyAwardsModel.IsMyAwardsNextVisible = true;
            }
            if (MyAwardsCurrentPageNumber == 1)
            {
                MyAwardsModel.IsMyAwardsPreviousVisible = false;
            }
            if (MyAwardsCurrentPageNumber > 1)
            {
                MyAwardsModel.IsMyAwardsPreviousVisible = true;
            }
            if (MyAwardsCurrentPageNumber == MyAwardsTotalPageNumber)
            {
                MyAwardsModel.IsMyAwardsNextVisible = false;
            }
            if (MyAwardsCurrentPageNumber > 1 && MyAwardsCurrentPageNumber < MyAwardsTotalPageNumber)
            {
                MyAwardsModel.IsMyAwardsNextVisible = true;
                MyAwardsModel.IsMyAwardsPreviousVisible = true;
            }
        }

        private void ProfileDetailsTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The push is not awaited, so the handler returns before the edit page is shown.
            Navigation.PushAsync(new EditProfilePage());
        }

        private void CMSWebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Cancelling every navigation keeps the web view on the content it loaded and passes
            // each link to the system through Launcher instead.
            e.Cancel = true;
            Launcher.OpenAsync(new Uri(e.Url));
        }

        /// <summary>
        /// Clearing the selection lets the same row be tapped again, but it also raises
        /// ItemSelected a second time with a null item.
        /// </summary>
        private void ClearListItemSelection(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }

        private void GoalQuestList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // An item of another type makes this cast throw, and the empty catch ignores it.
                GoalQuestItem selectedItem = (GoalQuestItem)e.SelectedItem;
                // Skips the null selection raised when a selection is cleared.
                if (selectedItem != null)
                {
                    // The returned task is not awaited, so exceptions inside SetSelectedReward are
                    // not caught by this try block.
                    SetSelectedReward(selectedItem);
                }
            }
            catch (Exception)
            {
            }
        }

        private async Task SetSelectedReward(GoalQuestItem selectedReward)
        {
            ServiceResponse response = await App.servicesClient.SetSelectedReward(selectedReward, Data.userBearerToken);
            if (response == null)
            {
                // With no response the user gets no message and the list is not refreshed.
                return;
            }
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // This alert is not awaited, so FetchData starts while the alert is still open.
                DisplayAlert("Goal Quest", "Your selected Goal has been updated successfully", "Ok");
                FetchData();
            }
            else if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                // Only the first error message is shown. Status codes other than OK and
                // InternalServerError produce no message and no refresh.
                ErrorList errorList = JsonConvert.DeserializeObject<ErrorList>(response.Content);
                if (errorList.errors != null)
                {
                    await DisplayAlert("Goal Quest", errorList.errors[0].errorMessage, "Ok");
                }
                else
                {
                    await DisplayAlert("Goal Quest", "Something Went Wrong in Goal Selection", "Ok");
                }
                FetchData();
            }
        }

        /// <summary>
        /// The chart is assigned in code each time a cell receives a GoalQuestDisplayModel, so
        /// recycled cells show the chart of their current item.
        /// </summary>
        private void ChartView_BindingContextChanged_3(object sender, EventArgs e)
        {
            ChartView chartView = sender as ChartView;
            if (chartView != null)
            {
                GoalQuestDisplayModel displayModel = chartView.BindingContext as GoalQuestDisplayModel;
                if (displayModel != null)
                {
                    chartView.Chart = displayModel.MinimumQualifierChart;
                }
            }
        }

        private async void PointStatementLink_Tapped(object sender, EventArgs e)
        {
            // The point statement page is opened through the drawer page.
            await LeftDrawerPage.Current.LaunchPointstatement();
        }

        // Template of each hub component in ComponentListView, picked by its display model.
        private sealed class ComponentTemplateSelector : DataTemplateSelector
        {
            /// <summary>
            /// Keyed on the exact runtime type, so an instance of a subclass of a listed model
            /// falls back to the empty template.
            /// </summary>
            readonly Dictionary<Type, DataTemplate> templates;
            /// <summary>
            /// Returned for null or unlisted items so that the list always gets a template.
            /// </summary>
            readonly DataTemplate empty = new DataTemplate(typeof(ViewCell));

            public ComponentTemplateSelector(HomePage root)
            {
                // Templates built with Create…Template() calls are created once here. Those
                // wrapping a method group call it each time a cell is created, and the ManagerView
                // and MyAwards templates are given an empty parentValues array.
                templates = new Dictionary<Type, DataTemplate>
                {
                    { typeof(PointsSummaryDisplayModel), new DataTemplate(root.LoadPointsSummaryTemplate) },
                    { typeof(CmsPageDisplayModel), root.CreateCmsContentTemplate() },
                    { typeof(MessagePageDisplayModel), root.CreateMessageTemplate() },
                    { typeof(LeagueDisplayModel), new DataTemplate(root.CreateLeagueCell) },
                    { typeof(MyPerformancePieChartDisplayModel), root.CreatePerformanceSummaryTemplate() },
                    { typeof(MyPerformanceInfographicDisplayModel), root.CreatePerformanceInfographicTemplate() },
                    { typeof(GoalQuestDisplayModel), new DataTemplate(root.CreateGoalQuestComponentCell) },
                    { typeof(ManagerViewDisplayModel), new DataTemplate(new ManagerViewTemplate { root = root, parentValues = new object[0] }.LoadDataTemplate) },
                    { typeof(MyAwardsListDisplayModel), new DataTemplate(new MyAwardsTemplate { root = root, parentValues = new object[0] }.LoadDataTemplate) },
                    { typeof(ClaimFormDisplayModel), new DataTemplate(root.CreateClaimFormsCell) },
                    { typeof(LinksDisplayModel), new DataTemplate(new LinksTemplate { root = root }.LoadDataTemplate) }
                };
            }

            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                DataTemplate template;
                // A GoalQuestDisplayModel item gets the GoalQuest cell template, while null or a
                // plain string gets the empty ViewCell.
                return item != null && templates.TryGetValue(item.GetType(), out template) ? template : empty;
            }
        }
    }
}
