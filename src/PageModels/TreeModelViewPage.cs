/*
 * Builds the drawer's menu page, which shows a loading label until GetBearerTokenAndMenuAsync,
 * started from the constructor without being awaited, finishes. That method gets a bearer token
 * from the cached Data.userBearerToken or from the service. It loads the profile into
 * Global.userdata if needed, fetches the server menus and merges them with fixed sections. It then
 * appends sections enabled for the user's country and swaps in a header plus the accordion bound
 * to TreeViewModel.Sections. The static tap handlers pass a section's or sub-menu's MenuItem to
 * ProcessMenuTap, which routes on MenuType to LeftDrawerPage.Current launch methods, sometimes
 * setting static URLs in AppConstants.Urls first.
 */
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.Networking;
using FendaRex.Solmeza.Pages;
using static FendaRex.Solmeza.Pages.TreeView;
using FendaRex.Solmeza.Util;
using ImageCircle.Forms.Plugin.Abstractions;
using Newtonsoft.Json;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using MenuItem = FendaRex.Solmeza.Models.MenuItem;

namespace FendaRex.Solmeza.PageModels
{
    public class TreeModelViewPage : ContentPage
    {
        /// <summary>
        /// Starts as an empty list, so the section loop below runs zero times if the menu response
        /// cannot be deserialized.
        /// </summary>
        private List<MenuItem> menus = new List<MenuItem>();
        /// <summary>
        /// This page's own client is used for menus and the profile picture, while the token,
        /// profile and language calls go through App.servicesClient.
        /// </summary>
        private ServicesClient servicesClient = new ServicesClient();
        string bearerToken = string.Empty;
        /// <summary>
        /// Becomes true only after a token is accepted. While it stays false, the loading label
        /// remains as the page content.
        /// </summary>
        private bool gotBearerToken = false;
        DataTemplate subMenuItemTemplate;
        AccordionView accordionView;
        TreeViewModel treeViewModel;
        public TreeModelViewPage()
        {
            Title = "Menu";
            Icon = "ic_menu_white.png";
            // This placeholder is replaced only at the end of GetBearerTokenAndMenuAsync, after a
            // token has been obtained.
            Content = new Label { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Text = "Loading. Please wait." };
            subMenuItemTemplate = new DataTemplate(typeof(AccordionSubSectionView));
            accordionView = new AccordionView(subMenuItemTemplate, this);
            // The "Sections" path resolves against the BindingContext that is assigned once the
            // section list has been built.
            accordionView.SetBinding(AccordionView.ItemsSourceProperty, "Sections");
            // These three bindings map each Section's Title, ImageSource and SubMenus onto the
            // accordion's section view.
            accordionView.MenuItemTemplate.SetBinding(AccordionSectionView.TitleProperty, "Title");
            accordionView.MenuItemTemplate.SetBinding(AccordionSectionView.IconSourceProperty, "ImageSource");
            accordionView.MenuItemTemplate.SetBinding(AccordionSectionView.ItemsSourceProperty, "SubMenus");
            treeViewModel = new TreeViewModel();
            // The task is not awaited, so the constructor returns with the loading label while the
            // menu loads in the background.
            GetBearerTokenAndMenuAsync();
        }

