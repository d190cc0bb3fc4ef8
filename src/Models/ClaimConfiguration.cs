/*
 * Describes a claim configuration read from JSON. It names the product it applies to and the
 * audience that resolves claims. It holds three day limits, for claiming a sale, challenging a
 * claim and resolving one. It also carries a set of instructions, one per culture.
 */
using Newtonsoft.Json;

namespace FendaRex.Solmeza.Models
{
    public partial class ClaimConfiguration
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("productMasterId")]
        public string ProductMasterId { get; set; }

        [JsonProperty("resolvingAudienceId")]
        public string ResolvingAudienceId { get; set; }

        [JsonProperty("daysAllowedToClaimSale")]
        public long DaysAllowedToClaimSale { get; set; }

        [JsonProperty("daysAllowedToChallengeClaim")]
        public long DaysAllowedToChallengeClaim { get; set; }

        [JsonProperty("daysAllowedToResolveClaim")]
        public long DaysAllowedToResolveClaim { get; set; }

        /// <summary>
        /// Each Instruction names its culture, so a caller can pick the text for a language. The
        /// array stays null when the JSON omits the key.
        /// </summary>
        [JsonProperty("instructions")]
        public Instruction[] Instructions { get; set; }

        [JsonProperty("includedColumns")]
        public string IncludedColumns { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public partial class Instruction
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("culture")]
        public string Culture { get; set; }

        /// <summary>
        /// This is renamed in C# because a member cannot share its enclosing type's name; the JSON
        /// key stays "instruction".
        /// </summary>
        [JsonProperty("instruction")]
        public string InstructionContent { get; set; }

        /// <summary>
        /// Typed object, so the value is kept in whatever form Newtonsoft produces for that token,
        /// null included.
        /// </summary>
        [JsonProperty("title")]
        public object Title { get; set; }
    }
}
