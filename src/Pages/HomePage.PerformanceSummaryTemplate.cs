/*
 * Builds the list-cell template for a performance summary card. The card shows a centered title
 * bound to SectionTitle, then a chart with a bold percentage label bound to PerfPercentageDisplay
 * laid over it, all inside a shadowed frame. The chart has no binding of its own and is fed
 * through ChartView_BindingContextChanged.
 */
using System;
using Xamarin.Forms;
using FendaRex.Solmeza.Models;
using System.ComponentModel;
using Microcharts;
using Microcharts.Forms;
using drawing = System.Drawing;
using SkiaSharp;
using Plugin.FilePicker;
using Xamarin.Essentials;
using Plugin.LatestVersion;

using Com.OneSignal;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : INotifyPropertyChanged
    {
        #region Constructors

        #endregion

        #region Templates

        private DataTemplate CreatePerformanceSummaryTemplate()
        {
            // The factory runs once for each cell created, so every cell gets its own controls and
            // its own handler subscription.
            return new DataTemplate(() =>
            {
                var headerLabel = new Label
                {
                    StyleId = "PerformanceHeaderLabel"
                };
                headerLabel.SetDynamicResource(VisualElement.StyleProperty, "hubComponentTitleLabelStyle");
                // Bindings resolve against the cell's item, which the cell passes down to every
                // child.
                headerLabel.SetBinding(Label.TextProperty, "SectionTitle");
                headerLabel.HorizontalOptions = LayoutOptions.Center;
                headerLabel.VerticalOptions = LayoutOptions.Start;

                var chartView = new ChartView
                {
                    HeightRequest = 300,
                    Margin = new Thickness(16)
                };
                // The handler fires whenever the cell's item is set or replaced, so chart content
                // must be supplied there.
                chartView.BindingContextChanged += ChartView_BindingContextChanged;

                var percentageLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                percentageLabel.SetBinding(Label.TextProperty, "PerfPercentageDisplay");
                percentageLabel.FontAttributes = FontAttributes.Bold;

                // Both children sit in the default single row and column, so the percentage is
                // drawn centered over the chart, on top because it is added last.
                var chartGrid = new Grid();
                chartGrid.Children.Add(chartView);
                chartGrid.Children.Add(percentageLabel);

                var contentStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };
                contentStack.Children.Add(headerLabel);
                contentStack.Children.Add(chartGrid);

                var cardFrame = new Frame
                {
                    HasShadow = true,
                    Content = contentStack
                };

                var container = new ContentView
                {
                    Padding = new Thickness(2),
                    Content = cardFrame
                };

                // Wrapping the view in a ViewCell is needed for list-based templates.
                return new ViewCell
                {
                    View = container
                };
            });
        }

        #endregion
    }
}
