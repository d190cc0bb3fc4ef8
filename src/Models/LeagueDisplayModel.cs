/*
 * Models the league table hub component. It holds text shown above and below the table, how many
 * positions to list and how many win, and which optional columns appear. It also holds the ranked
 * entries, each with rank, result and a winner flag.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using FendaRex.Solmeza.Constants;

namespace FendaRex.Solmeza.Models
{
    public partial class LeagueDisplayModel : HubComponentDisplayModel
    {
        public LeagueDisplayModelData Data { get; set; }
        public long GroupId { get; set; }
        /// <summary>
        /// These flags control whether the previous and next paging buttons show.
        /// </summary>
        public bool IsLeaguePreviousVisible { get; set; }
        public bool IsLeagueNextVisible { get; set; }
    }

    public class LeagueDisplayModelData
    {
        public string TextForAboveLeague { get; set; }

        public string TextForBelowLeague { get; set; }

        public int QuantityOfPosition { get; set; }

        /// <summary>
        /// Nothing here derives each item's IsWinner from WinningPositions; that flag is set on its
        /// own.
        /// </summary>
        public int WinningPositions { get; set; }

        public bool ShowParticipantColumn { get; set; }

        public bool ShowOrganisationNameColumn { get; set; }

        public bool ShowOrganisationCodeColumn { get; set; }

        public bool ShowJobRoleColumn { get; set; }

        public ObservableCollection<LeagueItem> Items { get; set; }
    }


    public class LeagueItem
    {
        public string Email { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// FullName is stored, not built from FirstName and LastName.
        /// </summary>
        public string FullName { get; set; }
        public string OrganisationCode { get; set; }
        public string OrganisationName { get; set; }
        public string JobRole { get; set; }
        public long Rank { get; set; }
        public long Result { get; set; }

        public bool IsWinner { get; set; }
    }
}
