/*
 * Models the goal quest hub component. Reward targets sit in RewardsData and a second target set
 * in MQData; both are GoalQuestData, with selection dates, achievement and a list of GoalQuestItem
 * tiers. Two charts, two percentages and several visibility flags drive the view. The constructor
 * gives both sets empty collections so bindings find lists before data arrives.
 */
using Microcharts;
using SkiaSharp;
using FendaRex.Solmeza.Constants;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using FendaRex.Solmeza.Helpers;
using Xamarin.Essentials;
using Plugin.Multilingual;

namespace FendaRex.Solmeza.Models
{
    public partial class GoalQuestDisplayModel : HubComponentDisplayModel
    {
        public long GroupId { get; set; }
        public bool IsGoalQuestPreviousVisible { get; set; }
        public bool IsGoalQuestNextVisible { get; set; }
        /// <summary>
        /// RewardsData and MQData share one shape, and each keeps its own Rewards collection.
        /// </summary>
        public GoalQuestData RewardsData { get; set; }
        public GoalQuestData MQData { get; set; }
        public Chart Chart { get; set; }
        public Chart MinimumQualifierChart { get; set; }
        /// <summary>
        /// isMinimumQualifier exists on the display model, on GoalQuestData and on each
        /// GoalQuestItem. Each is set on its own.
        /// </summary>
        public bool isMinimumQualifier { get; set; }
        public bool InfoGraphicStatus { get; set; }
        public bool ListViewStatus { get; set; }
        /// <summary>
        /// GoalPercentage is a decimal; GQPercentShow is separate text that nothing here derives
        /// from it.
        /// </summary>
        public decimal GoalPercentage { get; set; }
        public string GQPercentShow { get; set; }
        public decimal MQGoalPercentage { get; set; }
        public bool isMQConfigured { get; set; }

        public GoalQuestDisplayModel()
        {
            GroupId = AppConstants.GroupId.Invalid;
            RewardsData = new GoalQuestData() { Rewards = new ObservableCollection<GoalQuestItem>() };
            MQData = new GoalQuestData() { Rewards = new ObservableCollection<GoalQuestItem>() };
        }

        public override string ToString()
        {
            return "Goal Quest component";
        }
    }

    public class GoalQuestData
    {
        public string GoalSelectionStartDate { get; set; }
        public string GoalSelectionEndDate { get; set; }
        /// <summary>
        /// Nullable: null means no value was supplied, which differs from zero.
        /// </summary>
        public long? Achievement { get; set; }
        public bool isMinimumQualifier { get; set; }
        public long? MinimumQualifierAchieved { get; set; }
        public string MQEndDate { get; set; }
        public ObservableCollection<GoalQuestItem> Rewards { get; set; }
        public long? MinimumQualifierList { get; set; }
    }


    public class GoalQuestItem
    {
        /// <summary>
        /// TargetLevel, Target and Points describe one tier.
        /// </summary>
        public long TargetLevel { get; set; }
        public long Target { get; set; }
        public long Points { get; set; }
        public string Id { get; set; }

        /// <summary>
        /// Returns wethe target has been selected by the user. 
        /// </summary>
        public bool IsSelected { get; set; }
        /// <summary>
        /// This is text, unlike the numeric Target.
        /// </summary>
        public string MQTarget { get; set; }
        public bool isMinimumQualifier { get; set; }
    }
}
