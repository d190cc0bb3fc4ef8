/*
 * Builds, entirely in code, the Goal Quest hub cell of HomePage: a shadowed card holding a rewards
 * table and an infographic that overlap in one grid cell, each shown or hidden through its own
 * bound flag (ListViewStatus, InfoGraphicStatus). Every style, color, converter and format string
 * is fetched by key through FindResource, which checks the page dictionary first and then the
 * application's. All bindings are path-based, so their values come from whatever binding context
 * the returned ViewCell receives. Table rows are built by CreateGoalQuestRowCell from the
 * target-level template, and row selection, taps and chart context changes are routed to the
 * page's handlers.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Net.NetworkInformation;
using Xamarin.Forms;
using Xamarin.Essentials;
using FendaRex.Solmeza.Models;
using System.Net.Http;
using FreshMvvm;
using Plugin.LatestVersion;
using Plugin.Connectivity;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Looks in the page's own dictionary first, so a page-level entry overrides an
        /// application-level one with the same key; when the page has no dictionary or lacks the
        /// key, the application dictionary's indexer is used instead. Callers cast the result
        /// directly, so each stored value must be of the type they expect (Style, Color,
        /// IValueConverter or string).
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Makes one centered column caption for the rewards table header; all four captions share
        /// listHeaderLabelStyle.
        /// </summary>
        private Label CreateListHeaderLabel(string text)
        {
            return new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("listHeaderLabelStyle"),
                Text = text
            };
        }

        /// <summary>
        /// Builds a fresh set of controls and event subscriptions on every call; nothing here is
        /// cached or shared between cells.
        /// </summary>
        private ViewCell CreateGoalQuestComponentCell()
        {
            Label titleLabel = new Label
            {
                Style = (Style)FindResource("hubComponentTitleLabelStyle"),
                Text = "Goal Quest"
            };

            Grid awardsHeaderGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = (Color)FindResource("primaryColor")
            };
            // The header and the list both follow ListViewStatus, so the table's captions and rows
            // appear and disappear together.
            awardsHeaderGrid.SetBinding(VisualElement.IsVisibleProperty, "ListViewStatus");
            Grid.SetRow(awardsHeaderGrid, 0);
            awardsHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            awardsHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            ColumnDefinition mqColumn = new ColumnDefinition();
            // The third column's width is bound to isMinimumQualifier through the
            // ValueToVisibilityConverter resource, and the converted value is applied as the
            // column's GridLength. The other three columns split the remaining width by star
            // weights 1:2:1; for example, 400 units left over gives 100, 200 and 100.
            mqColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("isMinimumQualifier", BindingMode.OneWay, (IValueConverter)FindResource("ValueToVisibilityConverter")));
            awardsHeaderGrid.ColumnDefinitions.Add(mqColumn);
            awardsHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Children.Add(view, column, row) places the captions left to right in columns 0 to 3
            // of the single header row.
            awardsHeaderGrid.Children.Add(CreateListHeaderLabel("Target Level"), 0, 0);
            awardsHeaderGrid.Children.Add(CreateListHeaderLabel("Target"), 1, 0);
            awardsHeaderGrid.Children.Add(CreateListHeaderLabel("MQ"), 2, 0);
            awardsHeaderGrid.Children.Add(CreateListHeaderLabel("Points"), 3, 0);

            // With RecycleElement, row cells are reused as the list scrolls, and the DataTemplate
            // factory calls CreateGoalQuestRowCell whenever a new cell is needed.
            ListView goalQuestList = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                StyleId = "GoalQuestList",
                Margin = new Thickness(0, 35, 0, 0),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowHeight = 50,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(CreateGoalQuestRowCell)
            };
            Grid.SetRow(goalQuestList, 1);
            Grid.SetColumn(goalQuestList, 1);
            // Items come from the Rewards collection under RewardsData on the inherited binding
            // context; when the path resolves to null, the list shows no rows.
            goalQuestList.SetBinding(ListView.ItemsSourceProperty, "RewardsData.Rewards");
            goalQuestList.ItemSelected += GoalQuestList_ItemSelected;
            goalQuestList.SetBinding(VisualElement.IsVisibleProperty, "ListViewStatus");

            // The ScrollView is added to awardsGrid with no row or column set, so it shares row 0
            // with the header; the list's 35-unit top margin is what places its rows below the
            // header.
            ScrollView awardsScrollView = new ScrollView { Content = goalQuestList };

            Grid awardsGrid = new Grid();
            // Column 1 is the star column of awardsOuterGrid, which leaves fixed gutters of 20
            // units on the left and 40 on the right.
            Grid.SetColumn(awardsGrid, 1);
            Grid.SetRow(awardsGrid, 0);
            awardsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            awardsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            awardsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            awardsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            awardsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            awardsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            awardsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            // A tap on the table area is routed to MyAwardsListComponentTapped, while selecting a
            // row is routed through ItemSelected.
            TapGestureRecognizer awardsTapGesture = new TapGestureRecognizer();
            awardsTapGesture.Tapped += MyAwardsListComponentTapped;
            awardsGrid.GestureRecognizers.Add(awardsTapGesture);
            awardsGrid.Children.Add(awardsHeaderGrid);
            awardsGrid.Children.Add(awardsScrollView);

            Grid awardsOuterGrid = new Grid();
            awardsOuterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            awardsOuterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            awardsOuterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            awardsOuterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            awardsOuterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            awardsOuterGrid.Children.Add(awardsGrid);

            Label infoGraphicTitleLabel = new Label
            {
                Style = (Style)FindResource("hubComponentTitleLabelStyle"),
                Text = "Goal Quest",
                IsVisible = false
            };

            Microcharts.Forms.ChartView goalQuestChart = new Microcharts.Forms.ChartView
            {
                HeightRequest = 300,
                Margin = new Thickness(16)
            };
            // No Chart is assigned here; only this handler is attached, and it runs each time the
            // view's binding context is set or replaced.
            goalQuestChart.BindingContextChanged += ChartView_BindingContextChanged_1;

            Label goalQuestPercentLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            goalQuestPercentLabel.SetBinding(Label.TextProperty, "GQPercentShow");

            // Both children sit in the same single cell, so the bold percentage text is drawn
            // centered over the chart.
            Grid goalQuestChartGrid = new Grid();
            goalQuestChartGrid.Children.Add(goalQuestChart);
            goalQuestChartGrid.Children.Add(goalQuestPercentLabel);

            Label minimumQualifierLabel = new Label
            {
                Style = (Style)FindResource("hubComponentTitleLabelStyle"),
                HorizontalOptions = LayoutOptions.Center,
                Text = "Minimum Qualifier"
            };
            minimumQualifierLabel.SetBinding(VisualElement.IsVisibleProperty, "isMinimumQualifier");

            Microcharts.Forms.ChartView minQualifierChart = new Microcharts.Forms.ChartView
            {
                StyleId = "GQMinqualifierChart",
                HeightRequest = 300,
                Margin = new Thickness(16)
            };
            minQualifierChart.SetBinding(VisualElement.IsVisibleProperty, "isMQConfigured");
            // This chart has its own BindingContextChanged handler, separate from the Goal Quest
            // chart's.
            minQualifierChart.BindingContextChanged += ChartView_BindingContextChanged_3;

            Label mqPercentLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            mqPercentLabel.SetBinding(VisualElement.IsVisibleProperty, "isMQConfigured");
            // The formatPercent resource serves as the binding's StringFormat and is applied to
            // the MQGoalPercentage value.
            mqPercentLabel.SetBinding(Label.TextProperty, new Binding("MQGoalPercentage", stringFormat: (string)FindResource("formatPercent")));

            Grid mqConfiguredGrid = new Grid();
            mqConfiguredGrid.SetBinding(VisualElement.IsVisibleProperty, "isMQConfigured");
            mqConfiguredGrid.Children.Add(minQualifierChart);
            mqConfiguredGrid.Children.Add(mqPercentLabel);

            Label mqNotConfiguredLabel = new Label
            {
                Text = "MQ Not Configured Yet",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };

            Grid mqNotConfiguredGrid = new Grid();
            // This grid's visibility is isMQConfigured passed through the booleanInverter
            // resource, while mqConfiguredGrid binds the flag directly; the two grids share one
            // cell of minQualifierGrid.
            mqNotConfiguredGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("isMQConfigured", converter: (IValueConverter)FindResource("booleanInverter")));
            mqNotConfiguredGrid.Children.Add(mqNotConfiguredLabel);

            Grid minQualifierGrid = new Grid();
            // The whole minimum-qualifier block, like its title label, follows isMinimumQualifier,
            // so neither MQ state is shown while that flag is false.
            minQualifierGrid.SetBinding(VisualElement.IsVisibleProperty, "isMinimumQualifier");
            minQualifierGrid.Children.Add(mqConfiguredGrid);
            minQualifierGrid.Children.Add(mqNotConfiguredGrid);

            StackLayout infoGraphicStack = new StackLayout();
            // The stack follows InfoGraphicStatus and lays out, top to bottom, the title, the Goal
            // Quest chart, the MQ title and the MQ block.
            infoGraphicStack.SetBinding(VisualElement.IsVisibleProperty, "InfoGraphicStatus");
            infoGraphicStack.Children.Add(infoGraphicTitleLabel);
            infoGraphicStack.Children.Add(goalQuestChartGrid);
            infoGraphicStack.Children.Add(minimumQualifierLabel);
            infoGraphicStack.Children.Add(minQualifierGrid);

            // awardsOuterGrid and infoGraphicStack both land in cell 0,0 and overlap; what is seen
            // depends on the ListViewStatus bindings inside the table and on InfoGraphicStatus on
            // the stack.
            Grid componentGrid = new Grid();
            componentGrid.Children.Add(awardsOuterGrid);
            componentGrid.Children.Add(infoGraphicStack);

            StackLayout componentStack = new StackLayout();
            componentStack.Children.Add(titleLabel);
            componentStack.Children.Add(componentGrid);

            Frame componentFrame = new Frame
            {
                HasShadow = true,
                Content = componentStack
            };

            // The 2-unit padding leaves a small space around the shadowed frame.
            ContentView componentView = new ContentView
            {
                Padding = new Thickness(2),
                Content = componentFrame
            };

            return new ViewCell { View = componentView };
        }

        /// <summary>
        /// Builds a new template from CreateTargetLevelTemplate on every call and returns that
        /// template's content, so each list cell the factory requests starts from its own instance.
        /// </summary>
        private object CreateGoalQuestRowCell()
        {
            return CreateTargetLevelTemplate().CreateContent();
        }

    }
}
