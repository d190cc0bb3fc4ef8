/*
 * Models the claim forms hub component. Its data holds whether claiming is allowed, instructions,
 * a name, included columns and the sales to show, and two flags tell the view whether to show
 * previous and next buttons. Each Sale carries product, quantity, value, sale and claim times with
 * date-only text copies, the seller, claim status and challenge reason. It also carries flags for
 * who has claimed it.
 */
using System;
using Microcharts;
using SkiaSharp;
using FendaRex.Solmeza.Constants;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace FendaRex.Solmeza.Models
{
    public partial class ClaimFormDisplayModel : HubComponentDisplayModel
    {
        public ClaimFormData Data { get; set; }
        public long GroupId { get; set; }
        public bool IsClaimFormsPreviousVisible { get; set; }
        public bool IsClaimFormsNextVisible { get; set; }

        public ClaimFormDisplayModel()
        {
            // Starts with CanClaim false, empty text and an empty sales collection, so a view can
            // bind before data loads. IncludedColumns is left null.
            Data = new ClaimFormData() { CanClaim = false, Instructions = string.Empty, Name = string.Empty, Items = new ObservableCollection<Models.Sale>() };
            // GroupId holds the Invalid constant until a real group is assigned.
            GroupId = AppConstants.GroupId.Invalid;
        }


        public override string ToString()
        {
            // Returns a fixed label whatever the content.
            return "Claim Forms component";
        }
    }

    #region claim data models

    public class ClaimFormData
    {
        public bool CanClaim { get; set; }

        public string Instructions { get; set; }

        public string Name { get; set; }

        public string IncludedColumns { get; set; }

        public ObservableCollection<Sale> Items { get; set; }
    }

    public class Sale
    {
        public string SaleId { get; set; }

        public bool CanBeClaimed { get; set; }

        public string Description { get; set; }

        public string Product { get; set; }

        public long Quantity { get; set; }

        public double Value { get; set; }

        /// <summary>
        /// The full timestamp is kept for comparison; OnlySaleDateAsString holds the date alone for
        /// display and is set on its own, as are the claim date pair.
        /// </summary>
        public DateTimeOffset SaleDateTimeOffset { get; set; }

        public string OnlySaleDateAsString { get; set; }

        public DateTimeOffset ClaimDateTimeOffset { get; set; }

        public string OnlyClaimDateAsString { get; set; }

        public string SellingUser { get; set; }

        public string ClaimStatusName { get; set; }

        public string ClaimStatusDisplayName { get; set; }

        public string ChallengeReason { get; set; }

        /// <summary>
        /// These three flags are independent, and nothing here keeps them mutually exclusive.
        /// </summary>
        public bool IsAvailableForClaiming { get; set; }

        public bool IsClaimedBySelf { get; set; }

        public bool IsClaimedByAnother { get; set; }


    }

    #endregion claim data models
}
