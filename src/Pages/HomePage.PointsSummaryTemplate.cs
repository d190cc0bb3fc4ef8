/*
 * Builds, entirely in code, the cell for one points-summary entry: a bold display name, a short
 * scrollable text box, a framed grid of available, earned and redeemed points, and a tappable
 * statement link. Every shown value and most visibility flags come from string bindings, so the
 * cell stays blank until a BindingContext with those property names reaches it. Each call creates
 * a fresh set of views that no other cell shares. Its only ties to the page are the tap handler
 * and the resource lookup for the link style.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// The object return type fits the Func&lt;object&gt; shape a Xamarin.Forms DataTemplate
        /// accepts, and each call returns a new ViewCell. Binding paths are plain strings, so a
        /// path with no matching property fails without error and leaves that text empty or that
        /// visibility at its default.
        /// </summary>
        private object LoadPointsSummaryTemplate()
        {
            var lblDisplayName = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
            };
            lblDisplayName.SetBinding(Label.TextProperty, "DisplayName");

            var lblTemplateContent = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
            };
            lblTemplateContent.SetBinding(Label.TextProperty, "TempliateContent");

            // The label goes into a StackLayout, and that StackLayout goes into the ScrollView, so
            // the text is measured at its full height and can run past the 50-unit cap set below.
            var contentStack = new StackLayout();
            contentStack.Children.Add(lblTemplateContent);

            // HeightRequest limits the visible text area to 50 units, and longer text scrolls
            // inside it. The vertical scroll bar is shown whether or not the text overflows.
            var contentScroll = new ScrollView
            {
                HeightRequest = 50d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                Content = contentStack,
            };

            var contentGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d),
                Padding = new Thickness(0d),
            };
            contentGrid.Children.Add(contentScroll);

            var contentFrame = new Frame
            {
                HasShadow = true,
                BorderColor = Color.Black,
                CornerRadius = 5f,
                Content = contentGrid,
            };
            // The boolean displayContent hides or shows the whole framed text box, border
            // included. When it is false the frame takes no space in cellStack.
            contentFrame.SetBinding(VisualElement.IsVisibleProperty, "displayContent");

            var pointsGrid = new Grid
            {
                BackgroundColor = Color.White,
            };
            // There are four equal star rows. Available points use the middle column (header row
            // 0, value row 1). Earned points use the left column and redeemed points the right
            // (headers row 2, values row 3).
            pointsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            pointsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            pointsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            pointsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            // The outer star columns split the leftover width equally, and the Auto middle column
            // is only as wide as the available-points labels.
            pointsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            pointsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            pointsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var lblAvailablePointsHeader = new Label
            {
                StyleId = "lblAvailablePointsHeader",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 13d,
                FontAttributes = FontAttributes.Bold,
            };
            Grid.SetColumn(lblAvailablePointsHeader, 1);
            Grid.SetRow(lblAvailablePointsHeader, 0);
            // Only the header labels carry IsVisible bindings. The value labels keep showing
            // whatever their bound property holds even when the header above them is hidden.
            lblAvailablePointsHeader.SetBinding(VisualElement.IsVisibleProperty, "IsToDisplayAvaliableBalance");
            lblAvailablePointsHeader.SetBinding(Label.TextProperty, "AvaliableBalanceLable");
            pointsGrid.Children.Add(lblAvailablePointsHeader);

            var lblAvailablePointsValue = new Label
            {
                StyleId = "lblAvailablePointsValue",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };
            Grid.SetColumn(lblAvailablePointsValue, 1);
            Grid.SetRow(lblAvailablePointsValue, 1);
            lblAvailablePointsValue.SetBinding(Label.TextProperty, "AvailablePoints");
            pointsGrid.Children.Add(lblAvailablePointsValue);

            var lblEarnedPointsHeader = new Label
            {
                StyleId = "lblEarnedPointsHeader",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 13d,
                FontAttributes = FontAttributes.Bold,
            };
            Grid.SetColumn(lblEarnedPointsHeader, 0);
            Grid.SetRow(lblEarnedPointsHeader, 2);
            lblEarnedPointsHeader.SetBinding(VisualElement.IsVisibleProperty, "IsToDisplayEarnedPoints");
            lblEarnedPointsHeader.SetBinding(Label.TextProperty, "EarnedPointLable");
            pointsGrid.Children.Add(lblEarnedPointsHeader);

            var lblEarnedPointsValue = new Label
            {
                StyleId = "lblEarnedPointsValue",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };
            Grid.SetColumn(lblEarnedPointsValue, 0);
            Grid.SetRow(lblEarnedPointsValue, 3);
            lblEarnedPointsValue.SetBinding(Label.TextProperty, "EarnedPoints");
            pointsGrid.Children.Add(lblEarnedPointsValue);

            var lblRedeemedPointsHeader = new Label
            {
                StyleId = "lblRedeemedPointsHeader",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 13d,
                FontAttributes = FontAttributes.Bold,
            };
            Grid.SetColumn(lblRedeemedPointsHeader, 2);
            Grid.SetRow(lblRedeemedPointsHeader, 2);
            lblRedeemedPointsHeader.SetBinding(VisualElement.IsVisibleProperty, "IsToDisplayRedemeedPoints");
            lblRedeemedPointsHeader.SetBinding(Label.TextProperty, "RedeemedPointsLable");
            pointsGrid.Children.Add(lblRedeemedPointsHeader);

            var lblRedeemedPointsValue = new Label
            {
                StyleId = "lblRedeemedPointsValue",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };
            Grid.SetColumn(lblRedeemedPointsValue, 2);
            Grid.SetRow(lblRedeemedPointsValue, 3);
            lblRedeemedPointsValue.SetBinding(Label.TextProperty, "RedeemedPoints");
            pointsGrid.Children.Add(lblRedeemedPointsValue);

            var pointsFrame = new Frame
            {
                HasShadow = true,
                BorderColor = Color.Black,
                CornerRadius = 5f,
                Content = pointsGrid,
            };

            var lblPointsStatement = new Label();
            // Text and visibility come from two separate context properties, pointsStatementLink
            // and pointsStatement, so the link can be hidden while still holding text.
            lblPointsStatement.SetBinding(Label.TextProperty, "pointsStatementLink");
            lblPointsStatement.SetBinding(VisualElement.IsVisibleProperty, "pointsStatement");
            // The page's own resources are searched first and application-wide resources second.
            // If neither holds the key, the label keeps its default look. The cast throws
            // InvalidCastException if the found resource is not a Style.
            if (Resources.TryGetValue("linkLabelStyle", out var linkLabelStyle)
                || Application.Current.Resources.TryGetValue("linkLabelStyle", out linkLabelStyle))
            {
                lblPointsStatement.Style = (Style)linkLabelStyle;
            }
            lblPointsStatement.HorizontalOptions = LayoutOptions.EndAndExpand;
            // Every cell gets its own recognizer, but all of them subscribe the same page method,
            // PointStatementLink_Tapped, so that one handler serves every cell this method builds.
            var pointsStatementTap = new TapGestureRecognizer();
            pointsStatementTap.Tapped += PointStatementLink_Tapped;
            lblPointsStatement.GestureRecognizers.Add(pointsStatementTap);

            // The children stack top to bottom in this order: name, text box, points frame,
            // statement link. Hidden children take no space in the stack.
            var cellStack = new StackLayout();
            cellStack.Children.Add(lblDisplayName);
            cellStack.Children.Add(contentFrame);
            cellStack.Children.Add(pointsFrame);
            cellStack.Children.Add(lblPointsStatement);

            // The 2-unit padding on each side leaves a gap between the frames' borders and the
            // cell's edges.
            var cellContent = new ContentView
            {
                Padding = new Thickness(2d),
                Content = cellStack,
            };

            // The ViewCell passes its BindingContext down to its View, and every binding above
            // resolves against that context.
            return new ViewCell
            {
                View = cellContent,
            };
        }
    }
}
