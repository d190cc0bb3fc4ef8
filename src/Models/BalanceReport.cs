/*
 * Deserialization target for the account summary report: one nested object of point totals.
 */
namespace FendaRex.Solmeza.Models
{
    /// <summary>
    /// Account summary report: {"earnBalance":{...}}
    /// </summary>
    public class BalanceReport
    {
        public EarnBalance earnBalance { get; set; }
    }

    public class EarnBalance
    {
        /// <summary>
        /// All totals are ints, so a missing field reads as 0 and a value beyond Int32 fails to
        /// parse.
        /// </summary>
        public int pointsEarned { get; set; }
        public int pointsRedeemed { get; set; }
        public int balancePoints { get; set; }
        public int pointsEarnedToday { get; set; }
        public int pointsEarnedLastWeek { get; set; }
        public int pointsEarnedLastMonth { get; set; }
    }
}
