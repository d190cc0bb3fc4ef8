// Stand-in for Xamarin.Forms (no renderer): list views, cells and data templates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class DataTemplate : IDataTemplate
    {
        readonly Dictionary<BindableProperty, BindingBase> bindings = new Dictionary<BindableProperty, BindingBase>();
        readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();

        public DataTemplate()
        {
        }

        public DataTemplate(Type type) : this(() => Activator.CreateInstance(type))
        {
        }

        public DataTemplate(Func<object> loadTemplate)
        {
            LoadTemplate = loadTemplate;
        }

        public Func<object> LoadTemplate { get; set; }

        public IDictionary<BindableProperty, BindingBase> Bindings
        {
            get { return bindings; }
        }

        public IDictionary<BindableProperty, object> Values
        {
            get { return values; }
        }

        public void SetBinding(BindableProperty property, BindingBase binding)
        {
            values.Remove(property);
            bindings[property] = binding;
        }

        public void SetBinding(BindableProperty property, string path)
        {
            SetBinding(property, new Binding(path));
        }

        public void SetValue(BindableProperty property, object value)
        {
            bindings.Remove(property);
            values[property] = value;
        }

        public object CreateContent()
        {
            if (LoadTemplate == null)
            {
                throw new InvalidOperationException("LoadTemplate should not be null");
            }
            object content = LoadTemplate();
            var bindable = content as BindableObject;
            if (bindable != null)
            {
                foreach (var pair in values)
                {
                    bindable.SetValue(pair.Key, pair.Value);
                }
                foreach (var pair in bindings)
                {
                    var binding = pair.Value as Binding;
                    bindable.SetBinding(pair.Key, binding != null ? binding.Clone() : pair.Value);
                }
            }
            return content;
        }
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        /// <summary>
        /// When a selector returns another DataTemplateSelector, this stub keeps asking the
        /// returned selector until it gets a plain template. Xamarin.Forms throws
        /// NotSupportedException in that case instead.
        /// </summary>
        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            var template = OnSelectTemplate(item, container);
            while (template is DataTemplateSelector)
            {
                template = ((DataTemplateSelector)template).OnSelectTemplate(item, container);
            }
            return template;
        }

        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }

    public abstract class Cell : Element
    {
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create("IsEnabled", typeof(bool), typeof(Cell), true);

        public double Height { get; set; } = -1;

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public event EventHandler Tapped;
        public event EventHandler Appearing;
        /// <summary>
        /// Nothing in this stub raises Disappearing, because Cell has no OnDisappearing or
        /// SendDisappearing here. Xamarin.Forms raises it when the cell's row leaves the screen.
        /// </summary>
        public event EventHandler Disappearing;

        protected virtual void OnTapped()
        {
            Tapped?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnAppearing()
        {
            Appearing?.Invoke(this, EventArgs.Empty);
        }

        internal void SendTapped()
        {
            OnTapped();
        }

        internal void SendAppearing()
        {
            OnAppearing();
        }
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        View view;

        public View View
        {
            get { return view; }
            set
            {
                if (view == value)
                {
                    return;
                }
                if (view != null && view.Parent == this)
                {
                    view.Parent = null;
                }
                view = value;
                if (view != null)
                {
                    view.Parent = this;
                }
                OnPropertyChanged("View");
            }
        }
    }

    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(TextCell), null);
        public static readonly BindableProperty DetailProperty = BindableProperty.Create("Detail", typeof(string), typeof(TextCell), null);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(TextCell), Color.Default);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string Detail
        {
            get { return (string)GetValue(DetailProperty); }
            set { SetValue(DetailProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }
    }

    public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(ItemsView<TVisual>), null, propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(ItemsView<TVisual>), null, propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnItemsChanged());

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            CollectionNotifications.Move(oldValue, newValue, OnCollectionChanged);
            OnItemsChanged();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnItemsChanged();
        }

        internal virtual void OnItemsChanged()
        {
        }
    }

    public class ListView : ItemsView<Cell>
    {
        public static readonly BindableProperty IsGroupingEnabledProperty = BindableProperty.Create("IsGroupingEnabled", typeof(bool), typeof(ListView), false, propertyChanged: (b, o, n) => ((ListView)b).OnItemsChanged());
        public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create("GroupHeaderTemplate", typeof(DataTemplate), typeof(ListView), null, propertyChanged: (b, o, n) => ((ListView)b).OnItemsChanged());
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create("Header", typeof(object), typeof(ListView), null, propertyChanged: (b, o, n) => ContentView.ContentChanged((Element)b, o, n));
        public static readonly BindableProperty FooterProperty = BindableProperty.Create("Footer", typeof(object), typeof(ListView), null, propertyChanged: (b, o, n) => ContentView.ContentChanged((Element)b, o, n));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(ListView), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((ListView)b).ItemSelected?.Invoke(b, new SelectedItemChangedEventArgs(n, ((ListView)b).IndexOf(n))));
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create("SelectionMode", typeof(ListViewSelectionMode), typeof(ListView), ListViewSelectionMode.Single);
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create("RowHeight", typeof(int), typeof(ListView), -1);
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create("HasUnevenRows", typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create("SeparatorVisibility", typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
        public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create("SeparatorColor", typeof(Color), typeof(ListView), Color.Default);
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create("IsRefreshing", typeof(bool), typeof(ListView), false, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create("RefreshCommand", typeof(ICommand), typeof(ListView), null);

        readonly Dictionary<object, Cell> cells = new Dictionary<object, Cell>(ReferenceEqualityComparer.Instance);
        readonly HashSet<object> appeared = new HashSet<object>(ReferenceEqualityComparer.Instance);

        public ListView() : this(ListViewCachingStrategy.RetainElement)
        {
        }

        public ListView(ListViewCachingStrategy cachingStrategy)
        {
            CachingStrategy = cachingStrategy;
        }

        public ListViewCachingStrategy CachingStrategy { get; }

        public bool IsGroupingEnabled
        {
            get { return (bool)GetValue(IsGroupingEnabledProperty); }
            set { SetValue(IsGroupingEnabledProperty, value); }
        }

        public DataTemplate GroupHeaderTemplate
        {
            get { return (DataTemplate)GetValue(GroupHeaderTemplateProperty); }
            set { SetValue(GroupHeaderTemplateProperty, value); }
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public object Footer
        {
            get { return GetValue(FooterProperty); }
            set { SetValue(FooterProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public ListViewSelectionMode SelectionMode
        {
            get { return (ListViewSelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        public int RowHeight
        {
            get { return (int)GetValue(RowHeightProperty); }
            set { SetValue(RowHeightProperty, value); }
        }

        public bool HasUnevenRows
        {
            get { return (bool)GetValue(HasUnevenRowsProperty); }
            set { SetValue(HasUnevenRowsProperty, value); }
        }

        public SeparatorVisibility SeparatorVisibility
        {
            get { return (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); }
            set { SetValue(SeparatorVisibilityProperty, value); }
        }

        public Color SeparatorColor
        {
            get { return (Color)GetValue(SeparatorColorProperty); }
            set { SetValue(SeparatorColorProperty, value); }
        }

        public bool IsRefreshing
        {
            get { return (bool)GetValue(IsRefreshingProperty); }
            set { SetValue(IsRefreshingProperty, value); }
        }

        public ICommand RefreshCommand
        {
            get { return (ICommand)GetValue(RefreshCommandProperty); }
            set { SetValue(RefreshCommandProperty, value); }
        }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<ItemVisibilityEventArgs> ItemAppearing;
        /// <summary>
        /// ItemDisappearing is declared but never raised in this stub. Xamarin.Forms raises it as a
        /// row scrolls out of view.
        /// </summary>
        public event EventHandler<ItemVisibilityEventArgs> ItemDisappearing;

        internal override void OnItemsChanged()
        {
            foreach (var cell in cells.Values)
            {
                cell.Parent = null;
            }
            cells.Clear();
        }

        // For the host: the rows as shown, in order. Each entry is (group, item, isGroupHeader).
        public IEnumerable<Tuple<object, object, bool>> HostRows()
        {
            var rows = new List<Tuple<object, object, bool>>();
            if (ItemsSource == null)
            {
                return rows;
            }
            foreach (object entry in ItemsSource)
            {
                if (IsGroupingEnabled)
                {
                    rows.Add(Tuple.Create(entry, entry, true));
                    var group = entry as IEnumerable;
                    if (group != null && !(entry is string))
                    {
                        foreach (object item in group)
                        {
                            rows.Add(Tuple.Create(entry, item, false));
                        }
                    }
                }
                else
                {
                    rows.Add(Tuple.Create((object)null, entry, false));
                }
            }
            return rows;
        }

        // For the host: the cell that shows an item (or a group header), created once from the template with the item as BindingContext.
        public Cell HostCell(object item, bool isGroupHeader)
        {
            Cell cell;
            if (item != null && cells.TryGetValue(item, out cell) && (isGroupHeader == (cell.StyleId == "\u0001group")))
            {
                return cell;
            }
            var template = isGroupHeader ? GroupHeaderTemplate : ItemTemplate;
            var selector = template as DataTemplateSelector;
            if (selector != null)
            {
                template = selector.SelectTemplate(item, this);
            }
            if (template == null)
            {
                cell = new TextCell { Text = item?.ToString() };
            }
            else
            {
                object content = template.CreateContent();
                // A template whose content is not a Cell is wrapped in a ViewCell here; content
                // that is not a View gives a ViewCell whose View is null. Xamarin.Forms casts the
                // template content to Cell, so such a template fails there.
                cell = content as Cell;
                if (cell == null)
                {
                    cell = new ViewCell { View = content as View };
                }
            }
            if (isGroupHeader)
            {
                cell.StyleId = "\u0001group";
            }
            cell.BindingContext = item;
            cell.Parent = this;
            if (item != null && !isGroupHeader)
            {
                cells[item] = cell;
            }
            return cell;
        }

        // For the host: the row became visible on screen (raised once per item).
        public void SendItemAppearing(object item)
        {
            // The appeared set makes ItemAppearing fire at most once per item, compared by
            // reference, for the life of this ListView, even after ItemsSource changes, since
            // OnItemsChanged clears only the cells. Xamarin.Forms raises it again each time a row
            // comes back into view.
            if (item == null || !appeared.Add(item))
            {
                return;
            }
            Cell cell;
            if (cells.TryGetValue(item, out cell))
            {
                cell.SendAppearing();
            }
            ItemAppearing?.Invoke(this, new ItemVisibilityEventArgs(item, IndexOf(item)));
        }

        // For the host: the user tapped a row.
        public void SendItemTapped(object item)
        {
            object group = null;
            foreach (var row in HostRows())
            {
                if (!row.Item3 && Equals(row.Item2, item))
                {
                    group = row.Item1;
                    break;
                }
            }
            Cell cell;
            if (item != null && cells.TryGetValue(item, out cell))
            {
                if (!cell.IsEnabled)
                {
                    return;
                }
                cell.SendTapped();
            }
            if (SelectionMode != ListViewSelectionMode.None)
            {
                SelectedItem = item;
            }
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(group, item, IndexOf(item)));
        }

        int IndexOf(object item)
        {
            int index = 0;
            foreach (var row in HostRows())
            {
                if (!row.Item3)
                {
                    if (Equals(row.Item2, item))
                    {
                        return index;
                    }
                    index++;
                }
            }
            return -1;
        }
    }

    // Moves a list's collection-change handler from the old items source to the new one.
    static class CollectionNotifications
    {
        public static void Move(object oldValue, object newValue, NotifyCollectionChangedEventHandler handler)
        {
            var oldNotifier = oldValue as INotifyCollectionChanged;
            if (oldNotifier != null)
            {
                oldNotifier.CollectionChanged -= handler;
            }
            var newNotifier = newValue as INotifyCollectionChanged;
            if (newNotifier != null)
            {
                newNotifier.CollectionChanged += handler;
            }
        }
    }
}
