using System;
using Xamarin.Forms;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : ContentPage, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Builds the row template for a list: the factory runs once per created cell, and every
        /// binding path resolves against that row's data item.
        /// </summary>
        DataTemplate CreateTargetLevelTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                // The converter is looked up inside the factory, so a missing resource key throws
                // each time a cell is built, not when the template is created.
                grid.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("IsSelected", BindingMode.TwoWay, (IValueConverter)FindStaticResource("isWinnerToBgColorConverter")));

                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                // The third column's width comes from isMinimumQualifier through a converter, so
                // this column can shrink or grow per row.
                var qualifierColumn = new ColumnDefinition();
                qualifierColumn.SetBinding(ColumnDefinition.WidthProperty,
                    new Binding("isMinimumQualifier", BindingMode.TwoWay, (IValueConverter)FindStaticResource("ValueToVisibilityConverter")));
                grid.ColumnDefinitions.Add(qualifierColumn);
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                // Places a centred label in the given column and binds its text to the given path
                // on the row item.
                Label CreateCellLabel(int column, string path)
                {
                    var label = new Label
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    Grid.SetColumn(label, column);
                    label.SetBinding(Label.TextProperty, new Binding(path));
                    return label;
                }

                grid.Children.Add(CreateCellLabel(0, "TargetLevel"));
                grid.Children.Add(CreateCellLabel(1, "Target"));
                var minimumQualifierLabel = CreateCellLabel(2, "MQTarget");
                // The label's visibility is also bound to isMinimumQualifier, so it follows the
                // same flag as its column's width.
                minimumQualifierLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("isMinimumQualifier"));
                grid.Children.Add(minimumQualifierLabel);
                grid.Children.Add(CreateCellLabel(3, "Points"));

                return new ViewCell { View = new ContentView { Content = grid } };
            });
        }

        /// <summary>
        /// Searches the page's resources first, so a page key shadows an application key of the
        /// same name; throws if neither has it.
        /// </summary>
        object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new InvalidOperationException($"StaticResource not found for key {key}");
        }
    }
}
