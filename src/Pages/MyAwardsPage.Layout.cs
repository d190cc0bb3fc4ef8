/*
 * Builds the awards page's visual tree in code, unless an embedded resource or XAML file provider
 * supplies the page, in which case the XAML is loaded at runtime instead. Progress, error and data
 * grids share one cell and show or hide through bound network-state flags.
 */
using System.Reflection;
using FendaRex.Solmeza.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml.Internals;

namespace FendaRex.Solmeza.Pages
{
    public partial class MyAwardsPage : ContentPage, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Children added to rootGrid later draw on top, so DataUI sits above ErrorUI and
        /// ProgressUI.
        /// </summary>
        private void InitializeComponent()
        {
            if (ResourceLoader.CanProvideContentFor(new ResourceLoader.ResourceLoadingQuery { AssemblyName = typeof(MyAwardsPage).GetTypeInfo().Assembly.GetName(), ResourcePath = "Pages/MyAwardsPage.xaml", Instance = this }))
            {
                __InitComponentRuntime();
                return;
            }
            if (XamlLoader.XamlFileProvider != null && XamlLoader.XamlFileProvider(GetType()) != null)
            {
                __InitComponentRuntime();
                return;
            }

            var rootGrid = new Grid();
            ProgressUI = new Grid();
            ErrorUI = new Grid();
            DataUI = new Grid();
            SalesListView = new ListView(ListViewCachingStrategy.RecycleElement);
            indicatorLayout = new Grid();
            indicator = new ActivityIndicator();

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("ProgressUI", ProgressUI);
            if (ProgressUI.StyleId == null) ProgressUI.StyleId = "ProgressUI";
            nameScope.RegisterName("ErrorUI", ErrorUI);
            if (ErrorUI.StyleId == null) ErrorUI.StyleId = "ErrorUI";
            nameScope.RegisterName("DataUI", DataUI);
            if (DataUI.StyleId == null) DataUI.StyleId = "DataUI";
            nameScope.RegisterName("SalesListView", SalesListView);
            if (SalesListView.StyleId == null) SalesListView.StyleId = "SalesListView";
            nameScope.RegisterName("indicatorLayout", indicatorLayout);
            if (indicatorLayout.StyleId == null) indicatorLayout.StyleId = "indicatorLayout";
            nameScope.RegisterName("indicator", indicator);
            if (indicator.StyleId == null) indicator.StyleId = "indicator";

            var resources = new ResourceDictionary();
            resources.Add("booleanInverter", new BooleanToInverseBooleanConverter());
            resources.Add("ValueToVisibilityConverter", new ValueToVisibilityConverter());
            Resources = resources;

            var languageToolbarItem = new ToolbarItem();
            languageToolbarItem.SetValue(MenuItem.IconProperty, new FileImageSource { File = "icon_globe.png" });
            languageToolbarItem.Activated += ToolbarItem_Activated;
            languageToolbarItem.CommandParameter = "LanguageTranslationToolbar";
            ToolbarItems.Add(languageToolbarItem);

            var filtersToolbarItem = new ToolbarItem();
            filtersToolbarItem.SetValue(MenuItem.IconProperty, new FileImageSource { File = "icon_filters.png" });
            filtersToolbarItem.Activated += ToolbarItem_Activated;
            ToolbarItems.Add(filtersToolbarItem);

            // Progress overlay
            ProgressUI.SetBinding(VisualElement.IsVisibleProperty, "IsNetworkOpInProgress");
            ProgressUI.BackgroundColor = new Color(0d, 0d, 0d, 0.3137255012989044);
            ProgressUI.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            ProgressUI.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            ProgressUI.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var progressLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.End,
                VerticalTextAlignment = TextAlignment.End,
                Text = "Fetching data. Please wait.",
                FontSize = 16
            };
            Grid.SetRow(progressLabel, 0);
            ProgressUI.Children.Add(progressLabel);

