/*
 * Code-behind for a XAML-defined view whose markup is compiled at build time, not parsed at
 * runtime.
 */
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarouselPerformanceTemplate
    {
        public CarouselPerformanceTemplate()
        {
            // Builds the element tree declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
