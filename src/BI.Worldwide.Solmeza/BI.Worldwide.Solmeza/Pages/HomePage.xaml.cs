namespace FendaRex.Solmeza.Pages
{
    using CarouselView.FormsPlugin.Abstractions;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    using FendaRex.Solmeza.Helpers;

    public partial class HomePage : ContentPage
    {
        private DataTemplate CreateCmsContentTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);

                var webView = new ScrollableWebView();
                ((INameScope)nameScope).RegisterName("CMSWebView", webView);
                if (webView.StyleId == null)
                {
                    webView.StyleId = "CMSWebView";
                }

                Grid.SetRow(webView, 0);
                webView.Navigating += CMSWebView_Navigating;
                webView.HorizontalOptions = LayoutOptions.Fill;
                webView.VerticalOptions = LayoutOptions.FillAndExpand;
                webView.HeightRequest = 400d;

                var source = new HtmlWebViewSource();
                source.SetBinding(HtmlWebViewSource.HtmlProperty, "Body");
                webView.Source = source;

                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.Children.Add(webView);

                var frame = new Frame { HasShadow = true, Content = grid };
                var contentView = new ContentView { Padding = new Thickness(2d), Content = frame };

                cell.View = contentView;
                return cell;
            });
        }

        private DataTemplate CreateMessageTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();
                NameScope.SetNameScope(cell, new NameScope());

                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                var titleLabel = new Label();
                Grid.SetRow(titleLabel, 0);
                titleLabel.Style = (Style)FindStaticResource("hubComponentTitleLabelStyle");
                titleLabel.Text = "Message Page";
                grid.Children.Add(titleLabel);

                var articleCarousel = new CarouselViewControl();
                Grid.SetRow(articleCarousel, 1);
                articleCarousel.Margin = new Thickness(0d, 10d, 0d, 0d);
                articleCarousel.SetBinding(CarouselViewControl.ItemsSourceProperty, "Data.Articles");
                articleCarousel.HeightRequest = 200d;
                articleCarousel.HorizontalOptions = LayoutOptions.FillAndExpand;
                articleCarousel.ShowArrows = true;
                articleCarousel.ShowIndicators = true;
                articleCarousel.InterPageSpacing = 10;
                articleCarousel.ItemTemplate = CreateArticleTemplate();
                grid.Children.Add(articleCarousel);

                var frame = new Frame { HasShadow = true, Content = grid };
                var contentView = new ContentView { Padding = new Thickness(2d), Content = frame };

                cell.View = contentView;
                return cell;
            });
        }

        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
