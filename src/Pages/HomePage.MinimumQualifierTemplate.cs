/*
 * Builds a list cell template in which each item is shown as one padded row of five centered
 * labels bound to the item's properties, and the row is hidden when the item's
 * IsMinimumQualifierEnabled value is false.
 */
using System.ComponentModel;

using FendaRex.Solmeza.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.LatestVersion;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : ContentPage, INotifyPropertyChanged
    {
        private static DataTemplate CreateMinimumQualifierTemplate()
        {
            // The factory runs for each cell the list creates, so every cell gets its own grid and
            // labels, and their bindings resolve against that cell's item.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(10d) };
                grid.SetBinding(VisualElement.IsVisibleProperty, "IsMinimumQualifierEnabled");
                // Default column definitions are star-sized, so the five columns split the row
                // width equally.
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());

                // Column indexes 0 to 4 match the five columns one to one. A path the item lacks
                // leaves that label blank.
                grid.Children.Add(CreateMinimumQualifierLabel(0, "UserName"));
                grid.Children.Add(CreateMinimumQualifierLabel(1, "DisplayTarget"));
                grid.Children.Add(CreateMinimumQualifierLabel(2, "DisplayAchived"));
                grid.Children.Add(CreateMinimumQualifierLabel(3, "DisplayMQTarget"));
                grid.Children.Add(CreateMinimumQualifierLabel(4, "DisplayMQAchieved"));

                return new ViewCell { View = grid };
            });
        }

        private static Label CreateMinimumQualifierLabel(int column, string path)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12d
            };
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, column);
            // The string path is resolved at runtime, so a renamed item property is not caught
            // when the code is compiled.
            label.SetBinding(Label.TextProperty, path);
            return label;
        }
    }
}
