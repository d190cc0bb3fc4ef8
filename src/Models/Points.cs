namespace FendaRex.Solmeza.Models
{
    /// <summary>
    /// Current points: {"points":n}
    /// </summary>
    public class Points
    {
        /// <summary>
        /// The lower-case name matches the "points" key in the body shown above. An absent key
        /// leaves 0.
        /// </summary>
        public int points { get; set; }
    }
}
