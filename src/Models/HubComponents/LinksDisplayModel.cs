/*
 * Models the links hub component: a group id and a collection of entries, each pairing display
 * text with a link.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using FendaRex.Solmeza.Constants;

namespace FendaRex.Solmeza.Models
{
    public partial class LinksDisplayModel : HubComponentDisplayModel
    {
        public LinksData Data { get; set; }
        public long GroupId { get; set; }
    }


    public partial class LinksData
    {
        /// <summary>
        /// Not initialised; it stays null until assigned.
        /// </summary>
        public ObservableCollection<LinkItem> Links { get; set; }
    }


    public partial class LinkItem
    {
        public string DisplayName { get; set; }
        public string Link { get; set; }
    }
}
