// Stand-in for Xamarin.Forms (no renderer): Xamarin.Forms.Internals (host bridge, name scopes, templates, resource loader).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms.Internals
{
    // What the phone's OS does, handed to the host program (stubs/Host) or a test.
    public static class HostBridge
    {
        public static Action<string> Print = Console.WriteLine;
        public static Func<string, Task<string>> Ask = p => Task.FromResult<string>(null);
        public static Func<string, string, string, string, Task<bool>> Alert;
        public static Func<string, string, string, string[], Task<string>> ActionSheet;
        public static string AppDataDirectory = Path.Combine(Path.GetTempPath(), "solmeza-data");
        public static SynchronizationContext MainThread;
        public static readonly List<Page> Popups = new List<Page>();
    }

    // A view that the host prints with special text (e.g. a chart prints its entries)
    public interface IHostText
    {
        string HostText { get; }
    }

    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
    }

    public class NameScope : INameScope
    {
        public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope), null);

        readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public object FindByName(string name)
        {
            object value;
            return names.TryGetValue(name, out value) ? value : null;
        }

        public void RegisterName(string name, object scopedElement)
        {
            if (names.ContainsKey(name))
            {
                throw new ArgumentException("An element with the name \"" + name + "\" already exists in this NameScope");
            }
            names[name] = scopedElement;
        }

        public static INameScope GetNameScope(BindableObject bindable)
        {
            return (INameScope)bindable.GetValue(NameScopeProperty);
        }

        public static void SetNameScope(BindableObject bindable, INameScope value)
        {
            if (bindable.GetValue(NameScopeProperty) == null)
            {
                bindable.SetValue(NameScopeProperty, value);
            }
        }
    }

    public interface IDataTemplate
    {
        Func<object> LoadTemplate { get; set; }
    }

    public static class ResourceLoader
    {
        public sealed class ResourceLoadingQuery
        {
            public AssemblyName AssemblyName { get; set; }
            public string ResourcePath { get; set; }
            public object Instance { get; set; }
        }

        /// <summary>
        /// The query is ignored and the answer is always false. In Xamarin.Forms the answer is true
        /// when a registered resource provider supplies content for the query.
        /// </summary>
        public static bool CanProvideContentFor(ResourceLoadingQuery rlq)
        {
            return false;
        }
    }
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public interface IConfigPlatform
    {
    }

    public sealed class Android : IConfigPlatform
    {
    }

    public sealed class iOS : IConfigPlatform
    {
    }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    public static class Page
    {
        public static readonly BindableProperty UseSafeAreaProperty = BindableProperty.CreateAttached("UseSafeArea", typeof(bool), typeof(Page), false);
    }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    public enum WindowSoftInputModeAdjust
    {
        Pan,
        Resize,
        Unspecified
    }
}
