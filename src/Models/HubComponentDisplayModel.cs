/*
 * Defines the base display model for hub page components, which holds an id and a display order.
 * Two components build on it: a CMS page that holds body text, and a points summary. The points
 * summary carries display flags, labels, template content and the earned, redeemed and available
 * points.
 */
using Newtonsoft.Json;
using FendaRex.Solmeza.Constants;
using Microcharts;
using FendaRex.Solmeza.Helpers;
using Xamarin.Essentials;
using Plugin.Multilingual;

namespace FendaRex.Solmeza.Models
{
    public class HubComponentDisplayModel 
    {
        /// <summary>
        /// The defaults mark a component not yet filled: an empty Id and a DisplayOrder of -1.
        /// </summary>
        public HubComponentDisplayModel()
        {
            Id = string.Empty;
            DisplayOrder = -1;
        }

        public string Id { get; set; }
        public long DisplayOrder { get; set; }
    }


    public class CmsPageDisplayModel : HubComponentDisplayModel
    {

        public string Body { get; set; }
    }


    public partial class PointsSummaryDisplayModel : HubComponentDisplayModel
    {
        public string Name { get; set; }

        public bool IsToDisplayAvaliableBalance { get; set; }

        public bool IsToDisplayEarnedPoints { get; set; }

        public bool IsToDisplayRedemeedPoints { get; set; }

        public string DisplayName { get; set; }

        public string Culture { get; set; }

        /// <summary>
        /// These JSON keys differ from the C# names. Properties without an attribute are matched by
        /// their own names.
        /// </summary>
        [JsonProperty("avaliableBalanceLabel")]
        public string AvaliableBalanceLable { get; set; }

        /// <summary>
        /// Typed object, so a label that is null or not a string is kept as given.
        /// </summary>
        [JsonProperty("earnedPointsLabel")]
        public object EarnedPointLable { get; set; }

        [JsonProperty("redemeedPointsLabel")]
        public object RedeemedPointsLable { get; set; }

        [JsonProperty("htmlContent")]
        public object TempliateContent { get; set; }

        public bool displayContent { get; set; }

        public string pointsStatementLink { get; set; }

        public bool pointsStatement { get; set; }
        /// <summary>
        /// The points are held as display text, not as numbers.
        /// </summary>
        public string EarnedPoints { get; set; }
        public string RedeemedPoints { get; set; }
        public string AvailablePoints { get; set; }
    }
}
