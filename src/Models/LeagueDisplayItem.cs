/*
 * Holds one league row reduced to a name and two non-nullable long numbers.
 */
namespace FendaRex.Solmeza.Models
{
    public class LeagueDisplayItem
    {
        public long Rank { get; set; }
        public string FullName { get; set; }
        public long Result { get; set; }
    }
}
