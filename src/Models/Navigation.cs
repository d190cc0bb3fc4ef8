/*
 * Describes navigation as a tree: each MenuItem holds its own children, a display index, a menu
 * type, a show flag and per-culture titles in a string dictionary.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
namespace FendaRex.Solmeza.Models
{
    public class MenuItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// ParentId is typed as object, so it takes a string, a number or null without a type
        /// error.
        /// </summary>
        [JsonProperty("parentId")]
        public object ParentId { get; set; }
      
        [JsonProperty("url")]
        public string Url { get; set; }
       
        [JsonProperty("translations")]
        public Dictionary<string, string> Translations { get; set; }

        [JsonProperty("children")]
        public MenuItem[] Children { get; set; }

        [JsonProperty("displayIndex")]
        public int DisplayIndex { get; set; }

        [JsonProperty("menuType")]
        public string MenuType { get; set; }
        //True or False for displaying Visibility
        [JsonProperty("show")]
        public bool Show { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class Translations
    {
        /// <summary>
        /// The hyphenated key needs JsonProperty, because a C# identifier cannot contain '-'.
        /// </summary>
        [JsonProperty("en-GB")]
        public string enGB { get; set; }
    }
}
