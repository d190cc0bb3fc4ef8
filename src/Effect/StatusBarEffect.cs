using Xamarin.Forms;

namespace FendaRex.Solmeza.Effect
{
    /// <summary>
    /// Status bar colour of the page (applied by the platform effect)
    /// </summary>
    public class StatusBarEffect : RoutingEffect
    {
        static Color backgroundColor;

        /// <summary>
        /// The id must match the platform effect's ResolutionGroupName and ExportEffect name.
        /// </summary>
        public StatusBarEffect() : base("FendaRex.Solmeza.StatusBarEffect")
        {
        }

        public static void SetBackgroundColor(Color color)
        {
            backgroundColor = color;
        }
    }
}
