/*
 * Holds one page of an earn report: a total item count and a list of transaction rows. Each row
 * describes a coupon or part transaction with member, firm, location, points, remarks and dates.
 * The same row type is the element of GroupedEarnedHistory. Expanded on each row is view state and
 * has no JSON key of its own.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using FendaRex.Solmeza.Constants;

namespace FendaRex.Solmeza.Models
{
    public class GetEarnReport
    {
        /// <summary>
        /// With no attributes, these two properties are matched to JSON keys by their own names.
        /// </summary>
        public int totalNumberOfItems { get; set; }
        /// <summary>
        /// Starts as an empty list, so a report without an items key gives Count 0 rather than
        /// null. A JSON null still replaces it.
        /// </summary>
        public List<EarnHistoryApiResponse> items { get; set; } = new List<EarnHistoryApiResponse>();
    }


    public partial class EarnHistoryApiResponse
    {
        [JsonProperty("transactionNo")]
        public string TransactionNo { get; set; }

        /// <summary>
        /// The transaction and upload dates are kept as text; TransactionDateOrder holds a
        /// DateTime, which compares chronologically where strings compare by characters.
        /// </summary>
        [JsonProperty("transactionDate")]
        public string TransactionDate { get; set; }

        [JsonProperty("memberCode")]
        public string MemberCode { get; set; }

        [JsonProperty("memberName")]
        public string MemberName { get; set; }

        [JsonProperty("firmName")]
        public string FirmName { get; set; }

        [JsonProperty("role")]
        public string Role { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("region")]
        public string Region { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("district")]
        public string District { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        /// <summary>
        /// The JSON key is spelled "pinccode"; the attribute must match that spelling for the value
        /// to load.
        /// </summary>
        [JsonProperty("pinccode")]
        public string Pinccode { get; set; }

        [JsonProperty("couponCode")]
        public string CouponCode { get; set; }

        [JsonProperty("partNo")]
        public string PartNo { get; set; }

        [JsonProperty("partDescription")]
        public string PartDescription { get; set; }

        [JsonProperty("pointsEarned")]
        public double PointsEarned { get; set; }

        [JsonProperty("remarks")]
        public string Remarks { get; set; }

        [JsonProperty("dataUploadDate")]
        public string DataUploadDate { get; set; }

        [JsonProperty("source")]
        public string Source { get; set; }

        [JsonProperty("transactionDateOrder")]
        public DateTime TransactionDateOrder { get; set; }

        /// <summary>
        /// This is view state that raises no change notification when set.
        /// </summary>
        public bool Expanded { get; set; }
    }


}
