/*
 * Builds HomePage's list and carousel item templates in code rather than markup. Each factory
 * returns a DataTemplate whose lambda runs once for each item shown, creating fresh views that
 * bind to that item. The CMS template renders an item's HTML body in a web view. The message
 * template shows a titled carousel whose pages come from the article template. Both cell templates
 * wrap their content in a shadowed frame inside 2-unit padding.
 */
namespace FendaRex.Solmeza.Pages
{
    using CarouselView.FormsPlugin.Abstractions;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    using FendaRex.Solmeza.Helpers;

    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Items shown with this template must expose a Body property holding HTML, which becomes
        /// the web view's page.
        /// </summary>
        private DataTemplate CreateCmsContentTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();
                var nameScope = new NameScope();
                // Each cell gets its own name scope, so every created cell can register the same
                // "CMSWebView" name without clashing with the others.
                NameScope.SetNameScope(cell, nameScope);

                var webView = new ScrollableWebView();
                ((INameScope)nameScope).RegisterName("CMSWebView", webView);
                // An existing StyleId is kept, and only a missing one falls back to the registered
                // name.
                if (webView.StyleId == null)
                {
                    webView.StyleId = "CMSWebView";
                }

                Grid.SetRow(webView, 0);
                webView.Navigating += CMSWebView_Navigating;
                webView.HorizontalOptions = LayoutOptions.Fill;
                webView.VerticalOptions = LayoutOptions.FillAndExpand;
                // The fixed 400-unit request sets the cell's height, and the web view fills the
                // single star row below it.
                webView.HeightRequest = 400d;

                var source = new HtmlWebViewSource();
                // The "Body" path resolves against the item the cell is bound to, so each cell
                // shows its own item's HTML.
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

        /// <summary>
        /// Items using this template need a Data object with an Articles collection, which feeds
        /// the carousel.
        /// </summary>
        private DataTemplate CreateMessageTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();
                NameScope.SetNameScope(cell, new NameScope());

                var grid = new Grid();
                // The Auto row sizes to the title label, and the star row gives the carousel the
                // remaining height.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                var titleLabel = new Label();
                Grid.SetRow(titleLabel, 0);
                // If the key resolves to something other than a Style, this cast throws
                // InvalidCastException.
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
                // Every message cell builds its own article template instance.
                articleCarousel.ItemTemplate = CreateArticleTemplate();
                grid.Children.Add(articleCarousel);

                var frame = new Frame { HasShadow = true, Content = grid };
                var contentView = new ContentView { Padding = new Thickness(2d), Content = frame };

                cell.View = contentView;
                return cell;
            });
        }

        /// <summary>
        /// This returns a bare Grid rather than a ViewCell, because each carousel page is a plain
        /// view.
        /// </summary>
        private DataTemplate CreateArticleTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                // With only one star row, the 3 weight simply makes the image take all height left
                // after the text row.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3d, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var tap = new TapGestureRecognizer();
                tap.Tapped += MessageArticle_Tapped;
                // The recognizer sits on the whole grid, so a tap on the image or the text raises
                // MessageArticle_Tapped, with the grid as sender.
                grid.GestureRecognizers.Add(tap);

                var teaserImage = new Image { Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };
                Grid.SetRow(teaserImage, 0);
                teaserImage.SetBinding(Image.SourceProperty, "TeaserImage");
                grid.Children.Add(teaserImage);

                var titleLabel = new Label { Style = (Style)FindStaticResource("messagePageHubComponentTitleLabelStyle") };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                // The title and teaser visibility follow the article's ShowTitle and
                // ShowTeaserText flags.
                titleLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowTitle");

                var teaserLabel = new Label { Style = (Style)FindStaticResource("messagePageHubComponentTeaserLabelStyle") };
                teaserLabel.SetBinding(Label.TextProperty, "TeaserText");
                teaserLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowTeaserText");

                // In the ARGB form #77FFFFFF, alpha 0x77 is 119/255, about 47%, so the text sits
                // on translucent white over the image.
                var textStack = new StackLayout { BackgroundColor = Color.FromHex("#77FFFFFF") };
                Grid.SetRow(textStack, 1);
                textStack.Children.Add(titleLabel);
                textStack.Children.Add(teaserLabel);
                grid.Children.Add(textStack);

                return grid;
            });
        }
    }
}
