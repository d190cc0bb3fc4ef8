/*
 * Shows a content page whose HTML body is fetched by its content id each time the page appears.
 * Images marked with an http-src attribute are downloaded, turned into inline base64 data and
 * written back into the HTML before it is wrapped in a minimal document and loaded into the web
 * view. Links tapped inside the web view are opened outside the page, and the back button goes to
 * the home page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using System.Text.RegularExpressions;
using System.Web;
namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CMSPage : ContentPage
    {
        /// <summary>
        /// Identifier passed to the content service on every appearance.
        /// </summary>
        public string contentPageId;
        /// <summary>
        /// Raw HTML from the service, rewritten in place by PopulateData as images are inlined.
        /// </summary>
        string pageHtmlContent;
        /// <summary>
        /// The {0} slot receives the body HTML, so the fetched content needs no html or body tags
        /// of its own.
        /// </summary>
        string articleHtmlTemplate = "<html><head></head><body>{0}</body></html>";
        public CMSPage(string CMSId, string PageTitle)
        {
            contentPageId = CMSId;
            Title = PageTitle;
            InitializeComponent();

        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            progress.IsVisible = true;
            try
            {
                // The content is stored only when the status is OK; otherwise the previous value
                // stays. PopulateData is then started but not awaited.
                var response = await App.servicesClient.GetPageContentAsync(contentPageId);
                if (response != null)
                {
                    if (response.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                    {
                        pageHtmlContent = response.Content;
                    }
                }
                PopulateData();

            }
            catch (Exception ex1)
            {
                progress.IsVisible = false;

            }
        }
        /// <summary>
        /// Counts non-overlapping matches by restarting the search just past each hit, so "&lt;img
        /// a&gt;&lt;img b&gt;" with "&lt;img" gives 2.
        /// </summary>
        public static int CheckOccurrences(string str1, string pattern)
        {
            int count = 0;
            int index = 0;
            while ((index = str1.IndexOf(pattern, index)) != -1)
            {
                index += pattern.Length;
                count++;
            }

            return count;
        }

        private async void PopulateData()
        {
            string html = string.Empty;
            try
            {
                List<string> ModifiedIMGTag = new List<string>();
                if (pageHtmlContent.Contains("img"))
                {
                    string strToMatch = "<img";
                    Match match = Regex.Match(pageHtmlContent, strToMatch);
                    int countOfImg = CheckOccurrences(pageHtmlContent, strToMatch);
                    // Each pass handles the first image tag still left. Its span runs from "<img"
                    // to the end marker and is replaced by a numbered placeholder, so the next
                    // pass finds the following image.
                    for (int i = 1; i <= countOfImg; i++)
                    {
                        var startTag = "<img";
                        int indexOfSTag = pageHtmlContent.IndexOf(startTag);
                        var endTag = "http-src-type=\"view\" /></p>";
                        int indexOfETag = pageHtmlContent.IndexOf(endTag);
                        var tagContent = pageHtmlContent.Substring(indexOfSTag, indexOfETag + endTag.Length - indexOfSTag);

                        // The +1 skips the opening quote after http-src=, so the path runs up to
                        // the closing quote.
                        int index = pageHtmlContent.IndexOf("http-src=") + "http-src=".Length + 1;
                        var endImgTag = pageHtmlContent.IndexOf("\"", index);
                        var imagePath = pageHtmlContent.Substring(index, endImgTag - index);

                        var imageURLResponse = await App.servicesClient.GetFileLibrary(imagePath);
                        var imageStream = imageURLResponse.fileArray;
                        var br = new System.IO.BinaryReader(imageStream);
                        Byte[] imageBytes = br.ReadBytes((int)imageStream.Length);
                        // Convert byte[] to Base64 String
                        String base64String = Convert.ToBase64String(imageBytes, 0, imageBytes.Length);

                        // Modify html content image to base64Image image
                        var modifiedImgTag = "<img src=\"data:image/jpeg;base64," + base64String + "\"/>";
                        ModifiedIMGTag.Add(modifiedImgTag);

                        // With two images the HTML holds Imagetoreplace1 and Imagetoreplace2 after
                        // the loop.
                        pageHtmlContent = pageHtmlContent.Replace(tagContent, "Imagetoreplace" + i.ToString());
                    }

                    if (ModifiedIMGTag.Count > 0 && ModifiedIMGTag != null)
                    {
                        int ImageIndex = 1;
                        // Placeholders are swapped back in list order, matching the numbers given
                        // in the loop.
                        foreach (var imgTag in ModifiedIMGTag)
                        {
                            pageHtmlContent = pageHtmlContent.Replace("Imagetoreplace" + ImageIndex.ToString(), imgTag);
                            ImageIndex++;
                        }
                    }
                }
                 html = string.Format(this.articleHtmlTemplate, this.pageHtmlContent);
                var htmlSource = new HtmlWebViewSource
                {
                    Html = html
                };
                webContent.Source = "";
                webContent.Source = htmlSource;
               
            }
            catch (Exception ex1)
            {
                progress.IsVisible = false;
            }
            // Runs after both success and failure, so the indicator is hidden either way.
            progress.IsVisible = false;
        }
        void webContent_Navigating(System.Object sender, Xamarin.Forms.WebNavigatingEventArgs e)
        {
            // Every navigation in the web view is cancelled and the decoded URL, with a fixed
            // prefix and curly quote characters removed, is opened outside the app.
            e.Cancel = true;
            Device.OpenUri(new Uri(HttpUtility.UrlDecode(e.Url).Replace("https://wwwpre.portal.example/‘", "").Replace("’", "").Replace("’", "")));
        }
        void webContent_Navigated(System.Object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {

        }
        protected override bool OnBackButtonPressed()
        {
            LeftDrawerPage.Current.LaunchHomePage();
            // Returning true consumes the press after going to the home page.
            return true;
        }
    }
}
