/*
 * Holds Json.NET shapes for client configuration. Instance describes one client setup with its API
 * address, keys, branding colours, logo and policy links, all as strings under camelCase keys.
 * RewardsSSO carries a redirect URL together with its session ID.
 */
using Newtonsoft.Json;

namespace FendaRex.Solmeza.Models
{
    public class Instance
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("clientName")]
        public string ClientName { get; set; }

        /// <summary>
        /// The key is "apiInstanceURL", while the property is ApiInstanceUrl; only the attribute
        /// decides the wire key.
        /// </summary>
        [JsonProperty("apiInstanceURL")]
        public string ApiInstanceUrl { get; set; }

        [JsonProperty("clientKey")]
        public string ClientKey { get; set; }

        [JsonProperty("environmentKey")]
        public string EnvironmentKey { get; set; }

        [JsonProperty("logoUrl")]
        public string LogoUrl { get; set; }

        [JsonProperty("primaryColor")]
        public string PrimaryColor { get; set; }

        [JsonProperty("secondaryColor")]
        public string SecondaryColor { get; set; }

        [JsonProperty("tertiaryColor")]
        public string TertiaryColor { get; set; }

        [JsonProperty("privacyPolicyUrl")]
        public string PrivacyPolicyUrl { get; set; }

        [JsonProperty("termsOfUseUrl")]
        public string TermsOfUseUrl { get; set; }

    }
    public class RewardsSSO
    {
        [JsonProperty("redirectUrl")]
        public string RedirectURL { get; set; }

        [JsonProperty("sessionID")]
        public string SessionID { get; set; }

    }
}
