// Stand-in for Microcharts: charts as lists of entries (ChartView prints them; nothing is drawn).
using System.Collections.Generic;
using SkiaSharp;

namespace Microcharts
{
    public abstract class Chart
    {
        public IEnumerable<ChartEntry> Entries { get; set; }
    }

    public class BarChart : Chart
    {
    }

    public class RadialGaugeChart : Chart
    {
    }

    public class ChartEntry
    {
        public ChartEntry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public string Label { get; set; }

        public string ValueLabel { get; set; }

        public SKColor Color { get; set; }
    }

    // Microcharts 0.x named the entry type Entry; the app uses both names.
    public class Entry : ChartEntry
    {
        public Entry(float value) : base(value)
        {
        }
    }
}
