/*
 * Builds the row template for a list of users, where each row is a three-column grid of centered
 * small labels showing a user's name, target and achieved values. The template's factory calls the
 * label helper once per column, passing a binding path and a column index.
 */
using FendaRex.Solmeza.Models;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : ContentPage, INotifyPropertyChanged
    {
        private static DataTemplate CreateUserTargetTemplate()
        {
            // The lambda runs each time a row is created, so every row gets its own grid and
            // labels rather than sharing one set of views.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(10d) };
                // Default column definitions are star-sized, so the three columns split the row
                // width equally.
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());

                grid.Children.Add(CreateUserTargetLabel("UserName", 0));
                grid.Children.Add(CreateUserTargetLabel("DisplayTarget", 1));
                grid.Children.Add(CreateUserTargetLabel("DisplayAchived", 2));

                return new ViewCell { View = grid };
            });
        }

        private static Label CreateUserTargetLabel(string bindingPath, int column)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12d
            };
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, column);
            // The path resolves against each row's BindingContext, which is the list item that row
            // shows.
            label.SetBinding(Label.TextProperty, new Binding(bindingPath));
            return label;
        }
    }
}
