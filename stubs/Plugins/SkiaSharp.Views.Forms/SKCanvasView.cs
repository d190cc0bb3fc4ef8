// Stand-in for SkiaSharp.Views.Forms: the canvas view that Microcharts.Forms.ChartView is built on (no drawing here).
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKCanvasView : View
    {
    }
}
