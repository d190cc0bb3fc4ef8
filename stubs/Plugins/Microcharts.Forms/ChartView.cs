// Stand-in for Microcharts.Forms: the view that shows a chart; the host prints its entries.
using System.Collections.Generic;
using System.Globalization;
using Microcharts;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Microcharts.Forms
{
    public class ChartView : SKCanvasView, IHostText
    {
        /// <summary>
        /// Setting Chart triggers no redraw in this stub, unlike Microcharts.Forms, which
        /// invalidates its canvas when the chart changes.
        /// </summary>
        public static readonly BindableProperty ChartProperty =
            BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView));

        public Chart Chart
        {
            get { return (Chart)GetValue(ChartProperty); }
            set { SetValue(ChartProperty, value); }
        }

        // "chart: label value, label value, ..." (an entry without labels shows its value)
        public string HostText
        {
            get
            {
                var parts = new List<string>();
                if (Chart?.Entries != null)
                {
                    foreach (ChartEntry entry in Chart.Entries)
                    {
                        if (entry == null)
                        {
                            continue;
                        }
                        string value = entry.ValueLabel ?? entry.Value.ToString(CultureInfo.InvariantCulture);
                        parts.Add(string.IsNullOrEmpty(entry.Label) ? value : entry.Label + " " + value);
                    }
                }
                return "chart: " + string.Join(", ", parts);
            }
        }
    }
}
