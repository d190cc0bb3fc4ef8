/*
 * Carries the error code and description of a failed authentication reply, mapped from snake_case
 * JSON keys.
 */
using Newtonsoft.Json;

namespace FendaRex.Solmeza.Models
{
    public class AuthBadRequestResponse
    {
        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("error_description")]
        public string ErrorDescription { get; set; }
    }
}
