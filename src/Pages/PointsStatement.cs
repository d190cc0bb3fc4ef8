/*
 * Lists point transactions fetched from App.servicesClient in a four-column ListView. The
 * constructor builds the layout and starts LoadStatementAsync. That load and the sort button both
 * hand the service response to ShowStatement, which fills the list or sets an error text. The
 * Earned and Redeemed buttons reopen the statement through LeftDrawerPage, the Filter toolbar item
 * pushes FilterPoints for the current type, and Back goes to the home page.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using FendaRex.Solmeza.Models;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace FendaRex.Solmeza.Pages
{
    public class PointsStatement : ContentPage
    {
        /// <summary>
        /// The constructor overwrites this, and the sort and filter handlers read it, so both keep
        /// using the type the page was opened with.
        /// </summary>
        string fetchType = "Earned";
        /// <summary>
        /// Flipped before each sort request, so the first tap asks for ascending order (true).
        /// </summary>
        bool sortAscending = false;
        Label messageLabel = new Label { HorizontalOptions = LayoutOptions.Center };
        ListView statementListView = new ListView { HasUnevenRows = true };

        /// <summary>
        /// With no arguments, the page shows earned points with no filters, 10 per page.
        /// </summary>
        public PointsStatement() : this(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "Earned", 10)
        {
        }

        public PointsStatement(string dtFrom, string dtTo, string promotionID, string pointsFrom, string pointsTo, string remarks, string fetchType, int itemsPerPage)
        {
            Title = "Points Statement";
            this.fetchType = fetchType;
            statementListView.ItemTemplate = new DataTemplate(() =>
            {
                var rowGrid = new Grid();
                foreach (var bindingPath in new[] { "Date", "promotionName", "description", "Points" })
                {
                    var label = new Label { VerticalOptions = LayoutOptions.Center };
                    label.SetBinding(Label.TextProperty, bindingPath);
                    // The column index is the number of labels already added, so Date,
                    // promotionName, description and Points land in columns 0, 1, 2 and 3.
                    Grid.SetColumn(label, rowGrid.Children.Count);
                    rowGrid.Children.Add(label);
                }
                return new ViewCell { View = rowGrid };
            });
            var earnedButton = new Button { Text = "Earned" };
            // All six filter strings are passed empty, so any active filter is dropped when
            // switching type; only the page size carries over.
            earnedButton.Clicked += (sender, e) => LeftDrawerPage.Current.LaunchPointstatement(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "Earned", itemsPerPage);
            var redeemedButton = new Button { Text = "Redeemed" };
            redeemedButton.Clicked += (sender, e) => LeftDrawerPage.Current.LaunchPointstatement(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "Redeemed", itemsPerPage);
            var sortButton = new Button { Text = "Sort by date" };
            sortButton.Clicked += async (sender, e) =>
            {
                sortAscending = !sortAscending;
                // The sorted response goes through the same ShowStatement path as the first load,
                // but no wait text is shown first.
                ShowStatement(await App.servicesClient.SortPointsStatement(sortAscending, "date", this.fetchType));
            };
            var filterToolbarItem = new ToolbarItem { Text = "Filter", Icon = "icon_filters.png" };
            filterToolbarItem.Clicked += async (sender, e) => await Navigation.PushAsync(new FilterPoints(this.fetchType));
            ToolbarItems.Add(filterToolbarItem);

            Content = new StackLayout
            {
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { earnedButton, redeemedButton, sortButton } },
                    new Label { Text = fetchType + " points", FontAttributes = FontAttributes.Bold },
                    messageLabel,
                    statementListView
                }
            };
            // Not awaited, so the page appears at once and the list fills when the response
            // arrives.
            LoadStatementAsync(dtFrom, dtTo, promotionID, pointsFrom, pointsTo, remarks, itemsPerPage);
        }

        async Task LoadStatementAsync(string dtFrom, string dtTo, string promotionID, string pointsFrom, string pointsTo, string remarks, int itemsPerPage)
        {
            messageLabel.Text = "Fetching data. Please wait.";
            ShowStatement(await App.servicesClient.GetPointsStatementList(dtFrom, dtTo, promotionID, pointsFrom, pointsTo, remarks, fetchType, itemsPerPage));
        }

        void ShowStatement(ServiceResponse response)
        {
            // A null response or any status other than 200 OK shows the error text, and the list
            // keeps its previous items.
            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                var statement = JsonConvert.DeserializeObject<PointsStatementList>(response.Content);
                statementListView.ItemsSource = statement.items;
                // On success the text is cleared, so the wait message goes away; it is set to the
                // empty-list text only when the reported total is zero.
                messageLabel.Text = statement.totalNumberOfItems == 0 ? "No transactions found." : string.Empty;
            }
            else
            {
                messageLabel.Text = "Sorry there was a problem Please try again later";
            }
        }

        /// <summary>
        /// Returning true marks the press as handled, so Xamarin.Forms does not pop the page; the
        /// drawer shows the home page instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            LeftDrawerPage.Current.LaunchHomePage();
            return true;
        }
    }
}
