/*
 * Models the reply to a claim submission. It holds an overall status and message plus a list of
 * per-coupon results, each with its own status, message and points.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FendaRex.Solmeza.Models
{
    internal class ClaimFormApiResponse
    {
    }

    public partial class ClaimApiResponse
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// The JSON key "couponcode" names the list here and also each entry's code inside
        /// ClaimCouponCode.
        /// </summary>
        [JsonProperty("couponcode")]
        public List<ClaimCouponCode> CouponCodes { get; set; }

        [JsonProperty("statusMessage")]
        public string StatusMessage { get; set; }
    }


    public partial class ClaimCouponCode
    {
        [JsonProperty("status")]
        public string CouponCodeStatus { get; set; }

        [JsonProperty("couponcode")]
        public string CouponCode { get; set; }

        [JsonProperty("message")]
        public string CouponCodeMessage { get; set; }

        /// <summary>
        /// Points arrive as text, not as a number.
        /// </summary>
        [JsonProperty("points")]
        public string Point { get; set; }

        /// <summary>
        /// Every field starts as an empty string, so an entry whose JSON lacks a key shows blank
        /// text rather than null.
        /// </summary>
        public ClaimCouponCode()
        {
            CouponCode = string.Empty;
            CouponCodeStatus = string.Empty;
            CouponCodeMessage = string.Empty;
            Point = string.Empty;
        }

        /// <summary>
        /// Arguments come in the order code, status, message, points. Unlike the parameterless
        /// form, this stores whatever it is given, nulls included.
        /// </summary>
        public ClaimCouponCode(string CCode ,string Status, string Message , string Pts)
        {
            CouponCode = CCode;
            CouponCodeMessage = Message;
            Point = Pts;
            CouponCodeStatus = Status;
        }

    }


}
