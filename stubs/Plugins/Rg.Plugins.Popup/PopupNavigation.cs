// Stand-in for Rg.Plugins.Popup: the popup stack is HostBridge.Popups; the host shows the last one over MainPage.
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);
    }

    // Both the plugin's Instance API and its older static API (PopupNavigation.PushAsync(page, true)) are called.
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImplementation();

        public static Task PushAsync(PopupPage page, bool animate = true)
        {
            return Instance.PushAsync(page, animate);
        }

        public static Task PopAsync(bool animate = true)
        {
            return Instance.PopAsync(animate);
        }
    }

    class PopupNavigationImplementation : IPopupNavigation
    {
        /// <summary>
        /// The animate argument is ignored and the returned task is already complete, unlike the
        /// plugin, which waits for the popup's animation.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            HostBridge.Popups.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (HostBridge.Popups.Count == 0)
            {
                throw new IndexOutOfRangeException("No Page in PopupStack");
            }
            Page page = HostBridge.Popups[HostBridge.Popups.Count - 1];
            HostBridge.Popups.RemoveAt(HostBridge.Popups.Count - 1);
            page.SendDisappearing();
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }
    }
}
