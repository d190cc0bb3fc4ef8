// Stand-in for CarouselView.FormsPlugin: a view that pages through its items with a template (it shows the first page).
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

        public bool ShowIndicators { get; set; }

        public int InterPageSpacing { get; set; }

        void ShowPage()
        {
            var item = ItemsSource?.Cast<object>().FirstOrDefault();
            var view = item == null || itemTemplate == null ? null : itemTemplate.CreateContent() as View;
            if (view != null)
            {
                view.BindingContext = item;
            }
            Content = view;
        }
    }
}
