/*
 * Builds the list cell for the home page's My Awards panel in code. The cell is a framed grid
 * holding a title, a three-column header, a no-records message and a sales list, with previous and
 * next arrow labels on either side. Before LoadDataTemplate runs, root and parentValues must be
 * set, because taps and selection are wired to the page's handlers and styles are looked up in the
 * page's resources before the application's. The sales rows come from a MyAwardsRowTemplate that
 * gets the same root and a longer parentValues array.
 */
using FendaRex.Solmeza.Models;
using Plugin.Connectivity;
using System.ComponentModel;
using System.Linq;
using ZXing.Mobile;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : ContentPage, INotifyPropertyChanged
    {
        private sealed partial class MyAwardsTemplate
        {
            /// <summary>
            /// Objects from the enclosing template, appended after this cell's own elements in the
            /// row loader's array; Concat throws if this is null.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Page that receives every gesture and selection event wired here and whose resources
            /// are searched first; it must be set before LoadDataTemplate or the handler wiring
            /// throws.
            /// </summary>
            internal HomePage root;

            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                // The name scope is attached to the cell so the two registered names resolve
                // within this cell.
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);

                var cellContent = new ContentView { Padding = new Thickness(2) };
                var frame = new Frame { HasShadow = true };

                var outerGrid = new Grid();
                // The 20-unit outer columns hold the arrow labels, and the star column between
                // them takes the rest for the content grid.
                outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
                outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

                var awardsGrid = new Grid();
                Grid.SetColumn(awardsGrid, 1);
                // The title and header rows size to their content; the star row gets the remaining
                // height and is shared by the no-records label and the list.
                awardsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                awardsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                awardsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                var componentTap = new TapGestureRecognizer();
                // Taps on the grid and taps on list items (added below) both go to the same page
                // handler.
                componentTap.Tapped += root.MyAwardsListComponentTapped;
                awardsGrid.GestureRecognizers.Add(componentTap);

                var titleLabel = new Label
                {
                    Style = (Style)FindResource("hubComponentTitleLabelStyle"),
                    Text = "My Awards"
                };
                Grid.SetRow(titleLabel, 0);
                awardsGrid.Children.Add(titleLabel);

                var headerGrid = new Grid { BackgroundColor = (Color)FindResource("primaryColor") };
                Grid.SetRow(headerGrid, 1);
                // Weights of 1:2:1 make the date column twice as wide as the others: in 400 units,
                // that is 100, 200 and 100.
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                headerGrid.Children.Add(CreateHeaderLabel("Product", 0));
                headerGrid.Children.Add(CreateHeaderLabel("Date of Sale", 1));
                headerGrid.Children.Add(CreateHeaderLabel("Points", 2));
                awardsGrid.Children.Add(headerGrid);

                var noRecordLabel = new Label
                {
                    StyleId = "lblNoRecordinMyAward",
                    Text = "No sales records returned",
                    BackgroundColor = Color.FromHex("#D9EDF7"),
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.FromHex("#457E9B")
                };
                nameScope.RegisterName("lblNoRecordinMyAward", noRecordLabel);
                // Visibility follows ShowNodataAvailable on the cell's binding context; when it is
                // false, the list in the same row is what shows.
                noRecordLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowNodataAvailable");
                Grid.SetRow(noRecordLabel, 2);
                awardsGrid.Children.Add(noRecordLabel);

                // RecycleElement reuses row views while scrolling, so row content should come from
                // bindings rather than from per-row state.
                var salesList = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    StyleId = "MyAwardsSalesList",
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowHeight = 50,
                    SeparatorVisibility = SeparatorVisibility.None,
                    BackgroundColor = Color.White
                };
                nameScope.RegisterName("MyAwardsSalesList", salesList);
                Grid.SetRow(salesList, 2);
                // The path is resolved through ListData to its Items, relative to the cell's
                // binding context.
                salesList.SetBinding(ListView.ItemsSourceProperty, "ListData.Items");
                salesList.ItemSelected += root.ClearListItemSelection;
                salesList.ItemTapped += root.MyAwardsListComponentTapped;

                var rowLoader = new MyAwardsRowTemplate { root = root };
                // The DataTemplate keeps the loader's method and calls it only when rows are
                // realized, so filling parentValues on the next line still happens before any row
                // is built.
                var itemTemplate = new DataTemplate(rowLoader.LoadDataTemplate);
                // The new elements run from innermost to outermost (template, list, grids, frame,
                // content view, cell), followed by this template's own ancestors.
                rowLoader.parentValues = new object[] { itemTemplate, salesList, awardsGrid, outerGrid, frame, cellContent, cell }
                    .Concat(parentValues)
                    .ToArray();
                salesList.ItemTemplate = itemTemplate;
                awardsGrid.Children.Add(salesList);

                outerGrid.Children.Add(awardsGrid);

                // The back arrow sits at the start of the left column and the forward arrow at the
                // end of the right one; each has its own visibility flag and tap handler.
                var previousLabel = CreateArrowLabel("<", 0, LayoutOptions.Start);
                previousLabel.SetBinding(VisualElement.IsVisibleProperty, "IsMyAwardsPreviousVisible");
                var previousTap = new TapGestureRecognizer();
                previousTap.Tapped += root.MyAwardsPrevious_Clicked;
                previousLabel.GestureRecognizers.Add(previousTap);
                outerGrid.Children.Add(previousLabel);

                var nextLabel = CreateArrowLabel(">", 2, LayoutOptions.End);
                nextLabel.SetBinding(VisualElement.IsVisibleProperty, "IsMyAwardsNextVisible");
                var nextTap = new TapGestureRecognizer();
                nextTap.Tapped += root.MyAwardsNext_Clicked;
                nextLabel.GestureRecognizers.Add(nextTap);
                outerGrid.Children.Add(nextLabel);

                // Assembled outward: the grid goes into the frame, the frame into the padded
                // ContentView, and that becomes the cell's view.
                frame.Content = outerGrid;
                cellContent.Content = frame;
                cell.View = cellContent;
                return cell;
            }

            private Label CreateHeaderLabel(string text, int column)
            {
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("listHeaderLabelStyle"),
                    Text = text
                };
                Grid.SetColumn(label, column);
                return label;
            }

            /// <summary>
            /// It uses no instance state, so it is static; the width request of 20 matches the
            /// 20-unit side columns.
            /// </summary>
            private static Label CreateArrowLabel(string text, int column, LayoutOptions horizontalOptions)
            {
                var label = new Label
                {
                    Text = text,
                    FontFamily = "Segoe MDL2 Assets",
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.White,
                    BackgroundColor = Color.FromHex("#80000000"),
                    WidthRequest = 20,
                    HeightRequest = 40,
                    HorizontalOptions = horizontalOptions,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(label, column);
                return label;
            }

            /// <summary>
            /// If the page has no dictionary or lacks the key, the application's dictionary is
            /// indexed directly, with no TryGetValue check.
            /// </summary>
            private object FindResource(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                    return value;
                return Application.Current.Resources[key];
            }
        }

        // Row of the My Awards sales list: drawn by CreateSaleRowTemplate.
        private sealed class MyAwardsRowTemplate : RowTemplate
        {
            /// <summary>
            /// The expression body runs on each access, so every read calls CreateSaleRowTemplate
            /// on root again.
            /// </summary>
            protected override DataTemplate Template => root.CreateSaleRowTemplate();
        }
    }
}
