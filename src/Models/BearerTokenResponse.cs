/*
 * Maps a bearer token reply: the token fields use snake_case JSON keys, while expiry time, user
 * name and admin flag use camelCase ones.
 */
using System;
using Newtonsoft.Json;

namespace FendaRex.Solmeza.Models
{
    public class BearerTokenResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// This is a plain number from expires_in; nothing here ties it to ExpiresUtc, which is
        /// read as a separate key.
        /// </summary>
        [JsonProperty("expires_in")]
        public long ExpiresIn { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("expiresUtc")]
        public DateTimeOffset ExpiresUtc { get; set; }
        
        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("isAdmin")]
        public Boolean IsAdmin { get; set; }
    }
}
