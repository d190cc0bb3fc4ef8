// Stand-in for FreshMvvm: the navigation container the app sets as its MainPage.
using Xamarin.Forms;

namespace FreshMvvm
{
    /// <summary>
    /// Unlike FreshMvvm's container, this one registers no navigation service.
    /// </summary>
    public class FreshNavigationContainer : NavigationPage
    {
        public FreshNavigationContainer(Page page) : base(page)
        {
        }
    }
}
