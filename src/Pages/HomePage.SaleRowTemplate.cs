/*
 * Builds the data template for rows of the sales list and keeps a list of bar chart entries on the
 * page. The template's factory creates a three-column grid per row, with each column holding a
 * centered label bound to one property of the row's item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FendaRex.Solmeza.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts with two fixed entries, type1 at 5000 points and type2 at 5005.
        /// </summary>
        List<BarChartEntry> chartEntries = new List<BarChartEntry>()
        {
            new BarChartEntry { ProductType = "type1", Points = 5000, DateOfSale = new DateTime(1995, 2, 10) },
            new BarChartEntry { ProductType = "type2", Points = 5005, DateOfSale = new DateTime(1995, 1, 10) },
        };

        // Row of the sales list: product, date of sale and points, each centered in its column.
        DataTemplate CreateSaleRowTemplate()
        {
            // The factory runs for each cell the list creates, so every row gets its own grid and
            // labels.
            return new DataTemplate(() =>
            {
                var rowGrid = new Grid();
                // Star weights 1:2:1 give the date column half the width; a 400-unit row splits
                // into 100, 200 and 100.
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                Label CenteredLabel(string bindingPath, int column)
                {
                    var label = new Label
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    Grid.SetColumn(label, column);
                    // The binding has no source, so the path resolves against the row's inherited
                    // binding context.
                    label.SetBinding(Label.TextProperty, new Binding(bindingPath));
                    return label;
                }

                rowGrid.Children.Add(CenteredLabel("Product", 0));
                rowGrid.Children.Add(CenteredLabel("DateOfSale_OnlyDateAsString", 1));
                rowGrid.Children.Add(CenteredLabel("Points", 2));

                return new ViewCell
                {
                    View = new ContentView { Content = rowGrid }
                };
            });
        }
    }
}
