using Xamarin.Forms;

namespace FendaRex.Solmeza.Helpers
{
    /// <summary>
    /// The app's primary button (the gradient is drawn by the platform renderer)
    /// </summary>
    public class CustomGradientButton : Button
    {
    }
}
