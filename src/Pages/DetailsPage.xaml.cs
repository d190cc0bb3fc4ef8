/*
 * Shows a details page whose title is chosen from an integer page type each time it appears, and
 * which sets a black status bar through an effect. Set PageType before the page appears, because
 * the title is only updated in OnAppearing.
 */
using FreshMvvm;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailsPage : ContentPage
    {

        public enum PageTypes
        {
            News = 1,
            Parts = 2,
            Career = 3,
            Shop = 4,
            Training = 5,
            Technology = 6
        };

        /// <summary>
        /// Holds a PageTypes value as an int. The default 0, or any value outside 1 to 6, matches
        /// no branch and leaves Title unchanged.
        /// </summary>
        public int PageType;

        public DetailsPage()
        {
            InitializeComponent();
            var circle = new ImageCircle.Forms.Plugin.Abstractions.CircleImage();
            circle.Source = "biwlogo.png";
            circle.Aspect = Aspect.AspectFit;
            circle.HeightRequest = 100;
            circle.WidthRequest = 100;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Effect.StatusBarEffect.SetBackgroundColor(Color.FromHex("#000000"));
            Effects.Add(new Effect.StatusBarEffect());

            // For example, PageType 3 matches Career and sets Title to "Career".
            if (PageType == (int)PageTypes.News)
                Title = "News";
            else if (PageType == (int)PageTypes.Parts)
                Title = "Parts";
            else if (PageType == (int)PageTypes.Technology)
                Title = "Technology";
            else if (PageType == (int)PageTypes.Career)
                Title = "Career";
            else if (PageType == (int)PageTypes.Shop)
                Title = "Shop";
            else if (PageType == (int)PageTypes.Training)
                Title = "Training";
        }
    }
}
