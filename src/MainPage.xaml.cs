/*
 * Main page whose constructor only loads its XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            // Named XAML elements are null until this call runs.
            InitializeComponent();
        }
    }
}
