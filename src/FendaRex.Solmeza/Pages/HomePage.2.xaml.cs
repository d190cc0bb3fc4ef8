using System;
using Xamarin.Forms;
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.ViewModels;
using FendaRex.Solmeza.Helpers;
using FendaRex.Solmeza.Services;
using System.ComponentModel;
using Microcharts;
using Microcharts.Forms;
using drawing = System.Drawing;
using SkiaSharp;
using AppResources = FendaRex.Solmeza.Helpers.AppStrings;
using Plugin.FilePicker;
using Xamarin.Essentials;
using Plugin.LatestVersion;

using Com.OneSignal;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : INotifyPropertyChanged
    {
        #region Constructors

        public HomePage()
        {
            try
            {
                
                BindingContext = new HomePageViewModel();

                InitializeComponent();

                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    serviceDelivery.IsVisible = false;
                    RewardsDelivery.Margin = new Thickness(8, -8, 8, 8);
                    Chart_Frame.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                AppLogger.RecordAppMethodError(this.GetType().Name, nameof(HomePage), ex.StackTrace, ex.Message);
            }
        }

        #endregion

        #region Templates

        private DataTemplate CreatePerformanceSummaryTemplate()
        {
            return new DataTemplate(() =>
            {
                var headerLabel = new Label
                {
                    StyleId = "PerformanceHeaderLabel"
                };
                headerLabel.SetDynamicResource(VisualElement.StyleProperty, "hubComponentTitleLabelStyle");
                headerLabel.SetBinding(Label.TextProperty, "SectionTitle");
                headerLabel.HorizontalOptions = LayoutOptions.Center;
                headerLabel.VerticalOptions = LayoutOptions.Start;

                var chartView = new ChartView
                {
                    HeightRequest = 300,
                    Margin = new Thickness(16)
                };
                chartView.BindingContextChanged += ChartView_BindingContextChanged;

                var percentageLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                percentageLabel.SetBinding(Label.TextProperty, "PerfPercentageDisplay");
                percentageLabel.FontAttributes = FontAttributes.Bold;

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

                return new ViewCell
                {
                    View = container
                };
            });
        }

        #endregion
    }
}