            var progressSpacer = new BoxView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 30d,
                Color = Color.Transparent
            };
            Grid.SetRow(progressSpacer, 1);
            ProgressUI.Children.Add(progressSpacer);

            var progressIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsRunning = true
            };
            Grid.SetRow(progressIndicator, 0);
            Grid.SetRowSpan(progressIndicator, 3);
            ProgressUI.Children.Add(progressIndicator);

            rootGrid.Children.Add(ProgressUI);

            // Error state
            ErrorUI.SetBinding(VisualElement.IsVisibleProperty, "IsNetworkOpFailed");
            ErrorUI.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            ErrorUI.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var errorLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.End,
                VerticalTextAlignment = TextAlignment.End,
                Text = "Sorry, could not fetch data.",
                FontSize = 16
            };
            Grid.SetRow(errorLabel, 0);
            ErrorUI.Children.Add(errorLabel);

            var retryButton = new Button
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Text = "Retry"
            };
            Grid.SetRow(retryButton, 1);
            retryButton.Clicked += RetryButtonClicked;
            retryButton.Style = (Style)Application.Current.Resources["primaryButtonStyle"];
            ErrorUI.Children.Add(retryButton);

            rootGrid.Children.Add(ErrorUI);

            // Data
            DataUI.SetBinding(VisualElement.IsVisibleProperty, "IsNetworkOpSuccessful");

            SalesListView.SetBinding(VisualElement.IsVisibleProperty, "ShowData");
            SalesListView.Margin = new Thickness(0d, 10d, 0d, 0d);
            SalesListView.VerticalOptions = LayoutOptions.FillAndExpand;
            SalesListView.HorizontalOptions = LayoutOptions.FillAndExpand;
            SalesListView.HasUnevenRows = true;
            SalesListView.RowHeight = -1;
            SalesListView.SeparatorVisibility = SeparatorVisibility.None;
            SalesListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Sales");
            SalesListView.ItemSelected += ClearListItemSelection;
            SalesListView.ItemAppearing += MyAwardsListView_ItemAppearing;

            var salesItemTemplate = new DataTemplate();
            var salesItemTemplateLoader = new SaleRowTemplate
            {
                parentValues = new object[] { salesItemTemplate, SalesListView, DataUI, rootGrid, this },
                root = this
            };
            ((IDataTemplate)salesItemTemplate).LoadTemplate = salesItemTemplateLoader.LoadDataTemplate;
            SalesListView.ItemTemplate = salesItemTemplate;
            DataUI.Children.Add(SalesListView);

            var emptyDatasetGrid = new Grid();
            emptyDatasetGrid.SetBinding(VisualElement.IsVisibleProperty, "ShowEmptyDatasetMessage");
            emptyDatasetGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            emptyDatasetGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            emptyDatasetGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var noSalesLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.End,
                Text = "No sales matched your current filters."
            };
            Grid.SetRow(noSalesLabel, 0);
            emptyDatasetGrid.Children.Add(noSalesLabel);

            var emptyDatasetSpacer = new BoxView
            {
                HeightRequest = 50d,
                WidthRequest = 50d,
                Color = Color.Transparent
            };
            Grid.SetRow(emptyDatasetSpacer, 1);
            emptyDatasetGrid.Children.Add(emptyDatasetSpacer);

            var widenSearchLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start,
                Text = "Please try widening your search."
            };
            Grid.SetRow(widenSearchLabel, 2);
            emptyDatasetGrid.Children.Add(widenSearchLabel);

            DataUI.Children.Add(emptyDatasetGrid);

            var dataFetchGrid = new Grid();
            dataFetchGrid.SetBinding(VisualElement.IsVisibleProperty, "ShowDataFetchMessage");
            dataFetchGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            dataFetchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dataFetchGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var dataFetchLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.End,
                VerticalTextAlignment = TextAlignment.End,
                Text = "Fetching list of sales. Please wait.",
                FontSize = 16
            };
            Grid.SetRow(dataFetchLabel, 0);
            dataFetchGrid.Children.Add(dataFetchLabel);

            var dataFetchSpacer = new BoxView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 30d,
                Color = Color.Transparent
            };
            Grid.SetRow(dataFetchSpacer, 1);
            dataFetchGrid.Children.Add(dataFetchSpacer);

            DataUI.Children.Add(dataFetchGrid);

            indicatorLayout.SetBinding(VisualElement.IsVisibleProperty, "IsDataFetchInProgress");
            indicatorLayout.BackgroundColor = new Color(0d, 0d, 0d, 0.3137255012989044);

            var indicatorStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            indicator.HorizontalOptions = LayoutOptions.Center;
            indicator.VerticalOptions = LayoutOptions.Center;
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsDataFetchInProgress");
            indicatorStack.Children.Add(indicator);
            indicatorLayout.Children.Add(indicatorStack);

            DataUI.Children.Add(indicatorLayout);

            rootGrid.Children.Add(DataUI);

            Content = rootGrid;
        }

        private void __InitComponentRuntime()
        {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(MyAwardsPage));
        }

        private sealed class SaleRowTemplate
        {
            internal object[] parentValues;
            internal MyAwardsPage root;

            internal object LoadDataTemplate()
            {
                var rowGrid = new Grid();
                foreach (var bindingPath in new[] { "Product", "DateOfSale_OnlyDateAsString", "Points" })
                {
                    var label = new Label { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
                    label.SetBinding(Label.TextProperty, bindingPath);
                    // The column equals the labels already added, so Product lands in column 0,
                    // the date in 1 and Points in 2.
                    Grid.SetColumn(label, rowGrid.Children.Count);
                    rowGrid.Children.Add(label);
                }
                return new ViewCell { View = rowGrid };
            }
        }
    }
}
