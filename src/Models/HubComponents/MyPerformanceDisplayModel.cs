/*
 * Models the My Performance hub component as a base that carries a group id, with two variants.
 * The pie chart variant holds achievement, a percentage, one level with its target and reward,
 * period dates as text, a section title and a chart. The infographic variant holds achievement,
 * dates, a chart and a collection of level targets. Each overrides ToString with a fixed label.
 */
using Microcharts;
using SkiaSharp;
using FendaRex.Solmeza.Constants;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace FendaRex.Solmeza.Models
{
    public partial class MyPerformanceDisplayModel : HubComponentDisplayModel
    {
        public long GroupId { get; set; }

        public override string ToString()
        {
            return "My Performance component";
        }
    }


    public class MyPerformancePieChartDisplayModel : MyPerformanceDisplayModel
    {
        public long Achieved { get; set; }
        /// <summary>
        /// PerfPercentage is a decimal; PerfPercentageDisplay is separate text that nothing here
        /// derives from it.
        /// </summary>
        public decimal PerfPercentage { get; set; }

        public string PerfPercentageDisplay { get; set; }

        public string StartDate_AsString { get; set; }
        public string EndDate_AsString { get; set; }

        public string LastUpdatedDate_AsString { get; set; }

        /// <summary>
        /// This variant holds a single Level, Target and Reward, while the infographic holds a list
        /// of MyPerformanceTarget with the same three fields.
        /// </summary>
        public long Level { get; set; }

        public long Target { get; set; }

        public long Reward { get; set; }

        public Chart Chart { get; set; }
        public string SectionTitle { get; set; }

        public MyPerformancePieChartDisplayModel()
        {
            PerfPercentage = decimal.Zero;
        }

        public override string ToString()
        {
            return "My Performance pie chart component";
        }
    }

    public class MyPerformanceInfographicDisplayModel : MyPerformanceDisplayModel
    {
        public long Achieved { get; set; }
        
        /// <summary>
        /// Gets or sets the start date, in string format.
        /// </summary>
        public string StartDate_AsString { get; set; }

        /// <summary>
        /// Gets or sets the end date, in string format.
        /// </summary>
        public string EndDate_AsString { get; set; }

        /// <summary>
        /// Gets or sets the last updated date, in string format.
        /// </summary>
        public string LastUpdatedDate_AsString { get; set; }
        
        public Chart Chart { get; set; }
        
        /// <summary>
        /// Not initialised; it stays null until assigned.
        /// </summary>
        public ObservableCollection<MyPerformanceTarget> Targets { get; set; }

        public override string ToString()
        {
            return "My Performance infographic component";
        }
    }

    /// <summary>
    /// It has the same three fields as the pie chart's single tier, one instance per level.
    /// </summary>
    public class MyPerformanceTarget
    {
        public long Level { get; set; }

        public long Target { get; set; }

        public long Reward { get; set; }
    }
}
