/*
 * Holds one article's id, date, title and full text, read from camelCase JSON keys by
 * Newtonsoft.Json.
 */
using System;
using Newtonsoft.Json;

namespace FendaRex.Solmeza.Models
{
    public class ArticleDetailResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("articleDate")]
        public DateTimeOffset ArticleDate { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("fullText")]
        public string FullText { get; set; }
       
    }
}
