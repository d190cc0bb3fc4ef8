/*
 * Shows a report screen with two bar charts and a from/to date range. Each time the page appears,
 * ShowBarchart turns fixed sample data into Microcharts entries and assigns them to chartView and
 * chartView1. Picking a from date enables the to picker and limits it to at most a week starting
 * on that date, never past today. The back button goes to the home page instead of the default
 * back behaviour.
 */
using System;
using System.Collections.Generic;
using FendaRex.Solmeza.Models;
using Microcharts;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Entry = Microcharts.Entry;
using LayoutOptions = Xamarin.Forms.LayoutOptions;
using Thickness = Xamarin.Forms.Thickness;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportPage : ContentPage
    {
        public ReportPage()
        {
            InitializeComponent();
            // The from date can be any day from one year ago up to now.
            FromDatePicker.MinimumDate = DateTime.Now.AddYears(-1);
            FromDatePicker.MaximumDate = DateTime.Now;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so only the home-page navigation
            // runs.
            App.Current.HomePage();
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The charts are rebuilt every time the page appears, not just once when the page is
            // constructed.
            ShowBarchart();
        }

        public void ShowBarchart()
        {
            var barchartdata = new List<SalesReportModel>();
            var item1 = new SalesReportModel
            {
                veryActiveUserSalesCount = 25,
                activeUserSalesCount = 20,
                moderateActiveUserSalesCount = 30,
                notActiveUserSalesCount = 10,
                othersSalesCount = 23,
                xAxisDisplayText = "Jan 14",
            };
            var item2 = new SalesReportModel
            {
                veryActiveUserSalesCount = 250,
                activeUserSalesCount = 200,
                moderateActiveUserSalesCount = 300,
                notActiveUserSalesCount = 100,
                othersSalesCount = 230,
                xAxisDisplayText = "Jan 24",

            };
            barchartdata.Add(item1);
            barchartdata.Add(item2);


            // The array length has to match the number of items added above, because each loop
            // pass fills the next slot by index.
            var barchartentries = new Entry[2];
            int i = 0;
            foreach (var item in barchartdata)
            {
                // Each bar's height is the sum of the five sales counts. For the first item,
                // 25+20+30+10+23 gives 108; for the second it gives 1080.
                item.TotalSalesCount = item.veryActiveUserSalesCount + item.activeUserSalesCount + item.moderateActiveUserSalesCount + item.notActiveUserSalesCount + item.othersSalesCount;
                var barentry = new Entry(item.TotalSalesCount)
                {
                    Label = item.xAxisDisplayText,
                    ValueLabel = item.TotalSalesCount.ToString(),
                    Color = SKColor.Parse("#87ceeb")
                };
                barchartentries[i] = barentry;
                i++;
            }

            var barchart = new BarChart
            {
                Entries = barchartentries,

            };
            chartView.Chart = barchart;


            var barchartentries1 = new Entry[2];




            var barchartdata1 = new List<TotalPointsAwardedReport>();
            var item3 = new TotalPointsAwardedReport
            {
                totalIssuedPoints = 16,
                xAxisDisplayText = "20",

            };
            var item4 = new TotalPointsAwardedReport
            {
                totalIssuedPoints = 25,
                xAxisDisplayText = "60",
            };
            barchartdata1.Add(item3);
            barchartdata1.Add(item4);



            int j = 0;
            foreach (var item in barchartdata1)
            {
                // Each bar shows the issued points and takes its x-axis label from
                // xAxisDisplayText. For example, the first bar has a height of 16 and sits above
                // "20".
                var barentry = new Entry(item.totalIssuedPoints)
                {
                    Label = item.xAxisDisplayText,
                    ValueLabel = item.totalIssuedPoints.ToString(),
                    Color = SKColor.Parse("#87ceeb")
                };
                barchartentries1[j] = barentry;
                j++;
            }

            var barchart1 = new BarChart
            {
                Entries = barchartentries1
            };
            chartView1.Chart = barchart1;


        }

        private void FromDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            ToDatePicker.IsEnabled = true;
            // Widening the bounds first means the new minimum is never set while a narrower
            // maximum from an earlier selection is still in place.
            ToDatePicker.MinimumDate = DateTime.Now.AddYears(-1);
            ToDatePicker.MaximumDate = DateTime.Now;
            ToDatePicker.MinimumDate = e.NewDate;
            //Setting To Date = From Date + 6  i.e. For a week range
            var maximumToDate = e.NewDate.AddDays(6);

            //if the date goes ahead of todays date then cap it at today
            if (maximumToDate > DateTime.Now)
            {
                // For example, a from date three days ago gives a maximum three days in the
                // future, so today is used instead.
                ToDatePicker.MaximumDate = DateTime.Now;
                ToDatePicker.MinimumDate = e.NewDate;
                return;
            }
                

            // For example, a from date ten days ago allows a to date from that day through four
            // days ago.
            ToDatePicker.MinimumDate = e.NewDate;
            ToDatePicker.MaximumDate = maximumToDate;





        }
    }
}
