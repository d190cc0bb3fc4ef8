// Stand-in for Xamarin.Forms (no renderer): pages, navigation and the application.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
    }

    // A page's Navigation: stack operations go to the nearest NavigationPage, modal ones to the application.
    sealed class PageNavigation : INavigation
    {
        readonly Page owner;

        public PageNavigation(Page owner)
        {
            this.owner = owner;
        }

        NavigationPage FindNavigationPage()
        {
            for (Element element = owner; element != null; element = element.Parent)
            {
                var navigationPage = element as NavigationPage;
                if (navigationPage != null)
                {
                    return navigationPage;
                }
            }
            var app = Application.Current;
            if (app == null)
            {
                return null;
            }
            Page top = app.ModalPages.Count > 0 ? app.ModalPages[app.ModalPages.Count - 1] : app.MainPage;
            while (top != null)
            {
                if (top is NavigationPage)
                {
                    return (NavigationPage)top;
                }
                var masterDetail = top as MasterDetailPage;
                top = masterDetail != null ? masterDetail.Detail : null;
            }
            return null;
        }

        public IReadOnlyList<Page> NavigationStack
        {
            get
            {
                var navigationPage = FindNavigationPage();
                return navigationPage != null ? navigationPage.Stack.ToList() : new List<Page>();
            }
        }

        public IReadOnlyList<Page> ModalStack
        {
            get { return Application.Current != null ? Application.Current.ModalPages.ToList() : new List<Page>(); }
        }

        public Task PushAsync(Page page)
        {
            return PushAsync(page, true);
        }

        public Task PushAsync(Page page, bool animated)
        {
            var navigationPage = FindNavigationPage();
            if (navigationPage != null)
            {
                return navigationPage.PushAsync(page, animated);
            }
            // When no NavigationPage is found, PushAsync falls back to a modal push here. In
            // Xamarin.Forms, pushing from a page with no NavigationPage above it throws
            // InvalidOperationException asking for a NavigationPage.
            return PushModalAsync(page, animated);
        }

        public Task<Page> PopAsync()
        {
            return PopAsync(true);
        }

        public Task<Page> PopAsync(bool animated)
        {
            var navigationPage = FindNavigationPage();
            return navigationPage != null ? navigationPage.PopAsync(animated) : Task.FromResult<Page>(null);
        }

        public Task PushModalAsync(Page page)
        {
            return PushModalAsync(page, true);
        }

        public Task PushModalAsync(Page page, bool animated)
        {
            Application.Current.PushModal(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync()
        {
            return PopModalAsync(true);
        }

        public Task<Page> PopModalAsync(bool animated)
        {
            return Task.FromResult(Application.Current.PopModal());
        }
    }

    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(Page), null);
        public static readonly BindableProperty IconProperty = BindableProperty.Create("Icon", typeof(FileImageSource), typeof(Page), null);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create("Padding", typeof(Thickness), typeof(Page), default(Thickness));
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(Page), false);
        public static readonly BindableProperty BackgroundImageProperty = BindableProperty.Create("BackgroundImage", typeof(string), typeof(Page), null);

        bool hasAppeared;

        public Page()
        {
            ToolbarItems = new ElementCollection<ToolbarItem>(this);
            Navigation = new PageNavigation(this);
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public FileImageSource Icon
        {
            get { return (FileImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public string BackgroundImage
        {
            get { return (string)GetValue(BackgroundImageProperty); }
            set { SetValue(BackgroundImageProperty, value); }
        }

        public IList<ToolbarItem> ToolbarItems { get; }

        public INavigation Navigation { get; }

        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        public Task<bool> DisplayAlert(string title, string message, string cancel)
        {
            return DisplayAlert(title, message, null, cancel);
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            // With no host alert, this stub shows nothing and answers at once: true when an accept
            // button was given, false otherwise. Xamarin.Forms shows a dialog and completes only
            // when the user picks a button.
            var alert = HostBridge.Alert;
            if (alert == null)
            {
                HostBridge.Print("ALERT " + title + ": " + message + " [" + (accept ?? cancel) + "]");
                return Task.FromResult(accept != null);
            }
            return accept == null ? alert(title, message, cancel, null) : alert(title, message, accept, cancel);
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            var sheet = HostBridge.ActionSheet;
            // With no host action sheet, the task completes at once with the cancel text, as if
            // the user had cancelled. Xamarin.Forms waits for the user's choice.
            if (sheet == null)
            {
                HostBridge.Print("ACTIONS " + title + ": " + string.Join(" | ", buttons ?? new string[0]));
                return Task.FromResult(cancel);
            }
            return sheet(title, cancel, destruction, buttons ?? new string[0]);
        }

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        /// <summary>
        /// The base returns false in every case here. In Xamarin.Forms, a page that is one of the
        /// application's modal pages pops itself off the modal stack and returns true.
        /// </summary>
        protected virtual bool OnBackButtonPressed()
        {
            return false;
        }

        internal virtual IEnumerable<Page> VisibleChildPages
        {
            get { return Enumerable.Empty<Page>(); }
        }

        // For the host: the page came on screen (once until it disappears), then its visible child pages.
        public void SendAppearing()
        {
            if (hasAppeared)
            {
                return;
            }
            hasAppeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            foreach (var child in VisibleChildPages.ToArray())
            {
                child.SendAppearing();
            }
        }

        // For the host: the page left the screen.
        public void SendDisappearing()
        {
            if (!hasAppeared)
            {
                return;
            }
            foreach (var child in VisibleChildPages.ToArray())
            {
                child.SendDisappearing();
            }
            hasAppeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        internal bool HasAppeared
        {
            get { return hasAppeared; }
        }

        // For the host: the phone's back button; true if the page handled it.
        public bool SendBackButtonPressed()
        {
            return OnBackButtonPressed();
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create("Content", typeof(View), typeof(ContentPage), null, propertyChanged: (b, o, n) => ContentView.ContentChanged((Element)b, o, n));

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create("BarBackgroundColor", typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create("BarTextColor", typeof(Color), typeof(NavigationPage), Color.Default);

        internal readonly List<Page> Stack = new List<Page>();

        public NavigationPage()
        {
        }

        public NavigationPage(Page root)
        {
            Push(root);
        }

        public Color BarBackgroundColor
        {
            get { return (Color)GetValue(BarBackgroundColorProperty); }
            set { SetValue(BarBackgroundColorProperty, value); }
        }

        public Color BarTextColor
        {
            get { return (Color)GetValue(BarTextColorProperty); }
            set { SetValue(BarTextColorProperty, value); }
        }

        public Page CurrentPage
        {
            get { return Stack.Count > 0 ? Stack[Stack.Count - 1] : null; }
        }

        public event EventHandler<NavigationEventArgs> Pushed;
        public event EventHandler<NavigationEventArgs> Popped;

        internal override IEnumerable<Page> VisibleChildPages
        {
            get { return CurrentPage != null ? new[] { CurrentPage } : Enumerable.Empty<Page>(); }
        }

        void Push(Page page)
        {
            // Only this NavigationPage's own stack is checked, so a page that already has a parent
            // elsewhere is accepted and reparented. Xamarin.Forms throws InvalidOperationException
            // for any page that already has a parent.
            if (Stack.Contains(page))
            {
                throw new InvalidOperationException("Page must not already have a parent.");
            }
            Stack.Add(page);
            page.Parent = this;
            OnPropertyChanged("CurrentPage");
        }

        public Task PushAsync(Page page)
        {
            return PushAsync(page, true);
        }

        public Task PushAsync(Page page, bool animated)
        {
            var old = CurrentPage;
            bool visible = HasAppeared;
            if (visible && old != null)
            {
                old.SendDisappearing();
            }
            Push(page);
            Pushed?.Invoke(this, new NavigationEventArgs(page));
            if (visible)
            {
                page.SendAppearing();
            }
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            return PopAsync(true);
        }

        public Task<Page> PopAsync(bool animated)
        {
            if (Stack.Count <= 1)
            {
                return Task.FromResult<Page>(null);
            }
            var page = CurrentPage;
            bool visible = HasAppeared;
            if (visible)
            {
                page.SendDisappearing();
            }
            Stack.RemoveAt(Stack.Count - 1);
            page.Parent = null;
            OnPropertyChanged("CurrentPage");
            Popped?.Invoke(this, new NavigationEventArgs(page));
            if (visible)
            {
                CurrentPage.SendAppearing();
            }
            return Task.FromResult(page);
        }

        protected override bool OnBackButtonPressed()
        {
            var current = CurrentPage;
            if (current != null && current.SendBackButtonPressed())
            {
                return true;
            }
            if (Stack.Count > 1)
            {
                PopAsync();
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }

    public class MasterDetailPage : Page
    {
        public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create("IsPresented", typeof(bool), typeof(MasterDetailPage), false);
        public static readonly BindableProperty MasterBehaviorProperty = BindableProperty.Create("MasterBehavior", typeof(MasterBehavior), typeof(MasterDetailPage), MasterBehavior.Default);

        Page master;
        Page detail;

        public Page Master
        {
            get { return master; }
            // Nothing is checked here. Xamarin.Forms throws InvalidOperationException when Master
            // is set to a page with no Title, or to a page that already has a parent.
            set
            {
                master = ReplaceChild(master, value);
                OnPropertyChanged("Master");
            }
        }

        public Page Detail
        {
            get { return detail; }
            set
            {
                detail = ReplaceChild(detail, value);
                OnPropertyChanged("Detail");
            }
        }

        public bool IsPresented
        {
            get { return (bool)GetValue(IsPresentedProperty); }
            set { SetValue(IsPresentedProperty, value); }
        }

        public MasterBehavior MasterBehavior
        {
            get { return (MasterBehavior)GetValue(MasterBehaviorProperty); }
            set { SetValue(MasterBehaviorProperty, value); }
        }

        internal override IEnumerable<Page> VisibleChildPages
        {
            get { return new[] { master, detail }.Where(p => p != null); }
        }

        Page ReplaceChild(Page oldPage, Page newPage)
        {
            if (oldPage == newPage)
            {
                return newPage;
            }
            if (oldPage != null)
            {
                if (HasAppeared)
                {
                    oldPage.SendDisappearing();
                }
                oldPage.Parent = null;
            }
            if (newPage != null)
            {
                newPage.Parent = this;
                if (HasAppeared)
                {
                    newPage.SendAppearing();
                }
            }
            return newPage;
        }

        protected override bool OnBackButtonPressed()
        {
            if (IsPresented && MasterBehavior != MasterBehavior.Split)
            {
                IsPresented = false;
                return true;
            }
            return detail != null && detail.SendBackButtonPressed();
        }
    }

    public class Application : Element
    {
        static Application current;
        Page mainPage;
        bool started;
        internal readonly List<Page> ModalPages = new List<Page>();

        public Application()
        {
            current = this;
            Properties = LoadProperties();
        }

        public static Application Current
        {
            get { return current; }
            set { current = value; }
        }

        public Page MainPage
        {
            get { return mainPage; }
            set
            {
                if (mainPage == value)
                {
                    return;
                }
                var old = mainPage;
                if (old != null)
                {
                    if (started)
                    {
                        old.SendDisappearing();
                    }
                    old.Parent = null;
                }
                mainPage = value;
                if (value != null)
                {
                    value.Parent = this;
                }
                OnPropertyChanged("MainPage");
                if (started && value != null && ModalPages.Count == 0)
                {
                    value.SendAppearing();
                }
            }
        }

        public ResourceDictionary Resources
        {
            get { return GetOrCreateResources(); }
            set { ElementResources = value; }
        }

        public IDictionary<string, object> Properties { get; }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        /// <summary>
        /// Nothing in this stub calls OnResume, because the host has no resume entry point.
        /// Xamarin.Forms calls it when the app returns to the foreground.
        /// </summary>
        protected virtual void OnResume()
        {
        }

        // For the host: the app was launched. Runs OnStart, then shows the main page.
        public void SendStart()
        {
            OnStart();
            started = true;
            Page top = ModalPages.Count > 0 ? ModalPages[ModalPages.Count - 1] : mainPage;
            top?.SendAppearing();
        }

        // For the host: the app went to the background. Runs OnSleep, then saves Properties.
        public void SendSleep()
        {
            OnSleep();
            SavePropertiesAsync().Wait();
        }

        // For the host: the app came back to the foreground.
        internal void PushModal(Page page)
        {
            Page below = ModalPages.Count > 0 ? ModalPages[ModalPages.Count - 1] : mainPage;
            if (started && below != null)
            {
                below.SendDisappearing();
            }
            ModalPages.Add(page);
            page.Parent = this;
            if (started)
            {
                page.SendAppearing();
            }
        }

        internal Page PopModal()
        {
            if (ModalPages.Count == 0)
            {
                return null;
            }
            var page = ModalPages[ModalPages.Count - 1];
            if (started)
            {
                page.SendDisappearing();
            }
            ModalPages.RemoveAt(ModalPages.Count - 1);
            page.Parent = null;
            Page below = ModalPages.Count > 0 ? ModalPages[ModalPages.Count - 1] : mainPage;
            if (started && below != null)
            {
                below.SendAppearing();
            }
            return page;
        }

        static string PropertiesPath
        {
            get { return Path.Combine(HostBridge.AppDataDirectory, "properties.json"); }
        }

        // Properties are kept as { key: { "type": CLR type name, "value": JSON } } so values come back with their types.
        static IDictionary<string, object> LoadProperties()
        {
            var properties = new Dictionary<string, object>();
            if (!File.Exists(PropertiesPath))
            {
                return properties;
            }
            using (var document = JsonDocument.Parse(File.ReadAllText(PropertiesPath)))
            {
                foreach (var entry in document.RootElement.EnumerateObject())
                {
                    var type = Type.GetType(entry.Value.GetProperty("type").GetString()) ?? typeof(string);
                    properties[entry.Name] = entry.Value.GetProperty("value").Deserialize(type);
                }
            }
            return properties;
        }

        public Task SavePropertiesAsync()
        {
            Directory.CreateDirectory(HostBridge.AppDataDirectory);
            var stored = new Dictionary<string, object>();
            foreach (var pair in Properties)
            {
                if (pair.Value != null)
                {
                    stored[pair.Key] = new Dictionary<string, object> { { "type", pair.Value.GetType().AssemblyQualifiedName }, { "value", pair.Value } };
                }
            }
            File.WriteAllText(PropertiesPath, JsonSerializer.Serialize(stored, new JsonSerializerOptions { WriteIndented = true }));
            return Task.CompletedTask;
        }
    }
}
