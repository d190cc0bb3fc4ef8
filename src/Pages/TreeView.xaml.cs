/*
 * Builds a collapsible, tree-style menu from nested classes nested inside the TreeView page.
 * AccordionView is a scroll view that creates one AccordionSectionView for each item in its
 * ItemsSource and sets that item as the section's BindingContext. Each section has a tappable
 * header with an icon and a title, plus a content stack that holds one row for each item in the
 * section's own ItemsSource. Tapping a header expands or collapses the rows when there are any,
 * then either opens a fixed page chosen by the title text or passes the bound Section to
 * TreeModelViewPage. Tapping a row's title passes its bound SubMenu to TreeModelViewPage.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FendaRex.Solmeza.PageModels;
using System.Collections;

namespace FendaRex.Solmeza.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TreeView : ContentPage
    {
        public TreeView()
		{
		}

        /// <summary>
        /// One top-level menu entry: a header row stacked above a content stack of child rows. The
        /// content stack is built from the section's ItemsSource and is shown or hidden by tapping
        /// the header.
        /// </summary>
        public class AccordionSectionView : StackLayout
        {
            private DataTemplate _childTemplate;
            private TapGestureRecognizer menuTapRecognizer;
            private bool _isExpanded = false;
            /// <summary>
            /// Starts with a height request of zero, so the section begins collapsed even before
            /// any rows are added.
            /// </summary>
            private StackLayout _content = new StackLayout { HeightRequest = 0 };
            private Color _headerColor = Color.FromHex("#ffffff");
            private ImageSource _arrowRight = ImageSource.FromFile("ic_keyboard_arrow_right_white_24dp.png");
            private ImageSource _arrowDown = ImageSource.FromFile("ic_keyboard_arrow_down_white_24dp.png");
            /// <summary>
            /// Header container that places the icon and title with proportional bounds, set in the
            /// constructor.
            /// </summary>
            private AbsoluteLayout _header = new AbsoluteLayout();
            private Image _headerIcon = new Image { VerticalOptions= LayoutOptions.Center, WidthRequest = 30, HeightRequest= 30};
            private Label _headerTitle = new Label { TextColor = Color.FromHex("#B20838"), VerticalTextAlignment = TextAlignment.Center,HeightRequest = 50 };
            private TreeModelViewPage _menuPage = null;

            /// <summary>
            /// The change callback rebuilds the child rows each time a different list is assigned.
            /// </summary>
            public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
                propertyName: "ItemsSource",
                returnType: typeof(IList),
                declaringType: typeof(AccordionSectionView),
                defaultValue: default(IList),
                propertyChanged: PopulateList);

            public IList ItemsSource
            {
                get { return (IList)GetValue(ItemsSourceProperty); }
                set { SetValue(ItemsSourceProperty, value); }
            }

            public static readonly BindableProperty TitleProperty = BindableProperty.Create(
                propertyName: "Title",
                returnType: typeof(string),
                declaringType: typeof(AccordionSectionView),
                defaultValue: default(string),
                propertyChanged: ChangeTitle);

            public string Title
            {
                get { return (string)GetValue(TitleProperty); }
                set { SetValue(TitleProperty, value); }
            }

            /// <summary>
            /// This property has no change callback, so its value is only read inside PopulateList.
            /// </summary>
            public static readonly BindableProperty IconSourceProperty = BindableProperty.Create(
                propertyName: "ImageSource",
                returnType: typeof(string),
                declaringType: typeof(AccordionSectionView),
                defaultValue: default(string));

            public string IconSource
            {
                get { return (string)GetValue(IconSourceProperty); }
                set { SetValue(IconSourceProperty, value); }
            }

            /// <summary>
            /// The template builds each child row, and the rows get their data from BindingContext.
            /// The header alone gets a tap recognizer; taps on child rows are handled by the rows
            /// themselves.
            /// </summary>
            public AccordionSectionView(DataTemplate subMenuItemTemplate, ScrollView parent, TreeModelViewPage menuPage)
            {
                _menuPage = menuPage;
                _childTemplate = subMenuItemTemplate;

                _headerTitle.BackgroundColor = _headerColor;
                _header.BackgroundColor = _headerColor;
                // With AbsoluteLayoutFlags.All, every value is proportional. The icon sits at x 0
                // and takes 20% of the width at full height. The title uses x 1, which aligns it
                // to the right edge, and takes the remaining 80%.
                _header.Children.Add(_headerIcon, new Rectangle(0, 1, 0.2, 1), AbsoluteLayoutFlags.All);
                _header.Children.Add(_headerTitle, new Rectangle(1, 1, 0.8, 1), AbsoluteLayoutFlags.All);

                this.Spacing = 0;
                this.Children.Add(_header);
                this.Children.Add(_content);

                // The command wraps an async lambda, so the tap returns at once while the toggle
                // and navigation run.
                menuTapRecognizer = new TapGestureRecognizer {
                Command = new Command(async () => {
                    await HandleMenuItemTap();
                    })
                };
                _header.GestureRecognizers.Add(menuTapRecognizer);
            }

           
            /// <summary>
            /// Toggles the section first, but only if it has child rows, then checks the title text
            /// to choose a destination. Because of this order, a titled section with rows both
            /// expands or collapses and navigates. Each match on a fixed title returns early.
            /// </summary>
            async Task HandleMenuItemTap()
            {
                if (_content.Children.Count > 0)
                {
                    if (_isExpanded)
                    {
                        _headerIcon.Source= _arrowRight;
                        _headerIcon.HeightRequest = 20;
                        _headerIcon.WidthRequest = 20;
                        _content.HeightRequest = 0;
                        _content.IsVisible = false;
                        _isExpanded = false;
                    }
                    else
                    {
                        _headerIcon.Source = _arrowDown;
                        _headerIcon.HeightRequest = 20;
                        _headerIcon.WidthRequest = 20;
                        // The height is 50 per row, which matches the HeightRequest of
                        // AccordionSubSectionView. For example, 3 rows give 150.
                        _content.HeightRequest = ((_content.Children.Count) * 50);
                        _content.IsVisible = true;
                        _isExpanded = true;
                    }
                }
                if (_headerTitle.Text.Equals("Home"))
                {
                    await LeftDrawerPage.Current.LaunchHomePage();
                    return;
                }
                else if (_headerTitle.Text.Equals("My Profile"))
                {
                    await LeftDrawerPage.Current.LaunchMyProfile();
                    return;
                }
                else if (_headerTitle.Text.Equals("Redeem Rewards"))
                {
                    await LeftDrawerPage.Current.LaunchRedeemPoints();
                    return;
                }
                else if (_headerTitle.Text.Equals("Claim Points"))
                {
                    await LeftDrawerPage.Current.LaunchClaimCoupon();
                    return;
                }
                else if (_headerTitle.Text.Equals("Security Settings"))
                {
                    await LeftDrawerPage.Current.LaunchSecuritySettings();
                    return;
                }
                else if (_headerTitle.Text.Equals("Logout"))
                {
                    // Writes a value into the application's Properties dictionary before going to
                    // the start-up page.
                    App.Current.Properties["IsLoggedIn"] = "True";
                    await LeftDrawerPage.Current.LaunchStartUpPage(true);
                    return;
                }
                else if (_headerTitle.Text.Equals("Q & A"))
                {
                    await LeftDrawerPage.Current.LaunchBricksPage("Q & A");
                    return;
                }
                else
                {
                    // The label inherits the section's BindingContext, which is the item that
                    // AccordionView assigned. The call is made only when that item is a Section;
                    // for any other type the tap does nothing beyond the toggle.
                    var menuItemTapped = _headerTitle.BindingContext as Section;
                    if (menuItemTapped != null)
                    {
                        await TreeModelViewPage.MenuItemTappedAsync(menuItemTapped);
                    }
                }
            }

            void ChangeTitle()
            {
                _headerTitle.Text = Title;
            }

            void PopulateList()
            {
                // Clears the old rows first, so assigning a new list replaces the rows instead of
                // adding to them.
                _content.Children.Clear();
                // ItemsSource must be non-null here, because a foreach over null throws.
                foreach (var item in ItemsSource)
                {
                    var child = (View)_childTemplate.CreateContent();
                    child.BindingContext = item;
                    _content.Children.Add(child);
                }

                // A section with rows shows the right arrow, marking it as expandable. A section
                // with no rows falls back to IconSource, and only when IconSource was already set
                // when this ran. Setting IconSource later does not update the icon.
                if (_content.Children.Count > 0)
                {
                    _headerIcon.Source = _arrowRight;
                    _headerIcon.HeightRequest = 20;
                    _headerIcon.WidthRequest = 20;
                }
                else if (!string.IsNullOrEmpty(IconSource))
                {
                    _headerIcon.Source = ImageSource.FromFile(IconSource);
                }

            }

            private static void ChangeTitle(BindableObject bindable, object oldValue, object newValue)
            {
                // Compares the two values as objects, meaning by reference, so this skips only
                // when the very same instance is assigned again.
                if (oldValue == newValue)
                {
                    return;
                }

                ((AccordionSectionView)bindable).ChangeTitle();
            }

            /// <summary>
            /// Static entry point for the ItemsSource change callback; it forwards to the instance
            /// method on the view that changed.
            /// </summary>
            private static void PopulateList(BindableObject bindable, object oldValue, object newValue)
            {
                if (oldValue == newValue)
                {
                    return;
                }

                ((AccordionSectionView)bindable).PopulateList();
            }
        }

        /// <summary>
        /// One child row inside a section. Its label displays the Name of its BindingContext, and
        /// tapping the label reports the bound SubMenu.
        /// </summary>
        public class AccordionSubSectionView : AbsoluteLayout
        {
            TapGestureRecognizer subMenuTapRecognizer;
            private Label title;
            private Image icon;

            public AccordionSubSectionView()
            {
                Padding = 5;
                // This fixed 50 is the per-row height that AccordionSectionView uses to size its
                // expanded content.
                HeightRequest = 50;
                BackgroundColor = Color.White;
                title = new Label { HorizontalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center };
                title.SetBinding(Label.TextProperty, "Name");
                title.TextColor = Color.FromHex("#B20838");
                
                // The left margin of 50 indents the row's text under its parent header.
                title.Margin = new Thickness(50, 0, 0, 0);

                Children.Add(title, new Rectangle(0, 0.5, 1, 1), AbsoluteLayoutFlags.All);

                subMenuTapRecognizer = new TapGestureRecognizer
                {
                    Command = new Command(() => {
                        HandleSubMenuItemTap();
                    })
                };
                // The recognizer is attached to the label, not the whole row, so only taps that
                // land on the text are handled.
                title.GestureRecognizers.Add(subMenuTapRecognizer);

            }

            private void HandleSubMenuItemTap()
            {
                // The label inherits the row's BindingContext. The call is made only when that
                // item is a SubMenu.
                var subMenuItem = title.BindingContext as SubMenu;
                if (subMenuItem != null)
                {
                    TreeModelViewPage.SubMenuItemTapped(subMenuItem);
                }

            }

        }

        /// <summary>
        /// The root of the tree: a scroll view whose single stack holds one AccordionSectionView
        /// for each top-level item.
        /// </summary>
        public class AccordionView : ScrollView
        {
            public DataTemplate MenuItemTemplate { get; set; }

            public DataTemplate SubMenuItemTemplate { get; set; }

            /// <summary>
            /// Changing this list rebuilds every section through PopulateList.
            /// </summary>
            public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
                propertyName: "ItemsSource",
                returnType: typeof(IList),
                declaringType: typeof(AccordionSectionView),
                defaultValue: default(IList),
                propertyChanged: PopulateList);

            public IList ItemsSource
            {
                get { return (IList)GetValue(ItemsSourceProperty); }
                set { SetValue(ItemsSourceProperty, value); }
            }

            private StackLayout _layout = new StackLayout { Spacing = 1 };

            /// <summary>
            /// MenuItemTemplate is replaced here with a template that creates AccordionSectionView
            /// instances. Each instance shares the given row template and menu page, and receives
            /// this scroll view as its parent.
            /// </summary>
            public AccordionView(DataTemplate subMenutemTemplate, TreeModelViewPage menuPage)
            {
                SubMenuItemTemplate = subMenutemTemplate;
                MenuItemTemplate = new DataTemplate(() =>
                {
                    return new AccordionSectionView(subMenutemTemplate, this, menuPage);
                });

                _layout.BackgroundColor = Color.Transparent;
                Content = _layout;
            }

            void PopulateList()
            {
                // Clears and recreates all sections, so any expanded state is lost when a new list
                // is assigned.
                _layout.Children.Clear();
                foreach (var item in ItemsSource)
                {
                    // Each item becomes the section's BindingContext.
                    View menuItemView = (View)MenuItemTemplate.CreateContent();
                    menuItemView.BindingContext = item;
                    _layout.Children.Add(menuItemView);
                }

            }


            /// <summary>
            /// Static entry point for the ItemsSource change callback. It skips only when the same
            /// list instance is assigned again.
            /// </summary>
            private static void PopulateList(BindableObject bindable, object oldValue, object newValue)
            {
                if (oldValue == newValue)
                {
                    return;
                }

                ((AccordionView)bindable).PopulateList();
            }
        }
    }
}
