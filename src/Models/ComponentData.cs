/*
 * Defines the Json.NET shapes for a page component payload. ComponentData is one flat class that
 * holds the fields of several component kinds at once: league, summary, HTML, goal statistics and
 * points summary. Any key missing from a given payload leaves its property null, zero or false.
 * The other classes describe the entries nested in those fields, such as articles, league rows,
 * claimable sale items and their attributes, rewards, target tiers and links. The two participant
 * classes turn nullable numbers into display strings that a view can bind without null checks.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FendaRex.Solmeza.Models
{
    /// <summary>
    /// Properties with JsonProperty read the exact key given. Properties without it, such as
    /// PointsSummaryData, NumberOfParticipants and NumberOfWinners, are still filled by Json.NET
    /// when a key matches the property name case-insensitively; otherwise they keep their initial
    /// values.
    /// </summary>
    public class ComponentData
    {
        [JsonProperty("LiveContent")]
        public string LiveContent { get; set; }

        [JsonProperty("Id")]
        public string Id { get; set; }
        [JsonProperty("DisplayType")]
        public string[] DisplayType { get; set; }
        /// <summary>
        /// ObservableCollection raises change events, so a bound list updates when entries are
        /// added or removed after deserialization.
        /// </summary>
        [JsonProperty("Articles")]
        public ObservableCollection<Article> Articles { get; set; }
        public PointsSummaryDataPoints PointsSummaryData { get; set; }
        [JsonProperty("Categories")]
        public ObservableCollection<ArticleCategory> Categories { get; set; }

        /***
         * 
         * Properties for League
         * 
         *
        ***/

        [JsonProperty("TextForAboveLeague")]
        public string TextForAboveLeague { get; set; }

        [JsonProperty("ManagerEarnedPoints")]
        public long ManagerEarnedPoints { get; set; }

        [JsonProperty("TextForBelowLeague")]
        public string TextForBelowLeague { get; set; }

        /// <summary>
        /// A nullable int or bool stays null when its key is absent, which lets readers tell "not
        /// sent" apart from 0 or false. The "= null" initializer only restates that default.
        /// </summary>
        [JsonProperty("QuantityOfPosition")]
        public int? QuantityOfPosition { get; set; } = null;

        /// <summary>
        /// Unlike QuantityOfPosition, this is a plain int starting at 0, so a missing value and an
        /// explicit zero look the same.
        /// </summary>
        public int NumberOfParticipants { get; set; } = 0;


        [JsonProperty("WinningPositions")]
        public int? WinningPositions { get; set; } = null;

        public int NumberOfWinners { get; set; } = 0;

        /// <summary>
        /// Each Show flag below is also nullable: null means the payload said nothing about that
        /// column, which differs from an explicit false.
        /// </summary>
        [JsonProperty("ShowParticipantColumn")]
        public bool? ShowParticipantColumn { get; set; } = null;

        [JsonProperty("ShowOrganisationNameColumn")]
        public bool? ShowOrganisationNameColumn { get; set; } = null;

        [JsonProperty("ShowOrganisationCodeColumn")]
        public bool? ShowOrganisationCodeColumn { get; set; } = null;

        [JsonProperty("ShowJobRoleColumn")]
        public bool? ShowJobRoleColumn { get; set; } = null;

        [JsonProperty("ShowRank")]
        public bool? ShowRank { get; set; } = null;

        [JsonProperty("ShowResult")]
        public bool? ShowResult { get; set; } = null;

        /// <summary>
        /// Each Item carries both league fields (Rank, Result, organisation, job role) and sale
        /// fields, so which ones are filled depends on the payload.
        /// </summary>
        [JsonProperty("Items")]
        public ObservableCollection<Item> Items { get; set; }

        /***
         * 
         * End for League
         * 
         *
        ***/

        /***
         * properties for Summary
        ***/
        [JsonProperty("Achieved")]
        public long? Achieved { get; set; } = null;
        /// <summary>
        /// Dates in this class arrive as raw strings and are not parsed here, so format and time
        /// zone handling fall to whoever reads them.
        /// </summary>
        [JsonProperty("StartDate")]
        public string StartDate { get; set; }
        [JsonProperty("EndDate")]
        public string EndDate { get; set; }
        [JsonProperty("LastUpdated")]
        public string LastUpdated { get; set; }
        /// <summary>
        /// Each Target entry pairs a level with a target value and a reward amount, all as longs.
        /// </summary>
        [JsonProperty("Targets")]
        public Target[] Targets { get; set; }
        [JsonProperty("WindowState")]
        public string WindowState { get; set; }
        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }
        /// <summary>
        /// SelectedRewards is a single Reward, while Rewards further down is an array of them.
        /// </summary>
        [JsonProperty("SelectedRewards")]
        public Reward SelectedRewards { get; set; } = null;
        [JsonProperty("ShowDetailedRewards")]
        public bool? ShowDetailedRewards { get; set; } = null;


        [JsonProperty("PromotionEndDate")]
        public string PromotionEndDate { get; set; }

        [JsonProperty("GoalSelectionStartDate")]
        public string GoalSelectionStartDate { get; set; }
        [JsonProperty("GoalSelectionEndDate")]
        public string GoalSelectionEndDate { get; set; }
        //Properties for SummaryMQ
        [JsonProperty("Achievement")]
        public long? Achievement { get; set; } = null;

        [JsonProperty("IsMinimumQualifier")]
        public bool IsMinimumQualifier { get; set; }

        [JsonProperty("MinimumQualifier")]
        public Reward MinimumQualifier { get; set; }


        /// <summary>
        /// The property is spelled MinimumQualifierAchived, while the JSON key is
        /// MinimumQualifierAchieved. Renaming the property keeps the wire format as long as the
        /// attribute stays.
        /// </summary>
        [JsonProperty("MinimumQualifierAchieved")]
        public long? MinimumQualifierAchived { get; set; } = null;
        /***
         * End for Summary
        ***/
        /***
        * Properties for HTML
        ***/

        [JsonProperty("HtmlContent")]
        public string HtmlContent { get; set; }
        [JsonProperty("Rewards")]
        public Reward[] Rewards { get; set; }
        [JsonProperty("Data")]
        public DataData Data { get; set; }
        [JsonProperty("CanClaim")]
        public bool? CanClaim { get; set; } = null;
        [JsonProperty("Instructions")]
        public string Instructions { get; set; }
        [JsonProperty("Name")]
        public string Name { get; set; }
        /// <summary>
        /// This key starts lowercase ("includedColumns"), unlike most keys in this class.
        /// </summary>
        [JsonProperty("includedColumns")]
        public List<IncludedColumn> IncludedColumns { get; set; } = null;

        /// <summary>
        /// DataItems are sale rows, each with a claim status, an attribute list and the
        /// CanBeClaimed, CanBeChallenged and CanBeResolved flags.
        /// </summary>
        [JsonProperty("DataItems")]
        public ItemElement[] DataItems { get; set; }
        [JsonProperty("Links")]
        public Link[] Links { get; set; }
        /***
      * End of HTML
      ***/

        /***
        * Properties for SummaryMQMic
        ***/
        [JsonProperty("GoalSelectedParticipantCount")]
        public int GoalSelectedParticipantCount { get; set; }
        [JsonProperty("GoalNotSelectedParticipantCount")]
        public int GoalNotSelectedParticipantCount { get; set; }
        [JsonProperty("GoalSelectionLastDate")]
        public string GoalSelectionLastDate { get; set; }
        [JsonProperty("ParticipantsAchievedTargetCount")]
        public int ParticipantsAchivedTargetCount { get; set; }
        [JsonProperty("ParticipantsNotAchievedTargetCount")]
        public int ParticipantsNotAchivedTargetCount { get; set; }
        [JsonProperty("PromotionLastDate")]
        public string PromotionLastDate { get; set; }

        [JsonProperty("MQLastDate")]
        public string MQLastDate { get; set; }
        /// <summary>
        /// CanSelectTarget and IsMinimumQualifierEnabled are plain bools, so an absent key reads as
        /// false rather than unknown.
        /// </summary>
        [JsonProperty("CanSelectTarget")]
        public bool CanSelectTarget { get; set; }
        [JsonProperty("IsMinimumQualifierEnabled")]
        public bool IsMinimumQualifierEnabled { get; set; }

        /// <summary>
        /// These lists default to null, not to empty lists, so check for null before iterating.
        /// </summary>
        [JsonProperty("ParticipantsGoalSelection")]
        public List<ParticipantsGoalSelection> ParticipantsGoalSelection { get; set; } = null;

        [JsonProperty("ParticipantGoalAchieved")]
        public List<ParticipantGoalAchived> ParticipantGoalAchieved { get; set; } = null;
        /***
         * End of SummaryMQMic
        ***/

        /***
         * Properties for Points Summary
        ***/
        [JsonProperty("IsToDisplayAvaliableBalance")]
        public bool IsToDisplayAvaliableBalance { get; set; }
        [JsonProperty("IsToDisplayEarnedPoints")]
        public bool IsToDisplayEarnedPoints { get; set; }
        [JsonProperty("IsToDisplayRedemeedPoints")]
        public bool IsToDisplayRedemeedPoints { get; set; }
        [JsonProperty("Culture")]
        public string Culture { get; set; }

        [JsonProperty("AvaliableBalanceLable")]
        public string AvaliableBalanceLable { get; set; }

        /// <summary>
        /// An object-typed property accepts whatever JSON value arrives (string, number or object),
        /// so readers must check its runtime type before use.
        /// </summary>
        [JsonProperty("EarnedPointLable")]
        public object EarnedPointLable { get; set; }

        [JsonProperty("RedeemedPointsLable")]
        public object RedeemedPointsLable { get; set; }

        [JsonProperty("TempliateContent")]
        public object TempliateContent { get; set; }

        /// <summary>
        /// These three use the lowercase JSON key as the C# name as well.
        /// </summary>
        [JsonProperty("displayContent")]
        public bool displayContent { get; set; }
        [JsonProperty("pointsStatement")]
        public bool pointsStatement { get; set; }
        [JsonProperty("pointsStatementLink")]
        public string pointsStatementLink { get; set; }

        /***
        * End of Points Summary
       ***/
    }


    /// <summary>
    /// Holds one participant's goal choice, and its Display properties turn the nullable targets
    /// into strings.
    /// </summary>
    public class ParticipantsGoalSelection
    {
        public Guid UserID { get; set; }
        public string UserName { get; set; }
        public int? Level { get; set; }

        public long? Target { get; set; }
        /// <summary>
        /// DefaultValue is component-model metadata only. The getter does not consult it, so a null
        /// Target yields "Not Selected".
        /// </summary>
        [System.ComponentModel.DefaultValue("N/A")]
        public string DisplayTarget 
        {
            get
            {
                // Example: a Target of 2500 gives "2500", and a null Target gives "Not Selected".
                if (Target == null)
                    return "Not Selected";
                else
                    return Target.ToString();
            } 
            // The empty setter discards whatever is assigned, so neither a DisplayTarget key in
            // JSON nor a two-way binding can change the text; it always follows Target.
            set { } 
        }
        public long? MQTarget { get; set; }

        [System.ComponentModel.DefaultValue("N/A")]
        public string DisplayMQTarget 
        {
            get
            {
                // Follows the same rule as DisplayTarget: a null MQTarget gives "Not Selected".
                if (MQTarget == null)
                    return "Not Selected";
                else
                    return MQTarget.ToString();
            } 
            set { } 
        }
    }

    /// <summary>
    /// Uses the same pattern for achievements, but the null text differs by property. A null Target
    /// gives "Not Selected", a null Achieved or MQAchieved gives "0", and a null MQTarget gives
    /// "N/A".
    /// </summary>
    public class ParticipantGoalAchived
    {
        public Guid UserID { get; set; }
        public string UserName { get; set; }

        public long? Target { get; set; }

        [System.ComponentModel.DefaultValue("N/A")]
        public string DisplayTarget
        {
            get
            {
                if (Target == null)
                    return "Not Selected";
                else
                    return Target.ToString();
            }
            set { }
        }


        public long? Achieved { get; set; }

        [System.ComponentModel.DefaultValue("N/A")]
        public string DisplayAchived
        {
            get
            {
                // Example: a null Achieved shows "0", the same as a real achievement of 0, so the
                // text alone cannot tell the two apart.
                if (Achieved == null)
                    return "0";
                else
                    return Achieved.ToString();
            }
            set { }
        }
        public long? MQTarget { get; set; }

        [System.ComponentModel.DefaultValue("N/A")]
        public string DisplayMQTarget
        {
            get
            {
                // Unlike DisplayMQTarget in ParticipantsGoalSelection, a null value here yields
                // "N/A".
                if (MQTarget == null)
                    return "N/A";
                else
                    return MQTarget.ToString();
            }
            set { }
        }


        public long? MQAchieved { get; set; }

        /// <summary>
        /// Has no DefaultValue attribute, but otherwise behaves like DisplayAchived: null gives
        /// "0".
        /// </summary>
        public string DisplayMQAchieved
        {
            get
            {
                if (MQAchieved == null)
                    return "0";
                else
                    return MQAchieved.ToString();
            }
            set { }
        }
    }


    public class Article
    {
        [JsonProperty("Id")]
        public string Id { get; set; }
        [JsonProperty("ArticleDate")]
        public string ArticleDate { get; set; }
        [JsonProperty("Title")]
        public string Title { get; set; }
        [JsonProperty("TeaserText")]
        public string TeaserText { get; set; }
        [JsonProperty("TeaserImage")]
        public string TeaserImage { get; set; }

    }
    /// <summary>
    /// Holds a sale count and a points total, both longs that read 0 when absent.
    /// </summary>
    public class DataData
    {
        [JsonProperty("NoOfSales")]
        public long NoOfSales { get; set; }

        [JsonProperty("Points")]
        public long Points { get; set; }
    }
    public class ItemElement
    {
        [JsonProperty("SaleId")]
        public string SaleId { get; set; }

        /// <summary>
        /// The claim status here uses the DataType shape: name, display name and a long index.
        /// </summary>
        [JsonProperty("ClaimStatus")]
        public DataType ClaimStatus { get; set; }

        [JsonProperty("DateOfStatusChange")]
        public DateTimeOffset? DateOfStatusChange { get; set; }

        /// <summary>
        /// Inside this namespace, Attribute refers to the model class below and not to
        /// System.Attribute, because types in the enclosing namespace are found before those
        /// brought in by using System.
        /// </summary>
        [JsonProperty("attributes")]
        public Attribute[] Attributes { get; set; }

        [JsonProperty("sellerId")]
        public string SellerId { get; set; }

        [JsonProperty("ProductId")]
        public string ProductId { get; set; }

        [JsonProperty("LastClaimById")]
        public object LastClaimById { get; set; }

        [JsonProperty("dateOfSale")]
        public DateTimeOffset? DateOfSale { get; set; }

        [JsonProperty("dateOfClaim")]
        public DateTimeOffset? DateOfClaim { get; set; }

        [JsonProperty("points")]
        public long? Points { get; set; }

        [JsonProperty("CanBeClaimed")]
        public bool CanBeClaimed { get; set; }
        [JsonProperty("CanBeChallenged")]
        public bool CanBeChallenged { get; set; }
        [JsonProperty("CanBeResolved")]
        public bool CanBeResolved { get; set; }
    }
    /// <summary>
    /// Holds one named value in two fields, ValueAsString and ValueAsDate, with DataType giving a
    /// name, display name and index.
    /// </summary>
    public class Attribute
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("dataType")]
        public DataType DataType { get; set; }

        [JsonProperty("valueAsString")]
        public string ValueAsString { get; set; }

        [JsonProperty("valueAsDate")]
        public DateTimeOffset? ValueAsDate { get; set; }

        [JsonProperty("attributeLocation")]
        public string AttributeLocation { get; set; }
    }
    public class DataType
    {
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("index")]
        public long Index { get; set; }
    }
    /// <summary>
    /// Serves as a league row (names, organisation, Rank, Result) and also carries sale and claim
    /// fields. Which fields are filled depends on the payload.
    /// </summary>
    public class Item
    {
        [JsonProperty("Email")]
        public string Email { get; set; }

        [JsonProperty("Username")]
        public string Username { get; set; }

        [JsonProperty("FirstName")]
        public string FirstName { get; set; }

        [JsonProperty("LastName")]
        public string LastName { get; set; }

        [JsonProperty("OrganisationCode")]
        public string OrganisationCode { get; set; }

        [JsonProperty("OrganisationName")]
        public string OrganisationName { get; set; }

        [JsonProperty("JobRole")]
        public string JobRole { get; set; }

        [JsonProperty("Rank")]
        public long? Rank { get; set; }

        [JsonProperty("Result")]
        public long? Result { get; set; }

        [JsonProperty("SaleId")]
        public string SaleId { get; set; }

        [JsonProperty("attributes")]
        public Attribute[] Attributes { get; set; }

        [JsonProperty("dateOfSale")]
        public DateTimeOffset? DateOfSale { get; set; }

        [JsonProperty("dateOfClaim")]
        public DateTimeOffset? DateOfClaim { get; set; }

        [JsonProperty("points")]
        public long? Points { get; set; }

        [JsonProperty("SellerId")]
        public string SellerId { get; set; }

        [JsonProperty("ClaimStatus")]
        public ClaimStatus ClaimStatus { get; set; }

        [JsonProperty("CanBeClaimed")]
        public bool CanBeClaimed { get; set; }

        /// <summary>
        /// Unlike the other properties, this one keeps the lowercase key as its C# name.
        /// </summary>
        [JsonProperty("dateOfStatusChange")]
        public DateTimeOffset? dateOfStatusChange { get; set; }

        /// <summary>
        /// Has no JsonProperty, so Json.NET fills it only from a key matching IncludedColumns;
        /// otherwise it stays null.
        /// </summary>
        public List<IncludedColumn> IncludedColumns { get; set; } = null;
    }

    public class IncludedColumn
    {
        [JsonProperty("destination")]
        public string Destination { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }
    public class Link
    {
        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Named LinkLink because C# forbids a member with the same name as its enclosing type. The
        /// attribute still maps it to the "Link" key.
        /// </summary>
        [JsonProperty("Link")]
        public string LinkLink { get; set; }

        [JsonProperty("Target")]
        public string Target { get; set; }
    }

    /// <summary>
    /// TargetLevel, Target and Points are non-nullable longs that read 0 when absent. Selected
    /// comes from the lowercase "selected" key.
    /// </summary>
    public class Reward
    {
        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("TargetLevel")]
        public long TargetLevel { get; set; }

        [JsonProperty("Target")]
        public long Target { get; set; }

        [JsonProperty("Points")]
        public long Points { get; set; }

        [JsonProperty("RewardDescription")]
        public string RewardDescription { get; set; }

        [JsonProperty("ImageUrl")]
        public string ImageUrl { get; set; }

        [JsonProperty("selected")]
        public bool Selected { get; set; }
    }
    public class Target
    {
        [JsonProperty("Level")]
        public long Level { get; set; }

        /// <summary>
        /// Uses the same naming rule as Link.LinkLink, because this class is also called Target.
        /// </summary>
        [JsonProperty("Target")]
        public long TargetTarget { get; set; }

        /// <summary>
        /// Here Reward is a long amount, not the Reward class.
        /// </summary>
        [JsonProperty("Reward")]
        public long Reward { get; set; }
    }
}
