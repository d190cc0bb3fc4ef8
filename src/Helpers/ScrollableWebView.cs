using Xamarin.Forms;

namespace FendaRex.Solmeza.Helpers
{
    /// <summary>
    /// A WebView that scrolls inside a list (the scrolling is done by the platform renderer)
    /// </summary>
    public class ScrollableWebView : WebView
    {
    }
}