        public async Task GetBearerTokenAndMenuAsync()
        {
            // A token already cached in Data.userBearerToken skips the token request altogether.
            if (string.IsNullOrEmpty(Data.userBearerToken))
            {
                var bearerTokenApiResponse = await App.servicesClient.GetUserBearerTokenAsync();
                if (bearerTokenApiResponse != null)
                {
                    // Any status other than OK, or a null response, leaves gotBearerToken false,
                    // and the page stays on the loading label.
                    if (bearerTokenApiResponse.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        try
                        {
                            var bearerTokenResponse = JsonConvert.DeserializeObject<BearerTokenResponse>(bearerTokenApiResponse.Content);
                            // A token is accepted only when its type matches the bearer constant,
                            // ignoring case, so "bearer" and "Bearer" are both accepted.
                            if (bearerTokenResponse.TokenType.Equals(AppConstants.ApiConstants.TokenTypeBearer, StringComparison.OrdinalIgnoreCase))
                            {
                                bearerToken = bearerTokenResponse.AccessToken;
                                gotBearerToken = true;
                            }
                        }
                        catch (JsonException ex)
                        {
                        }
                    }
                }
            }
            else
            {
                bearerToken = Data.userBearerToken;
                gotBearerToken = true;
            }

            if (gotBearerToken)
            {
                ServiceResponse service = null;
                // The profile is fetched only when no user id has been loaded yet, so a later run
                // reuses the existing Global.userdata.
                if (Global.userdata.id == null)
                {
                    service = await App.servicesClient.FetchProfileInfoAsync(bearerToken);
                    if (service != null && service.StatusCode == HttpStatusCode.OK)
                    {
                        Global.userdata = JsonConvert.DeserializeObject<UserData>(service.Content);
                        // The user's culture string becomes the app's current culture, so
                        // AppResources lookups after this point use that language.
                        CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo(Global.userdata.culture);
                        AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                    }
                }

                service = await servicesClient.GetMenus(bearerToken);
                try
                {
                    // A null service makes service.Content throw, and the catch below swallows
                    // that error. In that case, or when the JSON is bad, menus keeps its previous
                    // value.
                    menus = JsonConvert.DeserializeObject<List<MenuItem>>(service.Content);
                }
                catch (Exception e) { }

                List<Section> items = new List<Section>();
                try
                {
                    // homeSection and ExperiencePointsSection carry only a title. A tap on a
                    // section without a MenuItem reaches ProcessMenuTap with null, which then does
                    // nothing.
                    Section homeSection = new Section { Title = "Home" };
                    Section profileSection = new Section { Title = "My Profile", MenuItem = new MenuItem(), ImageSource = "icon_profile.png", SubMenus = new List<SubMenu>() };
                    Section redeemPointsSection = new Section { Title = "Redeem Rewards", MenuItem = new MenuItem(), ImageSource = "icon_reward.png", SubMenus = new List<SubMenu>() };
                    Section ExperiencePointsSection = new Section { Title = "Experience" };
                    Section claimPointsSection = new Section { Title = "Claim Points", MenuItem = new MenuItem(), ImageSource = "icon_claim.png", SubMenus = new List<SubMenu>() };
                    Section securitySection = new Section { Title = "Security Settings", MenuItem = new MenuItem(), ImageSource = "icon_securitysettings.png", SubMenus = new List<SubMenu>() };
                    Section logoutSection = new Section { Title = "Logout", MenuItem = new MenuItem(), ImageSource = "icon_logout.png", SubMenus = new List<SubMenu>() };
                    foreach (var menu in menus)
                    {
                        var section = new Section { Title = GetMenuNameByLanguage(menu), MenuItem = menu, SubMenus = new List<SubMenu>() };
                        // Icons are chosen in order: an exact name "home" (ignoring case), then
                        // the contentmanaged type, then a name containing "redeem". For example, a
                        // customBuiltPage named "Redeem Catalogue" gets icon_reward.png.
                        if (menu.Name.ToLower() == "home")
                        {
                            section.ImageSource = "icon_home.png";
                        }
                        else if (menu.MenuType.ToLower() == "contentmanaged")
                        {
                            section.ImageSource = "about.png";
                        }
                        else if (menu.Name.ToLower().Contains("redeem"))
                        {
                            section.ImageSource = "icon_reward.png";
                        }
                        else
                        {
                            section.ImageSource = "";
                        }

                        // Only Expand menus turn their children into sub-menus. Sections of any
                        // other type keep an empty SubMenus list.
                        if (menu.MenuType.Equals(AppConstants.MenuType.Expand))
                        {
                            foreach (MenuItem childMenu in menu.Children)
                            {
                                SubMenu subMenu = new SubMenu { Name = GetMenuNameByLanguage(childMenu), MenuItem = childMenu };
                                section.SubMenus.Add(subMenu);
                            }
                        }
                        items.Add(section);
                    }

                    // With no server menus, the list is built from fixed sections only: My
                    // Profile, Claim Points for retailers and mechanics, Security Settings and
                    // Logout.
                    if (menus.Count == 0)
                    {
                        items.Add(profileSection);

                        if (Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.Retailer
                            || Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.Mechanic)
                        {
                            items.Add(claimPointsSection);
                        }
                        items.Add(securitySection);
                        items.Add(logoutSection);
                    }
                    else
                    {
                        // With server menus, My Profile goes just after the first one. For
                        // example, server [Home, About] for a retailer gives [Home, My Profile,
                        // Claim Points, About, Security Settings, Logout].
                        items.Insert(1, profileSection);
                        if (Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.Retailer
                            || Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.Mechanic)
                        {
                            items.Insert(2, claimPointsSection);
                        }
                        items.Add(securitySection);
                        items.Add(logoutSection);
                    }
                    // Find returns only the first section whose title is null, so only that one is
                    // removed. If no title is null, Remove(null) does nothing.
                    items.Remove(items.Find(x => x.Title == null));

                    #region enable experience and rewards by the user's country
                    ServiceResponse serviceResponse = await App.servicesClient.GetLanguagesAsync();
                    // A default response means the loop below runs zero times when the call fails,
                    // or when the JSON deserializes to null through the ?? fallback.
                    LanguageResponse languageResonse = new LanguageResponse();
                    if (serviceResponse != null && serviceResponse.StatusCode == HttpStatusCode.OK)
                    {
                        languageResonse = JsonConvert.DeserializeObject<LanguageResponse>(serviceResponse.Content) ?? languageResonse;
                    }
                    for (int i = 0; i < (languageResonse.catalogueReferences?.Length ?? 0); i++)
                    {
                        // Each catalogue entry whose ISO code matches the user's organisation
                        // country can append Experience and Redeem Rewards after Logout.
                        if (Global.userdata.primaryOrganisation.country.IsoCode == languageResonse.catalogueReferences[i].isoCode)
                        {
                            if (languageResonse.catalogueReferences[i].isEnableExperience)
                            {
                                items.Add(ExperiencePointsSection);
                            }
                            if (languageResonse.catalogueReferences[i].isEnableMerchandise)
                            {
                                items.Add(redeemPointsSection);
                            }
                        }
                    }
                    #endregion
                    // TreeViewModel raises no change notification, so Sections must be assigned
                    // before the BindingContext is set below for the accordion to see the list.
                    treeViewModel.Sections = items;
                }
                catch (Exception exception)
                {
                    // If anything above fails, an alert is shown and Sections keeps its earlier
                    // value, which is null on the first run. The layout is still built afterwards.
                    await DisplayAlert(AppStrings.General.CatchAllAlertTitle, AppStrings.General.CatchAllAlertText, AppStrings.General.CatchAllAlertButtonText);
                }
                accordionView.BindingContext = treeViewModel;

                StackLayout leftmenuStackLayout = new StackLayout { Orientation = StackOrientation.Vertical, BackgroundColor = Color.LightGray };
                StackLayout logoStackLayout = new StackLayout { BackgroundColor = Color.FromHex("#292728"), Orientation = StackOrientation.Horizontal, Padding = 20 };

                // The header waits here for the profile picture, which falls back to
                // default_profile.png on any failure.
                var logoCircleImage = new CircleImage
                {
                    Source = await GetProfilePictureAsync(),
                    FillColor = Color.FromHex("#FFFFFF"),
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 100,
                    WidthRequest = 100
                };

                logoStackLayout.Children.Add(logoCircleImage);

                var profileView = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };

                var nameSpan = new Span
                {
                    Text = Global.userdata != null ? Global.userdata.firstName + " " + Global.userdata.lastName : "",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 16,
                    TextColor = Color.FromHex("#ffffff")
                };

                // The two newlines put the role text two lines below the name inside the same
                // label.
                var roleSpan = new Span
                {
                    Text = Global.userdata != null ? "\n\n" + Global.userdata.primaryJobRoleDescription : "",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    TextColor = Color.FromHex("#ffffff")
                };

                var formattedString = new FormattedString();
                formattedString.Spans.Add(nameSpan);
                formattedString.Spans.Add(roleSpan);

                leftmenuStackLayout.Children.Add(logoStackLayout);
                profileView.FormattedText = formattedString;
                logoStackLayout.Children.Add(profileView);

                StackLayout accordianStackLayout = new StackLayout();
                accordianStackLayout.Children.Add(accordionView);
                leftmenuStackLayout.Children.Add(accordianStackLayout);
                // Replacing Content removes the loading label and shows the header with the
                // accordion below it.
                Content = leftmenuStackLayout;

            }
        }


