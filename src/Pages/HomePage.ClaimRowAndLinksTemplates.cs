/*
 * Builds in code the cells that HomePage list views use for their rows: a three-column sale row, a
 * links card that holds its own list of links, and a one-label link row. Each LoadDataTemplate
 * call makes a fresh ViewCell with its own NameScope, so a name registered in one cell never
 * clashes with the same name in another. LinksTemplate reads root while building, to attach the
 * inner list's handlers and to pass root on to LinkRowTemplate, so root must be set first. Every
 * binding uses a relative path and resolves against the BindingContext the cell receives from its
 * item.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : ContentPage, INotifyPropertyChanged
    {
        private sealed partial class ClaimFormTemplate
        {
            internal sealed class SaleRowTemplate
            {
                internal object[] parentValues;

                internal HomePage root;

                public SaleRowTemplate()
                {
                }

                /// <summary>
                /// Each call returns a new, unshared cell, so the enclosing list can call it once
                /// for every row cell it needs.
                /// </summary>
                internal object LoadDataTemplate()
                {
                    // The star widths 1.5*, 2* and 1* divide the width in proportion to their sum
                    // of 4.5, so a 450-unit row gives columns of 150, 200 and 100.
                    ColumnDefinition columnDefinition;
                    ColumnDefinition columnDefinition2;
                    ColumnDefinition columnDefinition3;
                    Binding source;
                    (columnDefinition = new ColumnDefinition()).SetValue(
                        ColumnDefinition.WidthProperty,
                        new GridLengthTypeConverter().ConvertFromInvariantString("1.5*")
                    );
                    (columnDefinition2 = new ColumnDefinition()).SetValue(
                        ColumnDefinition.WidthProperty,
                        new GridLengthTypeConverter().ConvertFromInvariantString("2*")
                    );
                    (columnDefinition3 = new ColumnDefinition()).SetValue(
                        ColumnDefinition.WidthProperty,
                        new GridLengthTypeConverter().ConvertFromInvariantString("1*")
                    );
                    Label dateLabel;
                    // Each label binds Text to one property of the row's item, and its grid column
                    // (0, 1, 2) places date, product and quantity from left to right.
                    source = new Binding();
                    source.Path = "OnlySaleDateAsString";
                    (dateLabel = new Label()).SetValue(Grid.ColumnProperty, 0);
                    dateLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
                    dateLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                    dateLabel.SetBinding(Label.TextProperty, source);
                    Binding source2;
                    Label productLabel;
                    source2 = new Binding();
                    source2.Path = "Product";
                    (productLabel = new Label()).SetValue(Grid.ColumnProperty, 1);
                    productLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
                    productLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                    productLabel.SetBinding(Label.TextProperty, source2);
                    Binding source3;
                    Label quantityLabel;
                    source3 = new Binding();
                    source3.Path = "Quantity";
                    (quantityLabel = new Label()).SetValue(Grid.ColumnProperty, 2);
                    quantityLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
                    quantityLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                    quantityLabel.SetBinding(Label.TextProperty, source3);
                    Grid mainGrid;
                    (mainGrid = new Grid()).SetValue(Grid.ColumnSpacingProperty, 0.0);
                    mainGrid.ColumnDefinitions.Add(columnDefinition);
                    mainGrid.ColumnDefinitions.Add(columnDefinition2);
                    mainGrid.ColumnDefinitions.Add(columnDefinition3);
                    mainGrid.Children.Add(dateLabel);
                    mainGrid.Children.Add(productLabel);
                    mainGrid.Children.Add(quantityLabel);
                    ContentView contentView;
                    (contentView = new ContentView()).SetValue(ContentView.ContentProperty, mainGrid);
                    ViewCell viewCell = new ViewCell();
                    // A separate NameScope per cell keeps lookups by name inside that one row.
                    NameScope.SetNameScope(viewCell, new NameScope());
                    viewCell.View = contentView;
                    return viewCell;
                }
            }
        }

        private sealed class LinksTemplate
        {
            internal object[] parentValues;

            internal HomePage root;

            public LinksTemplate()
            {
            }

            /// <summary>
            /// Builds a shadowed card holding a "Links" title over a list of links, and wires the
            /// inner list to handlers on root.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The first row is Auto, so it is only as tall as the title; the second row is *
                // and takes whatever height is left for the list.
                RowDefinition rowDefinition;
                RowDefinition rowDefinition2;
                (rowDefinition = new RowDefinition()).SetValue(
                    RowDefinition.HeightProperty,
                    new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                );
                (rowDefinition2 = new RowDefinition()).SetValue(
                    RowDefinition.HeightProperty,
                    new GridLengthTypeConverter().ConvertFromInvariantString("*")
                );

                ViewCell viewCell = new ViewCell();
                NameScope nameScope = new NameScope();
                NameScope.SetNameScope(viewCell, nameScope);

                Label label;
                (label = new Label()).SetValue(Grid.RowProperty, 0);
                // SetDynamicResource looks the style up by key in resources, and the label picks
                // up the new style if that resource is later replaced.
                label.SetDynamicResource(VisualElement.StyleProperty, "hubComponentTitleLabelStyle");
                label.SetValue(Label.TextProperty, "Links");

                // With RecycleElement, cells are reused as rows scroll, so each LinkRowTemplate
                // cell gets a new item through rebinding instead of being rebuilt.
                ListView listView = new ListView(ListViewCachingStrategy.RecycleElement);
                ((INameScope)nameScope).RegisterName("LinksList", listView);
                if (listView.StyleId == null)
                {
                    listView.StyleId = "LinksList";
                }

                listView.SetValue(Grid.RowProperty, 1);
                listView.SetValue(View.MarginProperty, new Thickness(0.0));
                listView.SetValue(View.VerticalOptionsProperty, LayoutOptions.StartAndExpand);
                listView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
                // Every link row gets the same fixed height of 50.
                listView.SetValue(ListView.RowHeightProperty, 50);
                listView.SetValue(ListView.SeparatorVisibilityProperty, SeparatorVisibility.None);

                Binding source = new Binding();
                // Resolves against the card's BindingContext, so that context must expose a Data
                // property whose Links property holds the items.
                source.Path = "Data.Links";
                listView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, source);
                // Both handlers belong to root, so root must not be null when this runs, or
                // creating the delegates throws.
                listView.ItemSelected += this.root.ClearListItemSelection;
                listView.ItemTapped += this.root.LinksList_LinkTapped;
                // The new LinkRowTemplate's LoadDataTemplate becomes the factory the list calls
                // for each row cell it creates; root is copied into it when this card is built.
                DataTemplate dataTemplate = new DataTemplate(new LinkRowTemplate
                {
                    root = this.root
                }.LoadDataTemplate);
                listView.SetValue(ItemsView<Cell>.ItemTemplateProperty, dataTemplate);

                Grid grid = new Grid();
                grid.RowDefinitions.Add(rowDefinition);
                grid.RowDefinitions.Add(rowDefinition2);
                grid.Children.Add(label);
                grid.Children.Add(listView);

                // The frame draws the shadowed card, and the ContentView around it adds 2 units of
                // padding on every side.
                Frame frame = new Frame();
                frame.SetValue(Frame.HasShadowProperty, true);
                frame.SetValue(ContentView.ContentProperty, grid);

                ContentView contentView = new ContentView();
                contentView.SetValue(Layout.PaddingProperty, new Thickness(2.0));
                contentView.SetValue(ContentView.ContentProperty, frame);

                viewCell.View = contentView;

                return viewCell;
            }

            internal sealed class LinkRowTemplate
            {
                internal object[] parentValues;

                internal HomePage root;

                public LinkRowTemplate()
                {
                }

                /// <summary>
                /// Builds one link row: a single label whose Text is bound to the item's
                /// DisplayName.
                /// </summary>
                internal object LoadDataTemplate()
                {
                    ViewCell viewCell = new ViewCell();
                    NameScope.SetNameScope(viewCell, new NameScope());

                    Label label = new Label();
                    label.SetValue(Grid.ColumnProperty, 0);
                    label.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
                    label.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                    // The label takes its look from the "linkLabelStyle" resource and follows it
                    // if that resource changes.
                    label.SetDynamicResource(VisualElement.StyleProperty, "linkLabelStyle");

                    Binding source = new Binding();
                    source.Path = "DisplayName";
                    label.SetBinding(Label.TextProperty, source);

                    ContentView contentView = new ContentView();
                    contentView.SetValue(ContentView.ContentProperty, label);

                    viewCell.View = contentView;
                    return viewCell;
                }
            }
        }

        private sealed partial class EmptyTemplate
        {
            /// <summary>
            /// The class is partial; the part shown here holds only the parentValues and root
            /// fields and an empty constructor.
            /// </summary>
            internal object[] parentValues;

            internal HomePage root;

            public EmptyTemplate()
            {
            }
        }
    }
}
