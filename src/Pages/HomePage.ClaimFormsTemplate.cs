/*
 * Builds, in code, the home page's claim-form card as a ViewCell: a title, a three-column header
 * row and a list of sale rows bound to "Data.Items", with a left and a right arrow label beside
 * them. The arrows' visibility binds to IsClaimFormsPreviousVisible and IsClaimFormsNextVisible,
 * and tapping them calls ClaimFormsPrevious_Clicked and ClaimFormsNext_Clicked. A tap on a list
 * item or anywhere on the content grid goes to ClaimFormsComponentTapped. Each list row comes from
 * a ClaimFormTemplate.SaleRowTemplate that is given this page as root. All binding paths are
 * relative, so they resolve against whatever binding context the cell inherits.
 */
using FendaRex.Solmeza.Models;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Starting with an empty delegate means the event always has at least one handler and can
        /// be raised without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        private ViewCell CreateClaimFormsCell()
        {
            // Uses a dynamic resource, so a later change to "listHeaderLabelStyle" restyles
            // headers that already exist.
            Label CreateHeaderLabel(string text, int column)
            {
                var label = new Label
                {
                    Text = text,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                label.SetDynamicResource(VisualElement.StyleProperty, "listHeaderLabelStyle");
                Grid.SetColumn(label, column);
                return label;
            }

            // Builds a 20 by 40 arrow box on half-transparent black (alpha 128 of 255). It shows
            // or hides through the given binding path and runs the given handler when tapped.
            Label CreateArrowLabel(string text, int column, LayoutOptions horizontalOptions, string visibilityPath, EventHandler tapped)
            {
                var label = new Label
                {
                    Text = text,
                    FontFamily = "Segoe MDL2 Assets",
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.White,
                    BackgroundColor = Color.FromRgba(0, 0, 0, 128),
                    WidthRequest = 20,
                    HeightRequest = 40,
                    HorizontalOptions = horizontalOptions,
                    VerticalOptions = LayoutOptions.Center
                };
                label.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);
                Grid.SetColumn(label, column);
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += tapped;
                label.GestureRecognizers.Add(tapGesture);
                return label;
            }

            var titleLabel = new Label { Text = "Claim Form" };
            titleLabel.SetDynamicResource(VisualElement.StyleProperty, "hubComponentTitleLabelStyle");
            Grid.SetRow(titleLabel, 0);

            // Star widths of 1.5, 2 and 1 split the width in that ratio: 450 units wide gives
            // columns of 150, 200 and 100.
            var headerGrid = new Grid
            {
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };
            headerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "primaryColor");
            Grid.SetRow(headerGrid, 1);
            headerGrid.Children.Add(CreateHeaderLabel("Date", 0));
            headerGrid.Children.Add(CreateHeaderLabel("Product", 1));
            headerGrid.Children.Add(CreateHeaderLabel("Quantity", 2));

            // RecycleElement reuses row cells as the list scrolls, so each row must take all of
            // its state from its binding context.
            var salesList = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                StyleId = "SalesList",
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowHeight = 50,
                SeparatorVisibility = SeparatorVisibility.None
            };
            Grid.SetRow(salesList, 2);
            salesList.SetBinding(ListView.ItemsSourceProperty, "Data.Items");
            salesList.ItemSelected += ClearListItemSelection;
            salesList.ItemTapped += ClaimFormsComponentTapped;
            // The factory runs once for each row cell the list builds.
            salesList.ItemTemplate = new DataTemplate(CreateSalesListItemCell);

            // The title and header rows take their natural height, and the list row gets whatever
            // height is left.
            var contentGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            // Column 1 is the star column between the two 20-unit arrow columns of the card grid.
            Grid.SetColumn(contentGrid, 1);
            var componentTapGesture = new TapGestureRecognizer();
            // This is the same handler as the list's ItemTapped, so it receives both EventArgs and
            // ItemTappedEventArgs.
            componentTapGesture.Tapped += ClaimFormsComponentTapped;
            contentGrid.GestureRecognizers.Add(componentTapGesture);
            contentGrid.Children.Add(titleLabel);
            contentGrid.Children.Add(headerGrid);
            contentGrid.Children.Add(salesList);

            var cardGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(20) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(20) }
                }
            };
            cardGrid.Children.Add(contentGrid);
            // The arrows go in the outer columns (0 and 2), so they never sit over the content
            // grid.
            cardGrid.Children.Add(CreateArrowLabel("<", 0, LayoutOptions.Start, "IsClaimFormsPreviousVisible", ClaimFormsPrevious_Clicked));
            cardGrid.Children.Add(CreateArrowLabel(">", 2, LayoutOptions.End, "IsClaimFormsNextVisible", ClaimFormsNext_Clicked));

            var frame = new Frame
            {
                HasShadow = true,
                Content = cardGrid
            };

            var container = new ContentView
            {
                Padding = new Thickness(2),
                Content = frame
            };

            return new ViewCell { View = container };
        }

        /// <summary>
        /// Returns whatever LoadDataTemplate builds for a single sale row, with this page as the
        /// row template's root.
        /// </summary>
        private object CreateSalesListItemCell()
        {
            return new ClaimFormTemplate.SaleRowTemplate { root = this }.LoadDataTemplate();
        }
    }
}