        /// <summary>
        /// Gets the profile picture as a data URI from the service and decodes its base64 part into
        /// an image. Any failure, or an empty path, returns default_profile.png.
        /// </summary>
        async Task<ImageSource> GetProfilePictureAsync()
        {
            try
            {
                ImageSource imgsrc = ImageSource.FromFile("default_profile.png");
                ServiceResponse serviceResponse = await servicesClient.GetProfilePictureAsync();
                if (serviceResponse != null && serviceResponse.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                        ProfilePictureApiResponse profilePictureApiResponse = JsonConvert.DeserializeObject<ProfilePictureApiResponse>(serviceResponse.Content);
                        if (profilePictureApiResponse != null)
                        {
                            string imageSourceString = profilePictureApiResponse.ProfilePicturePath;
                            if (!string.IsNullOrEmpty(profilePictureApiResponse.ProfilePicturePath))
                            {
                                // For "data:image/png;base64,AAA", the marker starts at index 15,
                                // and 15 + 7 gives 22, so Substring(22) keeps "AAA". If the marker
                                // is absent, IndexOf returns -1 and only the first six characters
                                // are dropped.
                                int indexOfBase64 = imageSourceString.IndexOf("base64,");
                                imageSourceString = imageSourceString.Substring(indexOfBase64 + 7);
                                if (!string.IsNullOrEmpty(imageSourceString))
                                {
                                    byte[] imageBytes = Convert.FromBase64String(imageSourceString);
                                    // The factory opens a new MemoryStream over the same decoded
                                    // bytes each time the image source is loaded.
                                    imgsrc = ImageSource.FromStream(() => new MemoryStream(imageBytes));
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // A JSON or base64 decoding error falls back to the default image instead
                        // of ending the method.
                        imgsrc = ImageSource.FromFile("default_profile.png");
                    }
                }
                return imgsrc;
            }
            catch (Exception ex)
            {
                // This catch handles errors thrown by the service call itself, outside the inner
                // try.
                return ImageSource.FromFile("default_profile.png");
            }
        }
        /// <summary>
        /// ProcessMenuTap is async void, so this task completes before the navigation it starts. A
        /// null section is ignored.
        /// </summary>
        public static async Task MenuItemTappedAsync(Section section)
        {
            if (section != null)
            {
                ProcessMenuTap(section.MenuItem);
            }
        }

        /// <summary>
        /// Works like MenuItemTappedAsync, but for a row inside an expanded section.
        /// </summary>
        public static async Task SubMenuItemTapped(SubMenu subMenu)
        {
            if (subMenu != null)
            {
                ProcessMenuTap(subMenu.MenuItem);
            }
        }

        /// <summary>
        /// Routes a tapped menu by its MenuType. Some branches compare exact literals, some compare
        /// constants and some lowercase the type first. Any type that matches no branch does
        /// nothing.
        /// </summary>
        private static async void ProcessMenuTap(MenuItem menu)
        {
            if (menu != null)
            {
                var title = GetMenuNameByLanguage(menu);
                if (menu.MenuType == "contentManaged")
                {
                    // The CMS id is the text after the last slash. For example, "/pages/abc" gives
                    // "abc". A URL with no slash launches nothing.
                    int index = menu.Url.LastIndexOf('/');
                    if (index != -1)
                    {
                        string uuId = menu.Url.Substring(index + 1);
                        await LeftDrawerPage.Current.LaunchCMSPage(uuId, title);
                    }
                }
                else if (menu.MenuType == "customBuiltPage")
                {
                    // customBuiltPage menus are told apart by name only. A name containing neither
                    // "redeem" nor "report" does nothing.
                    if (menu.Name.ToLower().Contains("redeem"))
                    {
                        await LeftDrawerPage.Current.LaunchRedeemPoints();
                    }
                    else if (menu.Name.ToLower().Contains("report"))
                    {
                        await LeftDrawerPage.Current.LaunchReportPage();
                    }
                }                
                else if (menu.MenuType.Equals(AppConstants.MenuType.Quizpage))
                {
                    // The full URL goes only through this static field, because the launch call
                    // receives just the menu name.
                    AppConstants.Urls.BricksUrl = AppConstants.Urls.TestServicesRoot + "/" + menu.Url;
                    LeftDrawerPage.Current.LaunchBricksPage(menu.Name);
                }
                else if (menu.MenuType.Equals(AppConstants.MenuType.PowerBIReportPage))
                {
                    AppConstants.Urls.PowerBiReportURL = AppConstants.Urls.TestServicesRoot + "/" + menu.Url;
                    LeftDrawerPage.Current.LaunchPowerBIReportPage(menu.Name);
                }
                else if (menu.MenuType.Equals(AppConstants.MenuType.ExternalLink))
                {
                    string urlString = menu.Url;
                    // External links open in the system handler only when the text passes the
                    // IsValidURL check.
                    if (!string.IsNullOrWhiteSpace(urlString) && urlString.IsValidURL())
                    {
                        Device.OpenUri(new Uri(urlString));
                    }
                }
                else if (menu.MenuType.Equals(AppConstants.MenuType.QuestionPage))
                {
                    string url = menu.Url;
                    if (!string.IsNullOrWhiteSpace(url))
                    {
                        // An empty result from ExtractGuid means the article page is not opened.
                        var guid = url.ExtractGuid();
                        if (!string.IsNullOrEmpty(guid))
                        {
                            LeftDrawerPage.Current.LaunchArticlePage(guid, "Question Page");
                        }
                    }
                }
                else if (menu.MenuType.Equals(AppConstants.MenuType.MessagePage))
                {
                    string url = menu.Url;
                    if (!string.IsNullOrWhiteSpace(url))
                    {
                        var guid = url.ExtractGuid();
                        if (!string.IsNullOrEmpty(guid))
                        {
                            LeftDrawerPage.Current.LaunchArticlePage(guid, "Message Page");
                        }
                    }
                }
                else if (menu.MenuType.ToLower().Equals(AppConstants.MenuType.PointsSummaryPage))
                {
                    var guid = menu.Url.ExtractGuid();
                    if (!string.IsNullOrWhiteSpace(guid))
                    {
                        LeftDrawerPage.Current.LaunchPointsSummarySeparatePage(guid);
                    }
                }
                else if (menu.MenuType.ToLower().Equals("pointsstatement"))
                {
                    LeftDrawerPage.Current.LaunchPointstatement();
                }
                else if (menu.MenuType.Equals(AppConstants.MenuType.MyAwards))
                {
                    var guid = menu.Url.ExtractGuid();
                    if (!string.IsNullOrWhiteSpace(guid))
                    {
                        LeftDrawerPage.Current.LaunchMyAwardsPage(guid);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the translation for the user's culture when it is not the empty string, and
        /// otherwise returns Name. For example, Name "Home" with Translations["fr-FR"] = "Accueil"
        /// gives "Accueil" for fr-FR. Any exception, such as a missing key or missing user data,
        /// also returns Name.
        /// </summary>
        private static string GetMenuNameByLanguage(MenuItem menuItem)
        {
            string title = menuItem.Name;
            try
            {
                if (menuItem.Translations[Global.userdata.culture] != string.Empty)
                {
                    title = menuItem.Translations[Global.userdata.culture];
                }
                return title;
            }
            catch (Exception exception)
            {
                return title;
            }
        }
    }
}
