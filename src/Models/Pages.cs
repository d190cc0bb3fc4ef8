/*
 * Maps hub page JSON: a page has an id, a title and a list of components, each with position,
 * size, type, data and an optional group id. Unlike most models here, the hub page keys are
 * PascalCase. A component can also carry a points summary in dataPoint. That summary's data
 * repeats the label and flag fields of PointsSummaryDisplayModel.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FendaRex.Solmeza.Models
{
    public partial class HomePageData
    {
        /// <summary>
        /// HomePageData keeps camelCase keys, unlike the PascalCase hub page types below.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("pageName")]
        public string PageName { get; set; }
    }

    public partial class HubPageData
    {
        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("Title")]
        public string Title { get; set; }

        [JsonProperty("Components")]
        public List<Component> Components { get; set; }
    }

    public partial class Component
    {
        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("DisplayOrder")]
        public long DisplayOrder { get; set; }

        [JsonProperty("Width")]
        public long Width { get; set; }

        [JsonProperty("Height")]
        public long Height { get; set; }

        [JsonProperty("Type")]
        public string Type { get; set; }

        [JsonProperty("Data")]
        public ComponentData Data { get; set; }
        
        /// <summary>
        /// With no attribute, Newtonsoft matches this to a JSON key by its own name, ignoring case.
        /// </summary>
        public ComponentPointsSummary dataPoint { get; set; }

        /// <summary>
        /// Nullable, so a component without a group stays null rather than 0.
        /// </summary>
        [JsonProperty("GroupId")]
        public long? GroupId { get; set; }

    }
    
    public class PointsSummaryDataPoints {

        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsToDisplayAvaliableBalance { get; set; }

        public bool IsToDisplayEarnedPoints { get; set; }

        public bool IsToDisplayRedemeedPoints { get; set; }

        public string DisplayName { get; set; }

        public string Culture { get; set; }

        public string AvaliableBalanceLable { get; set; }

        public object EarnedPointLable { get; set; }

        public object RedeemedPointsLable { get; set; }

        public object TempliateContent { get; set; }

        public bool displayContent { get; set; }

    }
    public class ComponentPointsSummary
    {

        public string Id { get; set; }
       
        public string Type { get; set; }

        public PointsSummaryDataPoints Data { get; set; }

        /// <summary>
        /// This is an int here, whereas Component uses long for DisplayOrder and long? for GroupId.
        /// </summary>
        public int DisplayOrder { get; set; }

        /// <summary>
        /// Not nullable, so a missing value reads as 0.
        /// </summary>
        public int GroupId { get; set; }
    
    }
}
