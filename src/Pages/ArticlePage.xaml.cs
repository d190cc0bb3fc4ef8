/*
 * Shows a list of menu articles for a guid. The constructor starts LoadAsync, which shows a busy
 * indicator, fetches the article list, deserializes it from JSON and downloads each teaser image
 * with the user's bearer token. It then binds the list to the list view and hides the indicator.
 * Tapping a row opens a message page for that article, and the hardware back button returns to the
 * home page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Acr.UserDialogs;
using System.Net.Http;
using System.Net.Http.Headers;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Helpers;
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.DataLayer;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArticlePage : ContentPage
    {
        List<MenuArticles> menuArticles = new List<MenuArticles>();

        public ArticlePage(string guid, string title)
        {
            InitializeComponent();
            this.Title = title;

            // LoadAsync is not awaited, so the constructor returns before the data arrives and the
            // indicator stays up until loading finishes.
            LoadAsync(guid);
        }

        public async System.Threading.Tasks.Task LoadAsync(string guid)
        {
            indicator.IsVisible = true;
            indicatorLayout.IsVisible = true;

            indicator.IsRunning = true;
            var response = await App.servicesClient.GetMenuArticlePageAsync(guid);

            try
            {
                // An exception here or in any image download is swallowed by the empty catch, and
                // whatever menuArticles holds at that point is still bound below, so some items
                // may have no image.
                menuArticles = JsonConvert.DeserializeObject<List<MenuArticles>>(response.Content);

                if (menuArticles == null || menuArticles.Count <= 0)
                {
                    // The alert is only informational, and the null or empty list is still bound
                    // to the list view afterwards.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlert(AppStrings.General.NoDataAlertTitle, AppStrings.General.NoDataAlertText, AppStrings.General.NoDataAlertButtonText);
                    });
                }
                else
                {
                    foreach (var item in menuArticles)
                    {
                        var httpClient = new HttpClient();
                        // A response larger than 256000 bytes makes the download fail, which ends
                        // the loop through the catch.
                        httpClient.MaxResponseContentBufferSize = 256000;
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                        // The URL joins the services root, the image service template and the
                        // item's teaserImage.
                        var imgURL = new Uri(AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.MenuArticleImageServiceTemplate) + item.teaserImage);

                        var image = await httpClient.GetByteArrayAsync(imgURL);
                        // The factory wraps the same downloaded byte array in a new stream each
                        // time the image is read.
                        item.source = ImageSource.FromStream(() => new MemoryStream(image));
                    }
                }
            }
            catch (Exception)
            {
            }

            ArticleListView.ItemsSource = menuArticles;
            indicator.IsVisible = false;
            indicatorLayout.IsVisible = false;
            indicator.IsRunning = false;
        }

        /// <summary>
        /// Clearing the selection lets the same row be picked again, because navigation is handled
        /// on tap instead.
        /// </summary>
        void ArticleListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        void ArticleListView_ItemTapped(object sender, System.EventArgs e)
        {
            if (((View)sender).BindingContext is MenuArticles selectedItem)
            {
                Navigation.PushAsync(new MessagePage(selectedItem.messagePageId, selectedItem.id));
            }
        }

        void ToolbarItem_Activated(object sender, System.EventArgs e)
        {
            ToolbarItem tbi = (ToolbarItem)sender;

            if (tbi.CommandParameter != null)
            {
                if (tbi.CommandParameter.Equals("LanguageTranslationToolbar"))
                {

                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            App.Current.HomePage();
            // Returning true marks the back press as handled, so the default page pop does not
            // also run.
            return true;
        }
    }
}
