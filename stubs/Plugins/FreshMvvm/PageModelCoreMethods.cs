// Stand-in for FreshMvvm: the CoreMethods a page model uses to show alerts and to push and pop other page models.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    public interface IPageModelCoreMethods
    {
        Task DisplayAlert(string title, string message, string cancel);

        Task PushPageModel<T>(object data = null, bool modal = false, bool animate = true) where T : FreshBasePageModel;

        Task PopPageModel(bool modal = false, bool animate = true);
    }

    public class PageModelCoreMethods : IPageModelCoreMethods
    {
        readonly Page _currentPage;

        public PageModelCoreMethods(Page currentPage, FreshBasePageModel pageModel)
        {
            _currentPage = currentPage;
        }

        public Task DisplayAlert(string title, string message, string cancel)
        {
            return _currentPage.DisplayAlert(title, message, cancel);
        }

        // Resolves T's page (running T.Init(data)) and pushes it on the current page's navigation stack.
        public Task PushPageModel<T>(object data = null, bool modal = false, bool animate = true) where T : FreshBasePageModel
        {
            Page page = FreshPageModelResolver.ResolvePageModel<T>(data);
            if (modal)
            {
                return _currentPage.Navigation.PushModalAsync(page);
            }
            return _currentPage.Navigation.PushAsync(page);
        }

        public Task PopPageModel(bool modal = false, bool animate = true)
        {
            if (modal)
            {
                return _currentPage.Navigation.PopModalAsync();
            }
            return _currentPage.Navigation.PopAsync(animate);
        }
    }
}
