// Stand-in for Xamarin.Forms (no renderer): layouts (no measuring; they only hold their children).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms
{
    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create("Padding", typeof(Thickness), typeof(Layout), default(Thickness));

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }
    }

    [ContentProperty("Children")]
    public abstract class Layout<T> : Layout where T : View
    {
        readonly ElementCollection<T> children;

        protected Layout()
        {
            children = CreateChildren();
        }

        internal virtual ElementCollection<T> CreateChildren()
        {
            return new ElementCollection<T>(this);
        }

        public IList<T> Children
        {
            get { return children; }
        }
    }

    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create("Orientation", typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create("Spacing", typeof(double), typeof(StackLayout), 6d);

        public StackOrientation Orientation
        {
            get { return (StackOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public double Spacing
        {
            get { return (double)GetValue(SpacingProperty); }
            set { SetValue(SpacingProperty, value); }
        }
    }

    public interface IGridList<T> : IList<T> where T : View
    {
        void Add(View view, int left, int top);
    }

    public sealed class RowDefinition : BindableObject
    {
        public static readonly BindableProperty HeightProperty = BindableProperty.Create("Height", typeof(GridLength), typeof(RowDefinition), GridLength.Star);

        public GridLength Height
        {
            get { return (GridLength)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }
    }

    public sealed class ColumnDefinition : BindableObject
    {
        public static readonly BindableProperty WidthProperty = BindableProperty.Create("Width", typeof(GridLength), typeof(ColumnDefinition), GridLength.Star);

        public GridLength Width
        {
            get { return (GridLength)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }
    }

    // Row and column definitions inherit the grid's BindingContext.
    public class DefinitionCollection<T> : ObservableCollection<T> where T : BindableObject
    {
        internal BindableObject Owner;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (Owner != null)
            {
                Owner.AddInheritingChild(item);
            }
        }

        protected override void RemoveItem(int index)
        {
            if (Owner != null)
            {
                Owner.RemoveInheritingChild(this[index]);
            }
            base.RemoveItem(index);
        }

        internal void Adopt(BindableObject owner)
        {
            Owner = owner;
            foreach (var item in this)
            {
                owner.AddInheritingChild(item);
            }
        }
    }

    public sealed class RowDefinitionCollection : DefinitionCollection<RowDefinition>
    {
    }

    public sealed class ColumnDefinitionCollection : DefinitionCollection<ColumnDefinition>
    {
    }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create("RowSpacing", typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create("ColumnSpacing", typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty RowDefinitionsProperty = BindableProperty.Create("RowDefinitions", typeof(RowDefinitionCollection), typeof(Grid), null, propertyChanged: (b, o, n) => ((RowDefinitionCollection)n)?.Adopt(b), defaultValueCreator: b =>
        {
            var collection = new RowDefinitionCollection();
            collection.Adopt(b);
            return collection;
        });
        public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create("ColumnDefinitions", typeof(ColumnDefinitionCollection), typeof(Grid), null, propertyChanged: (b, o, n) => ((ColumnDefinitionCollection)n)?.Adopt(b), defaultValueCreator: b =>
        {
            var collection = new ColumnDefinitionCollection();
            collection.Adopt(b);
            return collection;
        });

        /// <summary>
        /// Grid children here accept only Add(view, left, top). Xamarin.Forms also offers Add with
        /// right and bottom bounds, plus AddHorizontal and AddVertical, which this stub lacks.
        /// </summary>
        sealed class GridChildren : ElementCollection<View>, IGridList<View>
        {
            public GridChildren(Element owner) : base(owner)
            {
            }

            public void Add(View view, int left, int top)
            {
                SetRow(view, top);
                SetColumn(view, left);
                Add(view);
            }
        }

        internal override ElementCollection<View> CreateChildren()
        {
            return new GridChildren(this);
        }

        public new IGridList<View> Children
        {
            get { return (IGridList<View>)base.Children; }
        }

        public RowDefinitionCollection RowDefinitions
        {
            get { return (RowDefinitionCollection)GetValue(RowDefinitionsProperty); }
            set { SetValue(RowDefinitionsProperty, value); }
        }

        public ColumnDefinitionCollection ColumnDefinitions
        {
            get { return (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty); }
            set { SetValue(ColumnDefinitionsProperty, value); }
        }

        public double RowSpacing
        {
            get { return (double)GetValue(RowSpacingProperty); }
            set { SetValue(RowSpacingProperty, value); }
        }

        public double ColumnSpacing
        {
            get { return (double)GetValue(ColumnSpacingProperty); }
            set { SetValue(ColumnSpacingProperty, value); }
        }

        public static void SetRow(BindableObject bindable, int value)
        {
            bindable.SetValue(RowProperty, value);
        }

        public static void SetColumn(BindableObject bindable, int value)
        {
            bindable.SetValue(ColumnProperty, value);
        }

        /// <summary>
        /// Only SetRow, SetColumn and SetRowSpan are here. Xamarin.Forms also has SetColumnSpan and
        /// the matching Get methods, so in this stub ColumnSpan can be set only through SetValue.
        /// </summary>
        public static void SetRowSpan(BindableObject bindable, int value)
        {
            bindable.SetValue(RowSpanProperty, value);
        }
    }

    public interface IAbsoluteList<T> : IList<T> where T : View
    {
        void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None);
    }

    public class AbsoluteLayout : Layout<View>
    {
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, -1, -1));
        public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);

        sealed class AbsoluteChildren : ElementCollection<View>, IAbsoluteList<View>
        {
            public AbsoluteChildren(Element owner) : base(owner)
            {
            }

            public void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None)
            {
                view.SetValue(LayoutBoundsProperty, bounds);
                view.SetValue(LayoutFlagsProperty, flags);
                Add(view);
            }
        }

        internal override ElementCollection<View> CreateChildren()
        {
            return new AbsoluteChildren(this);
        }

        public new IAbsoluteList<View> Children
        {
            get { return (IAbsoluteList<View>)base.Children; }
        }
    }

    /// <summary>
    /// This class has an empty body. In Xamarin.Forms, RelativeLayout's Children is an
    /// IRelativeList with Add overloads that take constraints, plus attached XConstraint and
    /// YConstraint properties. Here Children is a plain list, and constraints cannot be set.
    /// </summary>
    public class RelativeLayout : Layout<View>
    {
    }

    /// <summary>
    /// This class has an empty body. Xamarin.Forms' FlexLayout has Direction, Wrap, JustifyContent,
    /// AlignItems and attached child properties such as Grow and Basis, none of which exist in this
    /// stub.
    /// </summary>
    public class FlexLayout : Layout<View>
    {
    }

    [ContentProperty("Content")]
    public class ContentView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create("Content", typeof(View), typeof(ContentView), null, propertyChanged: (b, o, n) => ContentChanged((Element)b, o, n));

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        internal static void ContentChanged(Element owner, object oldValue, object newValue)
        {
            var oldElement = oldValue as Element;
            if (oldElement != null && oldElement.Parent == owner)
            {
                oldElement.Parent = null;
            }
            var newElement = newValue as Element;
            if (newElement != null)
            {
                newElement.Parent = owner;
            }
        }
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create("HasShadow", typeof(bool), typeof(Frame), true);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(Frame), Color.Default);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(float), typeof(Frame), -1.0f);

        public Frame()
        {
            Padding = new Thickness(20);
        }

        public bool HasShadow
        {
            get { return (bool)GetValue(HasShadowProperty); }
            set { SetValue(HasShadowProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public float CornerRadius
        {
            get { return (float)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
    }

    /// <summary>
    /// Xamarin.Forms' ScrollView also has ScrollX, ScrollY, ScrollToAsync and a Scrolled event.
    /// This stub keeps only the content and two settings, so the scroll position can be neither
    /// read nor set.
    /// </summary>
    [ContentProperty("Content")]
    public class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create("Content", typeof(View), typeof(ScrollView), null, propertyChanged: (b, o, n) => ContentView.ContentChanged((Element)b, o, n));
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create("Orientation", typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create("VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(ScrollView), ScrollBarVisibility.Default);

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public ScrollOrientation Orientation
        {
            get { return (ScrollOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); }
            set { SetValue(VerticalScrollBarVisibilityProperty, value); }
        }
    }
}
