/*
 * Loads the signed-in user's hub and turns it into display models for the home page. FetchData
 * first makes sure a bearer token and profile exist, applying the profile's culture when it had to
 * fetch them. It then requests the account summary to fill the three points labels. Next it asks
 * for either the home page or one hub, depending on hubPageId, in a language taken from the
 * culture or a fallback. Each component of the returned HubPageData is matched on its Type string,
 * mapped into a HubComponentDisplayModel and appended to HubItems; some types also reset
 * page-level paging counters, charts or Global lists that other parts of the page read. A failure
 * inside the main block swaps in the cached hub list.
 */
using Acr.UserDialogs;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.Util;
using Microcharts;
using Newtonsoft.Json;
using Plugin.Multilingual;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Component = FendaRex.Solmeza.Models.Component;
using Entry = Microcharts.Entry;


namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : ContentPage, INotifyPropertyChanged
    {
        #region Loading From Cache And Server

        /// <summary>
        /// Reads and writes shared state: Data.userBearerToken, Data.HubPageData, Global.userdata,
        /// Global.points, and the page's paging and model fields. Callers should await it before
        /// reading any of these. The token, profile and account-summary steps run before the try
        /// block, so an exception there reaches the caller instead of loading the cached hub.
        /// </summary>
        private async Task FetchData()
        {
            // Shows the busy indicator for the whole load. It is hidden again only at the end of
            // the try block or in its catch, so an exception thrown before the try leaves it
            // visible.
            ShowNetworkOpIndicator(true);

            // One variable is reused for the profile, hub and points-summary requests in turn.
            // Each later assignment replaces the earlier response, so any status check refers only
            // to the most recent call.
            ServiceResponse serviceResponse;

            // The token and the profile are requested only when no token is stored. With a token
            // already present, Global.userdata is whatever an earlier load left there, and the
            // account summary below reads its id.
            if (string.IsNullOrEmpty(Data.userBearerToken))
            {
                await GetUserBearerTokenAsync();

                // Needs the bearer token fetched on the line above, so the two awaits must stay in
                // this order.
                serviceResponse = await App.servicesClient.FetchProfileInfoAsync(Data.userBearerToken);

                // The profile body is deserialised without checking the status code. The result
                // goes into Global.userdata, which the user-id filter below depends on.
                Global.userdata = JsonConvert.DeserializeObject<UserData>(serviceResponse.Content);

                //Set user culture
                try
                {
                    // The CultureInfo constructor throws for a null or unrecognised culture name,
                    // and the catch below absorbs that. In that case the culture in effect before
                    // this call is kept, both for the plugin and for AppResources.
                    CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo(Global.userdata.culture);
                    // Keeps AppResources in step with the plugin's culture. The hub request below
                    // can then read AppResources.Culture.Name to choose the content language.
                    AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                }
                catch (Exception e)
                {
                    // The string from ToString is discarded, so any failure while applying the
                    // culture is silently ignored.
                    e.ToString();
                }
            }

            var isLangSet = false;
            // Restricts the account summary to the current user through userId, taken from
            // Global.userdata.
            var accountSummaryFilterSettings = new AccountSummaryFilterSettings();
            accountSummaryFilterSettings.userId = Global.userdata.id;
            ServiceResponse responseReport = await App.servicesClient.GetAccountSummaryAsync(Data.userBearerToken, accountSummaryFilterSettings);

            // Only a non-null response with status OK updates the labels. Any other outcome leaves
            // the three labels showing their previous text and Global.points unchanged.
            if (responseReport != null)
            {
                HttpStatusCode responseReportStatusCode = responseReport.StatusCode;

                if (responseReportStatusCode.Equals(HttpStatusCode.OK))
                {
                    BalanceReport report = JsonConvert.DeserializeObject<BalanceReport>(responseReport.Content);

                    // Earned, redeemed and balance values all come from report.earnBalance and are
                    // shown with their default ToString formatting.
                    EarnedPointsValueLabel.Text = report.earnBalance.pointsEarned.ToString();
                    BurnedPointsValueLabel.Text = report.earnBalance.pointsRedeemed.ToString();
                    BalancePointsValueLabel.Text = report.earnBalance.balancePoints.ToString();

                    // Copies the balance into the shared Global.points, so other code reading it
                    // sees the same figure as BalancePointsValueLabel.
                    Global.points.points = report.earnBalance.balancePoints;
                }
            }

            // From here on, any exception lands in the catch at the end, which replaces HubItems
            // with the cached hub list.
            try
            {
                // An empty hubPageId means the home page is loaded; a set value loads that
                // specific hub.
                if (string.IsNullOrEmpty(hubPageId))
                {
                    // While isLangSet is false, the home page is requested in
                    // Global.defaultPlatformLanguage rather than in the culture name.
                    if (!isLangSet)
                    {
                        if (Global.defaultPlatformLanguage == null)
                        {
                            // The en-GB fallback is written back into Global, so later requests
                            // reuse it without checking again.
                            Global.defaultPlatformLanguage = "en-GB";
                        }

                        serviceResponse =
                            await App.servicesClient.GetHomePageAsync(Data.userBearerToken, Global.defaultPlatformLanguage);
                    }
                    else
                    {
                        serviceResponse =
                            await App.servicesClient.GetHomePageAsync(Data.userBearerToken, AppResources.Culture.Name);
                    }
                }
                else
                {
                    // For a specific hub, the content language is the current AppResources culture
                    // name. Only when that name is null or empty does it fall back to the platform
                    // default, set to en-GB if missing.
                    if (string.IsNullOrEmpty(AppResources.Culture.Name))
                    {
                        if (Global.defaultPlatformLanguage == null)
                        {
                            Global.defaultPlatformLanguage = "en-GB";
                        }

                        serviceResponse = await App.servicesClient.GetHubDataAsync(Data.userBearerToken, hubPageId, Global.defaultPlatformLanguage);
                    }
                    else
                    {
                        serviceResponse = await App.servicesClient.GetHubDataAsync(Data.userBearerToken, hubPageId, AppResources.Culture.Name);
                    }
                }

                // Only an OK response replaces Data.HubPageData. For any other status the value
                // from an earlier load stays in place and is processed again below.
                if (serviceResponse != null && serviceResponse.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                        // If the JSON is malformed or has the wrong shape, the two catches set
                        // HubPageData to null, which later collapses ComponentListView. Other
                        // exception types go to the outer catch instead.
                        Data.HubPageData = JsonConvert.DeserializeObject<HubPageData>(serviceResponse.Content);
                    }
                    catch (JsonReaderException)
                    {
                        Data.HubPageData = null;
                    }
                    catch (JsonSerializationException)
                    {
                        Data.HubPageData = null;
                    }
                }
                else
                {
                    // Only a Forbidden status alerts the user and collapses the list. Other non-OK
                    // statuses pass through silently.
                    if (serviceResponse.StatusCode == HttpStatusCode.Forbidden)
                    {
                        await DisplayAlert("Alert", "No data available for the logged in user", "OK");
                        ComponentListView.HeightRequest = 0;
                    }
                }

                if (Data.HubPageData != null)
                {
                    if (Data.HubPageData.Components != null)
                    {
                        // A new collection is built on each load, so components from earlier loads
                        // never pile up in HubItems.
                        HubItems = new ObservableCollection<HubComponentDisplayModel>();
                        // Components are visited in server order, and HubItems keeps that order.
                        // Points summary, CMS and manager goal quest are separate if tests. From
                        // MessagePage onward the tests form one else-if chain, and the manager and
                        // expired goal-quest branches end with continue.
                        foreach (var component in Data.HubPageData.Components)
                        {
                            // string.Equals is ordinal and case-sensitive, so the type must match
                            // this literal exactly.
                            if (component.Type.Equals("pointssummary"))
                            {
                                // Starts as an empty instance, so a failed request still yields an
                                // object whose numeric fields keep their defaults. The null checks
                                // further down apply only if deserialisation returns null.
                                PointsSummary pointsData = new PointsSummary();
                                ///* Get Points Summary */
                                serviceResponse = await App.servicesClient.GetUserCurrentPointsSummary(Data.userBearerToken);
                                // An OK status is the only case that reads the points summary.
                                // Unauthorized opens the login page, but the method then goes on
                                // building the model with the empty data.
                                if (serviceResponse.StatusCode == HttpStatusCode.OK)
                                {
                                    pointsData = JsonConvert.DeserializeObject<PointsSummary>(serviceResponse.Content);
                                }
                                else if (serviceResponse.StatusCode == HttpStatusCode.Unauthorized)
                                {
                                    await LeftDrawerPage.Current.LaunchLoginPage();
                                }

                                // The three flags are stored on page properties and then copied
                                // into the model. Page-level bindings and the item template
                                // therefore agree.
                                ShowAvailablePoints = component.Data.IsToDisplayAvaliableBalance;
                                ShowRedeemedPoints = component.Data.IsToDisplayRedemeedPoints;
                                ShowEarnedPoints = component.Data.IsToDisplayEarnedPoints;
                                try
                                {
                                    // Name and DisplayName both take component.Data.DisplayName.
                                    var pointsModel = new PointsSummaryDisplayModel()
                                    {
                                        Name = component.Data.DisplayName,
                                        DisplayName = component.Data.DisplayName,
                                        displayContent = component.Data.displayContent,
                                        IsToDisplayAvaliableBalance = ShowAvailablePoints,
                                        IsToDisplayEarnedPoints = ShowEarnedPoints,
                                        pointsStatement = component.Data.pointsStatement,
                                        pointsStatementLink = string.IsNullOrEmpty(component.Data.pointsStatementLink) == true ? "Click here to view the detailed statement" : component.Data.pointsStatementLink,
                                        IsToDisplayRedemeedPoints = ShowRedeemedPoints,
                                        EarnedPointLable = component.Data.EarnedPointLable,
                                        AvaliableBalanceLable = component.Data.AvaliableBalanceLable,
                                        RedeemedPointsLable = component.Data.RedeemedPointsLable,
                                        TempliateContent = component.Data.TempliateContent != null ? StringUtil.StripHTML(component.Data.TempliateContent.ToString()) : "",
                                        AvailablePoints = pointsData == null ? "0" : pointsData.endingBalance.ToString(),
                                        RedeemedPoints = pointsData == null ? "0" : pointsData.totalRedeemed.ToString(),
                                        EarnedPoints = pointsData == null ? "0" : pointsData.totalEarned.ToString()
                                    };

                                    HubItems.Add(pointsModel);

                                    // PointsSection becomes visible only after the model is built
                                    // and added. If either step throws, the catch leaves the
                                    // section's visibility as it was.
                                    PointsSection.IsVisible = true;
                                }
                                catch (Exception e)
                                {
                                    e.ToString();
                                }
                            }

                            // CMS pages wrap LiveContent in a minimal html/head/body shell so the
                            // web view gets a complete document.
                            if (component.Type.Equals(AppConstants.ComponentType.CmsPage))
                            {
                                var noOfComponents = 0;

                                try
                                {
                                    // Set before the model is built, so the web view is shown even
                                    // if building the model throws.
                                    IsWebViewVisible = true;

                                    var totalNumberOfComponents = Data.HubPageData.Components.Count;

                                    var temp = new CmsPageDisplayModel()
                                    {

                                        Id = component.Id,
                                        DisplayOrder = component.DisplayOrder,
                                        Body = "<html><head></head><body>" + component.Data.LiveContent + "</body></html>"
                                    };
                                    // CMSContentBody holds a single body. When several CMS
                                    // components arrive, the one processed last wins.
                                    CMSContentBody = temp.Body;
                                    HubItems.Add(temp);


                                }
                                catch (Exception exception)
                                {
                                    noOfComponents = 1;
                                    // The exception message is used as the alert title, with an
                                    // empty body.
                                    await DisplayAlert(exception.Message, "", "Ok");
                                }
                            }

                            // Manager goal quest uses paired heights, 600 and 0, to show exactly
                            // one of two template sections per flag. The continue after adding
                            // skips the remaining type tests for this component.
                            if (component.Type.Equals("managergoalquest"))
                            {
                                var managerModel = new ManagerViewDisplayModel()
                                {
                                    IsMinimumQualifierEnabled = component.Data.IsMinimumQualifierEnabled,
                                    GoalNotSelectedParticipantCount = component.Data.GoalNotSelectedParticipantCount,
                                    GoalSelectedParticipantCount = component.Data.GoalSelectedParticipantCount,
                                    GoalSelectionLastDate = component.Data.GoalSelectionEndDate,
                                    ParticipantGoalAchieved = component.Data.ParticipantGoalAchieved,
                                    ManagerEarnedPoints = component.Data.ManagerEarnedPoints,
                                    ParticipantsGoalSelection = component.Data.ParticipantsGoalSelection,
                                    ParticipantsAchivedTargetCount = component.Data.ParticipantsAchivedTargetCount,
                                    ParticipantsNotAchivedTargetCount = component.Data.ParticipantsNotAchivedTargetCount,
                                    PromotionLastDate = component.Data.PromotionLastDate,
                                    CanSelectTarget = component.Data.CanSelectTarget,
                                };
                                // If CanSelectTarget is true, the select-target section gets 600
                                // and the other section 0; false swaps them. A null flag counts as
                                // false, because the test compares to true.
                                if (managerModel.CanSelectTarget == true)
                                {
                                    managerModel.HeightForSelectTarget = 600;
                                    managerModel.HeightForSelectTargetOver = 0;
                                }
                                else
                                {
                                    managerModel.HeightForSelectTarget = 0;
                                    managerModel.HeightForSelectTargetOver = 600;
                                }
                                // The minimum-qualifier flag works the same way: enabled shows the
                                // MQ-enabled section, and anything else shows the MQ-disabled
                                // section.
                                if (managerModel.IsMinimumQualifierEnabled == true)
                                {
                                    managerModel.HeightRequestForMQDisabled = 0;
                                    managerModel.HeightRequestForMQEnabled = 600;
                                }
                                else
                                {
                                    managerModel.HeightRequestForMQEnabled = 0;
                                    managerModel.HeightRequestForMQDisabled = 600;
                                }
                                try
                                {
                                    HubItems.Add(managerModel);
                                }
                                catch (Exception e)
                                {
                                    e.ToString();
                                }


                                continue;
                            }

                            if (component.Type.Equals(AppConstants.ComponentType.MessagePage))
                            {
                                var messagePageData = new MessageDisplayModelData();

                                messagePageData.Id = component.Data.Id;
                                // Only the first DisplayType value is used for the whole message
                                // page.
                                messagePageData.DisplayType = component.Data.DisplayType[0];
                                messagePageData.Articles = new ObservableCollection<MessageArticle>();
                                messagePageData.Categories = new ObservableCollection<ArticleCategory>();

                                if (component.Data != null && component.Data.Articles != null)
                                {
                                    foreach (var article in component.Data.Articles)
                                    {

                                        // Each article records its parent page's id in
                                        // MessagePageId, so an article can be traced back to the
                                        // message page it came from.
                                        var messageArticle = new MessageArticle()
                                        {
                                            ArticleId = article.Id,
                                            ArticleDate = article.ArticleDate,
                                            Title = article.Title,
                                            TeaserText = article.TeaserText,
                                            TeaserImage = article.TeaserImage,
                                            MessagePageId = component.Data.Id
                                        };

                                        messagePageData.Articles.Add(messageArticle);
                                    }
                                }

                                // A missing category list leaves Categories as the empty
                                // collection created above.
                                if (component.Data != null && component.Data.Categories != null)
                                {
                                    foreach (var category in component.Data.Categories)
                                    {
                                        var messageCategory = new ArticleCategory()
                                        {
                                            Id = category.Id,
                                            Name = category.Name
                                        };

                                        messagePageData.Categories.Add(messageCategory);
                                    }
                                }

                                // Runs after all articles are added, because it sets visibility
                                // across the whole article list.
                                messagePageData.SetTitleAndTextVisibilityForArticles();

                                var messagePage = new MessagePageDisplayModel()
                                {
                                    Id = component.Id,
                                    DisplayOrder = component.DisplayOrder,
                                    GroupId =
                                        component.GroupId != null ? component.GroupId.Value : AppConstants.GroupId.Invalid,
                                    Data = messagePageData
                                };

                                HubItems.Add(messagePage);
                            }

                            else if (component.Type.Equals(AppConstants.ComponentType.League))
                            {
                                // A QuantityOfPosition of zero, also used when the value is null,
                                // means no cap on league rows. WinningPositions falls back to 1
                                // when null.
                                var leagueData = new LeagueDisplayModelData()
                                {
                                    TextForAboveLeague = StringUtil.StripHTML(component.Data.TextForAboveLeague),
                                    TextForBelowLeague = StringUtil.StripHTML(component.Data.TextForBelowLeague),
                                    QuantityOfPosition = component.Data.QuantityOfPosition.GetValueOrDefault(),
                                    WinningPositions = component.Data.WinningPositions != null ? component.Data.WinningPositions.GetValueOrDefault() : 1,
                                    ShowParticipantColumn = component.Data.ShowParticipantColumn.GetValueOrDefault(),
                                    ShowOrganisationNameColumn = component.Data.ShowOrganisationNameColumn.GetValueOrDefault(),
                                    ShowOrganisationCodeColumn = component.Data.ShowOrganisationCodeColumn.GetValueOrDefault(),
                                    ShowJobRoleColumn = component.Data.ShowJobRoleColumn.GetValueOrDefault(),
                                    Items = new ObservableCollection<LeagueItem>()
                                };

                                //Adding More information for LeagueModel from League Data.
                                if (component.Data != null && component.Data.Items != null)
                                {
                                    int count = 0;
                                    int winnerCount = 0;
                                    foreach (var item in component.Data.Items)
                                    {
                                        var leagueModel = new LeagueItem()
                                        {
                                            Email = item.Email,
                                            Username = item.Username,
                                            FullName = string.Format("{0} {1}", item.FirstName, item.LastName),
                                            Rank = item.Rank.GetValueOrDefault(),
                                            Result = item.Result.GetValueOrDefault(),
                                            OrganisationCode = item.OrganisationCode,
                                            OrganisationName = item.OrganisationName,
                                            JobRole = item.JobRole
                                        };

                                        // Winners are the first WinningPositions rows in the order
                                        // the server sent them; ranks are not checked. For
                                        // example, with WinningPositions 3, the first three items
                                        // are flagged.
                                        if (winnerCount < leagueData.WinningPositions)
                                        {
                                            leagueModel.IsWinner = true;
                                            winnerCount += 1;
                                        }

                                        leagueData.Items.Add(leagueModel);
                                        count += 1;

                                        // Stops once count reaches a positive QuantityOfPosition.
                                        // For example, a cap of 5 with 8 items keeps the first 5.
                                        if (leagueData.QuantityOfPosition > 0)
                                        {
                                            if (count >= leagueData.QuantityOfPosition)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }

                                //Calculating number of pages
                                var leagueTotalRecords = leagueData.Items.Count();
                                // Ceiling division for the page count. For example, 23 rows at 10
                                // per page gives 23 % 10 = 3, so 2 + 1 = 3 pages; 20 rows gives
                                // exactly 2.
                                if (leagueTotalRecords % LeagueRecordsPerPage == 0)
                                {
                                    LeagueTotalPageNumber = leagueTotalRecords / LeagueRecordsPerPage;
                                }
                                else
                                {
                                    LeagueTotalPageNumber = (leagueTotalRecords / LeagueRecordsPerPage) + 1;
                                }

                                //Adding league (landing) page to the global variable.
                                Global.leagueDisplayModel = leagueData.Items;

                                //Filling the league display model.
                                LeagueModel.Id = component.Id;
                                LeagueModel.DisplayOrder = component.DisplayOrder;
                                LeagueModel.GroupId = component.GroupId != null
                                        ? component.GroupId.GetValueOrDefault()
                                        : AppConstants.GroupId.Invalid;
                                LeagueModel.Data = leagueData;
                                // Runs while Data.Items still holds every row, before the page
                                // slice is assigned.
                                IsLeagueVisibleStatus();// TO display See Moer button or not 

                                // Skip takes LeagueStart and Take takes LeagueEnd as a count. With
                                // LeagueStart 0 and LeagueEnd 5, rows 1 to 5 are shown.
                                var LeagueOnDataPerPage = new ObservableCollection<LeagueItem>(LeagueModel.Data.Items.Skip(LeagueStart).Take(LeagueEnd));
                                LeagueModel.Data.Items = LeagueOnDataPerPage;
                                // LeagueModel is a page-level instance, so each load updates that
                                // same object and adds it again.
                                HubItems.Add(LeagueModel);

                            }

                            else if (component.Type.Equals(AppConstants.ComponentType.MyPerformance))
                            {
                                var myPerfPieChartDisplayModel = new MyPerformancePieChartDisplayModel();

                                myPerfPieChartDisplayModel.Id = component.Id;

                                // Uses a fixed English title when DisplayName is null or empty.
                                myPerfPieChartDisplayModel.SectionTitle =
                                    string.IsNullOrEmpty(component.Data.DisplayName) ? "My Performance" : component.Data.DisplayName;

                                // A missing GroupId becomes 0 here, unlike the other components,
                                // which use AppConstants.GroupId.Invalid.
                                myPerfPieChartDisplayModel.GroupId =
                                    component.GroupId != null ? component.GroupId.Value : 0;
                                myPerfPieChartDisplayModel.Achieved =
                                    component.Data.Achieved != null ? component.Data.Achieved.Value : 0;
                                myPerfPieChartDisplayModel.StartDate_AsString = component.Data.StartDate ?? string.Empty;
                                myPerfPieChartDisplayModel.EndDate_AsString = component.Data.EndDate ?? string.Empty;
                                myPerfPieChartDisplayModel.LastUpdatedDate_AsString =
                                    component.Data.LastUpdated ?? string.Empty;

                                float achieved = component.Data.Achieved != null ? component.Data.Achieved.Value : 0;
                                // Level, Target and Reward come from the first target only. The
                                // other targets are consulted only to choose the divisor.
                                if (component.Data.Targets != null && component.Data.Targets.Count() > 0)
                                {
                                    myPerfPieChartDisplayModel.Level = component.Data.Targets[0].Level;
                                    myPerfPieChartDisplayModel.Target = component.Data.Targets[0].TargetTarget;

                                    // The divisor is the first target, in list order, that is at
                                    // least the achieved value. With targets 100 and 200 and
                                    // achieved 150, it is 200. If achieved passes every target,
                                    // the divisor stays the first target.
                                    float diff = component.Data.Targets[0].TargetTarget;
                                    foreach (var target in component.Data.Targets)
                                    {
                                        if (achieved <= target.TargetTarget)
                                        {
                                            diff = target.TargetTarget;
                                            break;
                                        }
                                    }

                                    // Clamping Achieved to Target affects only the chart entry.
                                    // The percentage below still uses the unclamped local value.
                                    if (myPerfPieChartDisplayModel.Achieved > myPerfPieChartDisplayModel.Target)
                                    {
                                        myPerfPieChartDisplayModel.Achieved = myPerfPieChartDisplayModel.Target;
                                    }

                                    myPerfPieChartDisplayModel.Reward = component.Data.Targets[0].Reward;
                                    // For example, achieved 150 over divisor 200 gives 0.75, which
                                    // becomes 75 below and displays as "75%".
                                    myPerfPieChartDisplayModel.PerfPercentage =
                                        (decimal)(achieved / diff);

                                    // Caps the ratio at 1. For example, achieved 250 against a
                                    // first target of 100 gives 2.5, shown as 100%.
                                    if (myPerfPieChartDisplayModel.PerfPercentage >= decimal.One)
                                    {
                                        myPerfPieChartDisplayModel.PerfPercentage = decimal.One;
                                    }

                                    myPerfPieChartDisplayModel.PerfPercentage *= 100;

                                    // The int cast truncates rather than rounds: 75.6 becomes
                                    // "75%".
                                    myPerfPieChartDisplayModel.PerfPercentageDisplay =
                                        string.Format("{0}%", ((int)myPerfPieChartDisplayModel.PerfPercentage).ToString());
                                }
                                else
                                {
                                    // With no targets, the text reads 0%, but the chart below is
                                    // still built from the default Target and Achieved values.
                                    myPerfPieChartDisplayModel.PerfPercentageDisplay = "0%";
                                }

                                // The gauge gets two entries: the target in white first, then the
                                // achieved value in a second colour.
                                var entries = new[]
                                {
                                    new Entry(myPerfPieChartDisplayModel.Target)
                                    {
                                        Color = SKColor.Parse("#FFFFFF")
                                    },

                                    new Entry(myPerfPieChartDisplayModel.Achieved)
                                    {
                                        Color = SKColor.Parse("#87ceeb")
                                    }
                                };

                                var chart = new RadialGaugeChart { Entries = entries };
                                myPerfPieChartDisplayModel.Chart = chart;

                                HubItems.Add(myPerfPieChartDisplayModel);
                            }

                            else if (component.Type.Equals(AppConstants.ComponentType.GoalQuest))
                            {
                                try
                                {

                                    // Compares local time with the parsed selection dates. A null
                                    // or unparsable date makes DateTime.Parse throw, and the catch
                                    // at the end of this branch drops the component.
                                    DateTime now = DateTime.Now;

                                    DateTime goalSelectionStartDate = DateTime.Parse(component.Data.GoalSelectionStartDate);

                                    DateTime goalSelectionEndDate = DateTime.Parse(component.Data.GoalSelectionEndDate);

                                    // GoalQuestID is a page-level field and ends up holding the id
                                    // of the last goal-quest component processed.
                                    GoalQuestID = component.Data.Id;
                                    var goalQuestData = new GoalQuestData()
                                    {
                                        GoalSelectionStartDate = component.Data.GoalSelectionStartDate,
                                        GoalSelectionEndDate = component.Data.GoalSelectionEndDate,
                                        Achievement = component.Data.Achievement,
                                        isMinimumQualifier = component.Data.IsMinimumQualifier,
                                        MinimumQualifierAchieved = component.Data.MinimumQualifierAchived
                                    };

                                    // Once the selection window has closed, the infographic is
                                    // shown instead of the reward list. This path updates the
                                    // existing page-level GoalQuestModel in place, while the
                                    // open-window path assigns a new instance.
                                    if (now > goalSelectionEndDate)
                                    {


                                        GoalQuestModel.InfoGraphicStatus = true;

                                        GoalQuestModel.ListViewStatus = false;

                                        GoalQuestModel.isMinimumQualifier = component.Data.IsMinimumQualifier;

                                        var GoalEntries = new Microcharts.Entry[2];
                                        var MEntries = new Microcharts.Entry[2];

                                        // Replaces a null achieved value with 0 on the component
                                        // itself, so the casts below do not fail.
                                        if (component.Data.MinimumQualifierAchived == null)
                                        {
                                            component.Data.MinimumQualifierAchived = 0;
                                        }
                                        // isMQConfigured is set only when the minimum qualifier is
                                        // enabled: true when its data is present, false when it is
                                        // missing. Otherwise it keeps its previous value.
                                        if (component.Data.IsMinimumQualifier && component.Data.MinimumQualifier == null)
                                        {
                                            GoalQuestModel.isMQConfigured = false;
                                        }
                                        else if (component.Data.IsMinimumQualifier && component.Data.MinimumQualifier != null)
                                        {
                                            GoalQuestModel.isMQConfigured = true;
                                        }
                                        // Minimum-qualifier chart entries hold the achieved value
                                        // at index 0 and the target at index 1.
                                        if (GoalQuestModel.isMinimumQualifier)
                                        {

                                            var earned = new Entry((float)component.Data.MinimumQualifierAchived);
                                            earned.Color = SKColor.Parse("#87ceeb");
                                            MEntries[0] = earned;
                                            if (component.Data.MinimumQualifier != null && component.Data.MinimumQualifier.Target != 0)
                                            {

                                                var target = new Entry(component.Data.MinimumQualifier.Target);
                                                target.Color = SKColor.Parse("#FFFFFF");

                                                MEntries[1] = target;

                                                // A ratio above 1 is capped at 1. For example,
                                                // achieved 30 of target 40 gives 0.75.
                                                decimal? perfToCompareMQ = (decimal)component.Data.MinimumQualifierAchived / (decimal)component.Data.MinimumQualifier.Target;
                                                if (perfToCompareMQ > 1)
                                                {
                                                    GoalQuestModel.MQGoalPercentage = 1;
                                                }
                                                else
                                                {
                                                    GoalQuestModel.MQGoalPercentage = (decimal)(component.Data.MinimumQualifierAchived / (decimal)component.Data.MinimumQualifier.Target);
                                                }
                                            }
                                            else
                                            {
                                                // Without a usable target, the target entry is zero
                                                // and the achieved value itself is truncated to an
                                                // int and capped at 100. For example, 130 becomes
                                                // 100.
                                                var target = new Entry(0);
                                                target.Color = SKColor.Parse("#FFFFFF");
                                                MEntries[1] = target;
                                                int goalPercentageMQ = (int)component.Data.MinimumQualifierAchived.Value;
                                                if (goalPercentageMQ > 100)
                                                {
                                                    goalPercentageMQ = 100;
                                                }
                                                GoalQuestModel.MQGoalPercentage = goalPercentageMQ;

                                            }

                                        }

                                        // Sorts rewards by Target, ascending, and writes the order
                                        // back to the component. A null list stays null.
                                        component.Data.Rewards = component.Data.Rewards?.OrderBy(R => R.Target).ToArray<Reward>();
                                        if (component.Data.Rewards != null && component.Data.Rewards.Count() > 0)
                                        {
                                            decimal goalPercentage = 0;
                                            // With a selected reward whose target is non-zero, the
                                            // earned entry is the achievement ratio capped at 1.
                                            // For example, 45 of 60 gives 0.75.
                                            if (component.Data.SelectedRewards != null && component.Data.SelectedRewards.Target != 0)
                                            {
                                                decimal? perfToCompare = (decimal)component.Data.Achievement / (decimal)component.Data.SelectedRewards.Target;
                                                if (perfToCompare > 1)
                                                {
                                                    goalPercentage = 1;
                                                }
                                                else
                                                {
                                                    goalPercentage = (decimal)(component.Data.Achievement / (decimal)component.Data.SelectedRewards.Target);
                                                }

                                                var earned = new Entry((float)goalPercentage);
                                                earned.Color = SKColor.Parse("#87ceeb");
                                                GoalEntries[0] = earned;
                                            }
                                            else
                                            {
                                                // Otherwise the raw achievement value, capped at
                                                // 100, is used as the earned entry.
                                                goalPercentage = (decimal)component.Data.Achievement.Value;
                                                if (goalPercentage > 100)
                                                {
                                                    goalPercentage = 100;
                                                }
                                                var earned = new Entry((float)goalPercentage);
                                                earned.Color = SKColor.Parse("#87ceeb");
                                                GoalEntries[0] = earned;
                                            }

                                            if (component.Data.SelectedRewards != null)
                                            {
                                                decimal achievementPercentagetoShow = 0;

                                                // The second entry uses the same capped ratio of
                                                // achievement to the selected reward's target, drawn
                                                // in white.
                                                achievementPercentagetoShow = (decimal)component.Data.Achievement / (decimal)component.Data.SelectedRewards.Target;
                                                if (achievementPercentagetoShow > 1)
                                                {
                                                    achievementPercentagetoShow = 1;
                                                }

                                                var left = new Entry((float)achievementPercentagetoShow);
                                                left.Color = SKColor.Parse("#FFFFFF");
                                                GoalEntries[1] = left;
                                            }
                                            else
                                            {
                                                var target = new Entry(0);
                                                target.Color = SKColor.Parse("#FFFFFF");
                                                GoalEntries[1] = target;
                                            }

                                            // GoalPercentage is a fraction from 0 to 1. Without a
                                            // selected reward it is measured against the reward
                                            // with the lowest TargetLevel. For example,
                                            // achievement 50 against target 200 gives 0.25.
                                            if (component.Data.SelectedRewards != null && component.Data.SelectedRewards.Target != 0)
                                            {
                                                decimal? perfToCompare = (decimal)component.Data.Achievement / (decimal)component.Data.SelectedRewards.Target;
                                                if (perfToCompare > 1)
                                                {
                                                    GoalQuestModel.GoalPercentage = 1;
                                                }
                                                else
                                                {

                                                    GoalQuestModel.GoalPercentage = (decimal)(component.Data.Achievement / (decimal)component.Data.SelectedRewards.Target);
                                                }
                                            }
                                            else
                                            {
                                                var rewardsByTargetLevel = component.Data.Rewards.OrderBy(x => x.TargetLevel).ToList();
                                                decimal percentgeVal = (decimal)component.Data.Achievement.Value / (decimal)rewardsByTargetLevel[0].Target;
                                                if (percentgeVal > 1)
                                                {
                                                    percentgeVal = 1;
                                                }
                                                GoalQuestModel.GoalPercentage = percentgeVal;

                                            }
                                            // Truncates the fraction times 100, so 0.759 is shown
                                            // as "75%".
                                            var percentageToShow = (int)(GoalQuestModel.GoalPercentage * 100);
                                            GoalQuestModel.GQPercentShow = percentageToShow.ToString() + "%";

                                            var chart = new RadialGaugeChart { Entries = GoalEntries };


                                            //Filling Minimum Qualifier Piechart's data and entries

                                            var Mchart = new RadialGaugeChart { Entries = MEntries };
                                            // The minimum-qualifier chart is attached only when
                                            // that feature is enabled for the component.
                                            if (component.Data.IsMinimumQualifier)
                                            {
                                                GoalQuestModel.MinimumQualifierChart = Mchart;
                                            }

                                            if (GoalEntries != null)
                                            {
                                                GoalQuestModel.Chart = chart;
                                            }
                                        }
                                        else
                                        {
                                            // With no rewards, both gauge entries are zero and the
                                            // text reads "0%".
                                            var newEntry = new Entry(0);
                                            newEntry.Color = SKColor.Parse("#FFFFFF");
                                            GoalEntries[0] = newEntry;

                                            var newEntry2 = new Entry(0);
                                            newEntry2.Color = SKColor.Parse("#FFFFFF");
                                            GoalEntries[1] = newEntry2;
                                            GoalQuestModel.GQPercentShow = "0%";
                                            var newChart = new RadialGaugeChart { Entries = GoalEntries };
                                            if (GoalEntries != null)
                                            {
                                                GoalQuestModel.Chart = newChart;
                                            }
                                        }
                                        HubItems.Add(GoalQuestModel);

                                        // Skips the list-view setup below, which applies only
                                        // while selection is still open.
                                        continue;
                                    }

                                    // The value passed to ModelConverter is the numeric MQ target,
                                    // or one of the fixed strings "NC" or "NA", depending on
                                    // whether the minimum qualifier is enabled and configured.
                                    object MinimumQualifierTarget = 0;

                                    if (component.Data.IsMinimumQualifier && component.Data.MinimumQualifier == null)
                                    {
                                        MinimumQualifierTarget = "NC";
                                    }
                                    else if (component.Data.IsMinimumQualifier && component.Data.MinimumQualifier != null)
                                    {
                                        MinimumQualifierTarget = component.Data.MinimumQualifier.Target;
                                    }
                                    else if (!component.Data.IsMinimumQualifier)
                                    {
                                        MinimumQualifierTarget = "NA";
                                    }
                                    goalQuestData.Rewards = ModelConverter.GetGoalQuestRewards(component.Data.Rewards, component.Data.SelectedRewards, MinimumQualifierTarget);

                                    goalQuestData.Rewards.All(c => c.isMinimumQualifier = component.Data.IsMinimumQualifier);

                                    // A configured minimum qualifier gives a single unselected
                                    // item. Only its Target value is copied into
                                    // MinimumQualifierList.
                                    var MinimumQualifierListData = new ObservableCollection<GoalQuestItem>();
                                    if (component.Data.IsMinimumQualifier && component.Data.MinimumQualifier != null)
                                    {

                                        var goalQuestItem = new GoalQuestItem()
                                        {
                                            Target = component.Data.MinimumQualifier.Target,
                                            Id = component.Data.MinimumQualifier.Id,
                                            IsSelected = false
                                        };
                                        MinimumQualifierListData.Add(goalQuestItem);
                                        goalQuestData.MinimumQualifierList = MinimumQualifierListData[0].Target;
                                    }
                                    // The open-window path builds a fresh model with the list view
                                    // shown and the infographic hidden.
                                    GoalQuestModel = new GoalQuestDisplayModel()
                                    {
                                        Id = component.Id,
                                        GroupId =
                                            component.GroupId != null
                                                ? component.GroupId.Value
                                                : AppConstants.GroupId.Invalid,
                                        RewardsData = goalQuestData,
                                        isMinimumQualifier = component.Data.IsMinimumQualifier
                                    };
                                    GoalQuestModel.ListViewStatus = true;

                                    GoalQuestModel.InfoGraphicStatus = false;

                                    HubItems.Add(GoalQuestModel);
                                }
                                catch (Exception e)
                                {
                                    // Any failure in this branch, including a date parse error,
                                    // silently drops the goal-quest component.
                                    e.ToString();
                                }
                            }
                            else if (component.Type.Equals(AppConstants.ComponentType.MyAwards))
                            {
                                // A My Awards component without Items adds nothing to HubItems.
                                if (component.Data.Items != null)
                                {
                                    var myawardsData = ModelConverter.GetMyAwardsListData(component.Data.Items);

                                    var myAwardsTotalRecords = myawardsData.Items.Count();

                                    // When this is the hub's only component, page size becomes 10
                                    // and MyAwardsEnd is reset to match. Otherwise the current
                                    // field values are used.
                                    if (Data.HubPageData.Components.Count == 1)
                                    {
                                        MyAwardsRecordsPerPage = 10;
                                        MyAwardsEnd = MyAwardsRecordsPerPage;
                                    }
                                    // Same ceiling division as the league. For example, 25 awards
                                    // at 10 per page gives 3 pages.
                                    if (myAwardsTotalRecords % MyAwardsRecordsPerPage == 0)
                                    {
                                        MyAwardsTotalPageNumber = myAwardsTotalRecords / MyAwardsRecordsPerPage;
                                    }
                                    else
                                    {
                                        MyAwardsTotalPageNumber = (myAwardsTotalRecords / MyAwardsRecordsPerPage) + 1;
                                    }

                                    // Global keeps the full award list. The model's Items are
                                    // replaced with one page below.
                                    Global.myAwardsDisplayModel = myawardsData.Items;
                                    MyAwardsModel.Id = component.Id;
                                    MyAwardsModel.GroupId = component.GroupId != null ? component.GroupId.Value : AppConstants.GroupId.Invalid;
                                    MyAwardsModel.ListData = myawardsData;

                                    // Runs before the slice, while ListData.Items still holds
                                    // every award.
                                    IsMyAwardsVisibleStatus();

                                    var MyAwardsOnDataPerPage = new ObservableCollection<MyAwardsSale>(MyAwardsModel.ListData.Items.Skip(MyAwardsStart).Take(MyAwardsEnd));
                                    MyAwardsModel.ListData.Items = MyAwardsOnDataPerPage;

                                    HubItems.Add(MyAwardsModel);

                                }
                            }
                            else if (component.Type.Equals(AppConstants.ComponentType.ClaimForm))
                            {
                                // A null CanClaim becomes false through GetValueOrDefault.
                                var claimFormData = new ClaimFormData()
                                {

                                    CanClaim = component.Data.CanClaim.GetValueOrDefault(),
                                    Instructions = component.Data.Instructions,
                                    Name = component.Data.Name
                                };
                                claimFormData.Items = ModelConverter.GetClaimFormSales(component.Data.Items);

                                var claimFormsTotalRecords = claimFormData.Items.Count();

                                // A single-component hub shows 10 claims per page and sets
                                // ClaimFormsEnd to match. Otherwise the existing paging fields
                                // apply.
                                if (Data.HubPageData.Components.Count == 1)
                                {
                                    ClaimFormsRecordsPerPage = 10;
                                    ClaimFormsEnd = ClaimFormsRecordsPerPage;
                                }
                                if (claimFormsTotalRecords % ClaimFormsRecordsPerPage == 0)
                                {
                                    ClaimFormsTotalPageNumber = claimFormsTotalRecords / ClaimFormsRecordsPerPage;
                                }
                                else
                                {
                                    ClaimFormsTotalPageNumber = (claimFormsTotalRecords / ClaimFormsRecordsPerPage) + 1;
                                }

                                // Global keeps every claim. ClaimModel.Data.Items is then cut down
                                // to the current page.
                                Global.claimFormsDisplayModel = claimFormData.Items;
                                ClaimModel.Id = component.Id;
                                ClaimModel.DisplayOrder = component.DisplayOrder;
                                ClaimModel.GroupId = component.GroupId != null ? component.GroupId.GetValueOrDefault() : AppConstants.GroupId.Invalid;
                                ClaimModel.Data = claimFormData;

                                IsClaimFormsVisibleStatus();

                                var claimFormsOnDataPerPage = new ObservableCollection<Sale>(ClaimModel.Data.Items.Skip(ClaimFormsStart).Take(ClaimFormsEnd));
                                ClaimModel.Data.Items = claimFormsOnDataPerPage;

                                HubItems.Add(ClaimModel);
                            }
                            else if (component.Type.Equals(AppConstants.ComponentType.Links))
                            {
                                // A component with no link data still adds a links model with an
                                // empty list.
                                var linksData = new LinksData()
                                {
                                    Links = new ObservableCollection<LinkItem>()
                                };

                                if (component.Data != null && component.Data.Links != null)
                                {
                                    foreach (var linkData in component.Data.Links)
                                    {
                                        var link = new LinkItem()
                                        {
                                            DisplayName = linkData.DisplayName,
                                            Link = linkData.LinkLink
                                        };

                                        linksData.Links.Add(link);
                                    }
                                }

                                var LinksModel = new LinksDisplayModel()
                                {
                                    Id = component.Id,
                                    DisplayOrder = component.DisplayOrder,
                                    GroupId =
                                        component.GroupId != null ? component.GroupId.GetValueOrDefault() : AppConstants.GroupId.Invalid,
                                    Data = linksData
                                };

                                HubItems.Add(LinksModel);
                            }
                        }
                    }
                    // A hub whose component list is empty collapses the list view to zero height.
                    if (Data.HubPageData.Components.Count() == 0)
                    {
                        ComponentListView.HeightRequest = 0;
                    }
                }
                else
                {
                    // Collapses the list view when there is no hub data, either because none was
                    // ever loaded or because the JSON could not be parsed.
                    ComponentListView.HeightRequest = 0;
                }
                // IsDataReady and IsDataNotReady are always set as an opposite pair.
                IsDataReady = true;
                IsDataNotReady = false;

                // Awaited after all components are mapped and before the indicator is hidden. An
                // exception from it goes to the catch, which replaces HubItems with the cached
                // list.
                await FetchPoints();

                ShowNetworkOpIndicator(false);
            }
            catch (Exception)
            {
                // Any exception discards the partly built HubItems in favour of
                // AppConstants.Settings.cachedHub. The page is still marked ready, so it leaves
                // its loading state either way.
                HubItems = new ObservableCollection<HubComponentDisplayModel>();
                HubItems = AppConstants.Settings.cachedHub;
                IsDataReady = true;
                IsDataNotReady = false;
                ShowNetworkOpIndicator(false);
            }
        }





        #endregion
    }
}
