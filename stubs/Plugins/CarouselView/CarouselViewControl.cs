// Stand-in for CarouselView.FormsPlugin: a view that pages through its items with a template (it shows the page at its position; with ShowArrows, tappable arrows move it).
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowPage());

        DataTemplate itemTemplate;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return itemTemplate; }
            set { itemTemplate = value; ShowPage(); }
        }

        public bool ShowArrows { get; set; }

        /// <summary>
        /// ShowIndicators and InterPageSpacing are only stored here, unlike the plugin, which uses
        /// them to draw page indicators and space the pages.
        /// </summary>
        public bool ShowIndicators { get; set; }

        public int InterPageSpacing { get; set; }

        int position;

        void ShowPage()
        {
            var items = ItemsSource?.Cast<object>().ToList();
            position = Math.Max(0, Math.Min(position, (items?.Count ?? 0) - 1));
            var item = items?.ElementAtOrDefault(position);
            var view = item == null || itemTemplate == null ? null : itemTemplate.CreateContent() as View;
            if (view != null)
            {
                view.BindingContext = item;
            }
            Content = view == null || !ShowArrows ? view : new StackLayout { Orientation = StackOrientation.Horizontal, Children = { Arrow("‹", -1), view, Arrow("›", 1) } };
        }

        View Arrow(string text, int step)
        {
            var arrow = new Label { Text = text };
            arrow.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { position += step; ShowPage(); }) });
            return arrow;
        }
    }
}
