// Stand-in for Xamarin.Forms (no renderer): the element tree, resources, styles, gestures and effects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class Element : BindableObject
    {
        Element parent;
        Dictionary<BindableProperty, string> dynamicResources;
        internal readonly List<Element> LogicalChildren = new List<Element>();

        public string StyleId { get; set; }

        public Element Parent
        {
            get { return parent; }
            set
            {
                if (parent == value)
                {
                    return;
                }
                if (parent != null)
                {
                    parent.LogicalChildren.Remove(this);
                    parent.RemoveInheritingChild(this);
                }
                parent = value;
                if (parent != null)
                {
                    if (!parent.LogicalChildren.Contains(this))
                    {
                        parent.LogicalChildren.Add(this);
                    }
                    parent.AddInheritingChild(this);
                }
                // Dynamic resources are looked up again only when a key is set and when Parent
                // changes, for this element and all its logical descendants. Later changes to a
                // ResourceDictionary are never pushed to elements here, whereas a Xamarin.Forms
                // DynamicResource follows changes to the dictionary's values.
                ApplyDynamicResourcesDeep();
                OnParentSet();
                OnPropertyChanged("Parent");
            }
        }

        /// <summary>
        /// Effects added to this list are only stored and are never resolved or attached, unlike
        /// Xamarin.Forms, which attaches each effect to the element's platform renderer.
        /// </summary>
        public IList<Effect> Effects { get; } = new List<Effect>();

        protected virtual void OnParentSet()
        {
        }

        public void SetDynamicResource(BindableProperty property, string key)
        {
            if (dynamicResources == null)
            {
                dynamicResources = new Dictionary<BindableProperty, string>();
            }
            dynamicResources[property] = key;
            ApplyDynamicResources();
        }

        void ApplyDynamicResources()
        {
            if (dynamicResources == null)
            {
                return;
            }
            foreach (var pair in dynamicResources)
            {
                object value;
                if (TryFindResource(pair.Value, out value))
                {
                    SetValueCore(pair.Key, value, false);
                }
            }
        }

        void ApplyDynamicResourcesDeep()
        {
            ApplyDynamicResources();
            foreach (var child in LogicalChildren.ToArray())
            {
                child.ApplyDynamicResourcesDeep();
            }
        }

        // Looks a resource key up in this element's resources, its parents', then the application's.
        public bool TryFindResource(string key, out object value)
        {
            for (Element element = this; element != null; element = element.Parent)
            {
                var resources = element.ElementResources;
                if (resources != null && resources.TryGetValue(key, out value))
                {
                    return true;
                }
            }
            var app = Application.Current;
            if (app != null && app.ElementResources != null && app.ElementResources.TryGetValue(key, out value))
            {
                return true;
            }
            value = null;
            return false;
        }

        // Set through the Resources property of visual elements and the application.
        internal ResourceDictionary ElementResources { get; set; }

        internal ResourceDictionary GetOrCreateResources()
        {
            if (ElementResources == null)
            {
                ElementResources = new ResourceDictionary();
            }
            return ElementResources;
        }

        public object FindByName(string name)
        {
            for (Element element = this; element != null; element = element.Parent)
            {
                var scope = NameScope.GetNameScope(element);
                if (scope != null)
                {
                    return scope.FindByName(name);
                }
            }
            return null;
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            object found = element.FindByName(name);
            return found is T ? (T)found : default(T);
        }
    }

    public class VisualElement : Element
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create("IsVisible", typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create("IsEnabled", typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create("InputTransparent", typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create("HeightRequest", typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create("WidthRequest", typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create("Opacity", typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty IsFocusedProperty = BindableProperty.Create("IsFocused", typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty StyleProperty = BindableProperty.Create("Style", typeof(Style), typeof(VisualElement), null, propertyChanged: (b, o, n) =>
        {
            if (o != null)
            {
                ((Style)o).UnApply(b);
            }
            if (n != null)
            {
                ((Style)n).Apply(b);
            }
        });

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public bool InputTransparent
        {
            get { return (bool)GetValue(InputTransparentProperty); }
            set { SetValue(InputTransparentProperty, value); }
        }

        public Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        public double HeightRequest
        {
            get { return (double)GetValue(HeightRequestProperty); }
            set { SetValue(HeightRequestProperty, value); }
        }

        public double WidthRequest
        {
            get { return (double)GetValue(WidthRequestProperty); }
            set { SetValue(WidthRequestProperty, value); }
        }

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }

        public bool IsFocused
        {
            get { return (bool)GetValue(IsFocusedProperty); }
        }

        public Style Style
        {
            get { return (Style)GetValue(StyleProperty); }
            set { SetValue(StyleProperty, value); }
        }

        public ResourceDictionary Resources
        {
            get { return GetOrCreateResources(); }
            set { ElementResources = value; }
        }

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;

        /// <summary>
        /// Here IsFocused is set and Focused is raised at once, and the result is true whether or
        /// not the element was already focused. In Xamarin.Forms the focus change is requested from
        /// the platform renderer.
        /// </summary>
        public bool Focus()
        {
            if (!IsFocused)
            {
                SetValueCore(IsFocusedProperty, true, false);
                Focused?.Invoke(this, new FocusEventArgs(this, true));
            }
            return true;
        }

        public void Unfocus()
        {
            if (IsFocused)
            {
                SetValueCore(IsFocusedProperty, false, false);
                Unfocused?.Invoke(this, new FocusEventArgs(this, false));
            }
        }
    }

    public static class ViewExtensions
    {
        /// <summary>
        /// The length and easing arguments are ignored: Opacity jumps to the target and the task is
        /// already complete with true. In Xamarin.Forms the fade runs over length milliseconds, and
        /// the result is true only if the animation was cancelled, false when it finished.
        /// </summary>
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        {
            view.Opacity = opacity;
            return Task.FromResult(true);
        }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create("HorizontalOptions", typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create("VerticalOptions", typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty MarginProperty = BindableProperty.Create("Margin", typeof(Thickness), typeof(View), default(Thickness));

        public View()
        {
            GestureRecognizers = new ElementCollection<IGestureRecognizer>(this);
        }

        public LayoutOptions HorizontalOptions
        {
            get { return (LayoutOptions)GetValue(HorizontalOptionsProperty); }
            set { SetValue(HorizontalOptionsProperty, value); }
        }

        public LayoutOptions VerticalOptions
        {
            get { return (LayoutOptions)GetValue(VerticalOptionsProperty); }
            set { SetValue(VerticalOptionsProperty, value); }
        }

        public Thickness Margin
        {
            get { return (Thickness)GetValue(MarginProperty); }
            set { SetValue(MarginProperty, value); }
        }

        public IList<IGestureRecognizer> GestureRecognizers { get; }
    }

    // A collection whose items become logical children of the owner (Parent set, BindingContext inherited).
    public class ElementCollection<T> : ObservableCollection<T>
    {
        readonly Element owner;

        public ElementCollection(Element owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Attach(item);
        }

        protected override void SetItem(int index, T item)
        {
            Detach(this[index]);
            base.SetItem(index, item);
            Attach(item);
        }

        protected override void RemoveItem(int index)
        {
            Detach(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                Detach(item);
            }
            base.ClearItems();
        }

        void Attach(T item)
        {
            var element = item as Element;
            if (element != null)
            {
                element.Parent = owner;
            }
        }

        void Detach(T item)
        {
            var element = item as Element;
            if (element != null && element.Parent == owner)
            {
                element.Parent = null;
            }
        }
    }

    public interface IGestureRecognizer
    {
    }

    public class GestureRecognizer : Element, IGestureRecognizer
    {
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(TapGestureRecognizer), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(TapGestureRecognizer), null);

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public event EventHandler Tapped;

        // For the host: the user tapped the view this recognizer is attached to.
        public void SendTapped(View sender)
        {
            var command = Command;
            if (command != null && command.CanExecute(CommandParameter))
            {
                command.Execute(CommandParameter);
            }
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        }
    }

    public class ResourceDictionary : IEnumerable<KeyValuePair<string, object>>
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ICollection<ResourceDictionary> MergedDictionaries { get; } = new List<ResourceDictionary>();

        public object this[string key]
        {
            get
            {
                object value;
                if (TryGetValue(key, out value))
                {
                    return value;
                }
                throw new KeyNotFoundException("The resource '" + key + "' is not present in the dictionary.");
            }
            set { values[key] = value; }
        }

        public int Count
        {
            get { return values.Count; }
        }

        public ICollection<string> Keys
        {
            get { return values.Keys; }
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
        }

        public void Add(Style style)
        {
            values[style.TargetType.FullName] = style;
        }

        public void Add(ResourceDictionary merged)
        {
            MergedDictionaries.Add(merged);
        }

        public bool ContainsKey(string key)
        {
            object value;
            return TryGetValue(key, out value);
        }

        public bool Remove(string key)
        {
            return values.Remove(key);
        }

        public void Clear()
        {
            values.Clear();
        }

        public bool TryGetValue(string key, out object value)
        {
            if (values.TryGetValue(key, out value))
            {
                return true;
            }
            foreach (var merged in MergedDictionaries)
            {
                if (merged.TryGetValue(key, out value))
                {
                    return true;
                }
            }
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    [ContentProperty("Setters")]
    public sealed class Style
    {
        public Style(Type targetType)
        {
            TargetType = targetType;
        }

        public Type TargetType { get; }
        public Style BasedOn { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        IEnumerable<Setter> AllSetters()
        {
            var result = new List<Setter>();
            if (BasedOn != null)
            {
                result.AddRange(BasedOn.AllSetters());
            }
            result.AddRange(Setters);
            return result;
        }

        internal void Apply(BindableObject target)
        {
            foreach (var setter in AllSetters())
            {
                if (setter.Property != null)
                {
                    target.SetValueCore(setter.Property, setter.Value, true);
                }
            }
        }

        internal void UnApply(BindableObject target)
        {
            foreach (var setter in AllSetters())
            {
                if (setter.Property != null)
                {
                    target.ClearStyleValue(setter.Property);
                }
            }
        }
    }

    [ContentProperty("Value")]
    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
    }

    public abstract class Effect
    {
        protected Effect()
        {
        }

        public string ResolveId { get; internal set; }
    }

    public class RoutingEffect : Effect
    {
        protected RoutingEffect(string effectId)
        {
            ResolveId = effectId;
        }
    }
}
