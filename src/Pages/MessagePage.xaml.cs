/*
 * Loads one article for a message id and article id, shows it as HTML in a web view, and exposes
 * three bool flags that the XAML binds to for the loading, failed and loaded states. The
 * constructor sets the loading state and starts the fetch on a background task. A connectivity
 * check either calls the service or shows the failed state with an alert. On an OK response the
 * JSON body supplies the title and HTML, and the page switches to the loaded state on the main
 * thread, where PopulateData inlines each image as base64 data before handing the HTML to the web
 * view.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Models;

using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Multilingual;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagePage : ContentPage, INotifyPropertyChanged
    {
        // Variables
        string articleId;
        /// <summary>
        /// The two ids are passed to the service call. pageHtmlContent is filled from the response
        /// and then rewritten in place by PopulateData.
        /// </summary>
        string messageId;
        string pageHtmlContent;
        string articleTitle;

        #region Network early bindings
        /// <summary>
        /// These back the bound properties below, and each state method sets exactly one of them to
        /// true.
        /// </summary>
        bool _isNetworkOpInProgress;
        bool _isNetworkOpFailed;
        bool _isNetworkOpSuccessful;
        #endregion

        public MessagePage(string _messageId, string _articleId)
        {

            InitializeComponent();                                      // Init UI controls

            // The XAML bindings read the IsNetworkOp* properties from the page itself, so without
            // this the loading and error views would not react to state changes.
            BindingContext = this;                                      // Set view's early binding context

            // Local storage of in-argument variables
            messageId = _messageId;
            articleId = _articleId;

            // The loading state is set before the fetch starts, so the loading UI is visible from
            // the first frame.
            IsNetworkOpInProgress = true;                               // Show loading UI
            IsNetworkOpFailed = false;
            IsNetworkOpSuccessful = false;

            // NOTE: Network operation before view is loaded?
            Task.Run(async () => {
                // The fetch runs off the UI thread, so every later UI change must go through
                // Device.BeginInvokeOnMainThread, as the state helpers below do.
                await TryGetArticleContentAsync();
            });
        }

        async Task TryGetArticleContentAsync()
        {
            // When offline, the service is never called and the page goes straight to the failed
            // state.
            if (CrossConnectivity.Current.IsConnected)
            {
                await GetArticleContentAsync();
            }
            else
            {
                DisplayErrorUI();
                Device.BeginInvokeOnMainThread(async () => {
                    await DisplayAlert(AppStrings.General.NotConnectedAlertTitle, AppStrings.General.NotConnectedAlertText,             
                                AppStrings.General.NotConnectedAlertButtonText);
                });
            }
        }

        async Task GetArticleContentAsync()
        {
            IsNetworkOpInProgress = true;

            // A null response is handled the same way as a non-OK status.
            ServiceResponse response = await App.servicesClient.GetArticleContentAsync(messageId, articleId);

            if (response != null)
            {
                // Only an OK status parses the body. BadRequest and every other status show the
                // failed state without an alert, while a JSON parse failure also shows the generic
                // alert.
                if (response.StatusCode.Equals(HttpStatusCode.OK))
                {
                    try
                    {
                        // The response body is expected to carry FullText (the article HTML) and
                        // Title.
                        ArticleDetailResponse articleDetailResult = JsonConvert.DeserializeObject<ArticleDetailResponse>(response.Content);

                        pageHtmlContent = articleDetailResult.FullText;
                        articleTitle = articleDetailResult.Title;

                        // Both fields are set before this call, because PopulateData reads them
                        // once it runs on the main thread.
                        QuitNetworkOpAndRefreshUi();
                    }
                    catch (JsonException) { QuitNetworkOpAndDisplayGeneralErrorMessage(); }
                }
                else if (response.StatusCode.Equals(HttpStatusCode.BadRequest))
                {
                    DisplayErrorUI();
                }
                else
                {
                    DisplayErrorUI();
                }
            }
            else { DisplayErrorUI(); }
        }

        void QuitNetworkOpAndRefreshUi()
        {
            Device.BeginInvokeOnMainThread(async () => {
                IsNetworkOpInProgress = false;
                IsNetworkOpFailed = false;
                IsNetworkOpSuccessful = true;
                PopulateData();
            });
        }

        void DisplayErrorUI()
        {
            Device.BeginInvokeOnMainThread(async () => {
                IsNetworkOpInProgress = false;
                IsNetworkOpFailed = true;
                IsNetworkOpSuccessful = false;
            });
        }

        void QuitNetworkOpAndDisplayGeneralErrorMessage()
        {
            Device.BeginInvokeOnMainThread(async () => {
                IsNetworkOpInProgress = false;
                IsNetworkOpFailed = true;
                IsNetworkOpSuccessful = false;
                await DisplayGeneralErrorMessageAsync();
            });
        }

        async Task DisplayGeneralErrorMessageAsync()
        {
            await DisplayAlert(AppStrings.General.CatchAllAlertTitle, AppStrings.General.CatchAllAlertText,
                        AppStrings.General.CatchAllAlertButtonText);
        }

        /// <summary>
        /// Counts non-overlapping matches by resuming the search just past each hit. For example,
        /// "aaaa" with "aa" gives 2.
        /// </summary>
        public static int CheckOccurrences(string str1, string pattern) // to check number of count of string occurrences
        {
            int count = 0;

            int i = 0;
            while ((i = str1.IndexOf(pattern, i)) != -1)
            {
                i += pattern.Length;
                count++;
            }

            return count;
        }

        private async void PopulateData()
        {
            Title = articleTitle;

            // Replacing <img tag with modified IMG tag which has a source
            List<string> ModifiedIMGTag = new List<string>();
            string articleHtmlTemplate = "<html><body>{0}</body></html>";

            // This is only a quick check; the real count below uses "<img".
            if (pageHtmlContent.Contains("img"))
            {

                string imgPattern = @"<img";
                Match imgMatch = Regex.Match(pageHtmlContent, imgPattern);
                int countOfImg = CheckOccurrences(pageHtmlContent, imgPattern);

                // Each pass handles the first remaining "<img". Earlier tags have already been
                // swapped for placeholders, so IndexOf finds the next unprocessed one.
                for (int i = 1; i <= countOfImg; i++)
                {
                    string patternToSearch1 = "<img";
                    int imageTagStartToSearch = pageHtmlContent.IndexOf(patternToSearch1);

                    patternToSearch1 = "http-src-type=\"view\" /></p>";
                    int imageTagEndPrevToImgToSearch = pageHtmlContent.IndexOf(patternToSearch1);

                    // The span runs from "<img" up to and including the first end marker, so each
                    // image tag is expected to end with that exact marker.
                    string imgTagToReplace = pageHtmlContent.Substring(imageTagStartToSearch, imageTagEndPrevToImgToSearch + patternToSearch1.Length - imageTagStartToSearch);

                    // The extra +1 skips the opening quote. For example, http-src="pics/a.jpg"
                    // yields pics/a.jpg, with the closing quote found on the next line.
                    int imgsourceToSearch = pageHtmlContent.IndexOf("http-src=") + "http-src=".Length + 1;
                    int imgsourceToSearchInd = pageHtmlContent.IndexOf("\"", imgsourceToSearch);
                    string imagePath = pageHtmlContent.Substring(imgsourceToSearch, imgsourceToSearchInd - imgsourceToSearch);

                    // The downloaded stream is read in full, sized by its Length, and then
                    // base64-encoded.
                    var imageStreamObject = (await App.servicesClient.GetFileLibrary(imagePath)).fileArray;

                    byte[] imageBytes = new System.IO.BinaryReader(imageStreamObject).ReadBytes((int)imageStreamObject.Length);
                    string base64String = Convert.ToBase64String(imageBytes, 0, imageBytes.Length);


                    // The data URI is always labelled image/jpeg, whatever the downloaded bytes
                    // are.
                    string modifiedImgTag = "<img src=\"data:image/jpeg;base64," + base64String + "\"/>";
                    ModifiedIMGTag.Add(modifiedImgTag);

                    // The 1-based placeholder number i matches list position i-1 in
                    // ModifiedIMGTag.
                    pageHtmlContent = pageHtmlContent.Replace(imgTagToReplace, "Imagetoreplace" + i.ToString());
                }

                if (ModifiedIMGTag.Count > 0 && ModifiedIMGTag != null)
                {
                    // Replacement runs from the highest number down. With 12 images, going upward
                    // would turn the start of "Imagetoreplace10" into image 1's tag followed by
                    // "0".
                    for (int i = ModifiedIMGTag.Count; i >= 1; i--)
                    {
                        pageHtmlContent = pageHtmlContent.Replace("Imagetoreplace" + i.ToString(), ModifiedIMGTag[i - 1]);
                    }
                }
            }

            //Mirrored Rendering - Webview not able to access data directly for image tag. 

            string modifiedArticleHtml = String.Format(articleHtmlTemplate, pageHtmlContent);
            // The web view is given the article wrapped in the html/body template as an inline
            // HTML source.
            var finalArticleDataHtmlSource = new HtmlWebViewSource();
            finalArticleDataHtmlSource.Html = modifiedArticleHtml;
            ArticleWebView.Source = "";
            ArticleWebView.Source = finalArticleDataHtmlSource;


        }

        // Network early bindings

        #region Network early bindings

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the caller's name when none is passed, although the setters
        /// below pass theirs explicitly.
        /// </summary>
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Each setter raises PropertyChanged on every assignment, even when the value is
        /// unchanged, so bound views re-evaluate.
        /// </summary>
        public bool IsNetworkOpInProgress
        {
            get { return _isNetworkOpInProgress; }
            set
            {
                _isNetworkOpInProgress = value;
                RaisePropertyChanged("IsNetworkOpInProgress");
            }
        }

        public bool IsNetworkOpFailed
        {
            get { return _isNetworkOpFailed; }
            set
            {
                _isNetworkOpFailed = value;
                RaisePropertyChanged("IsNetworkOpFailed");
            }
        }

        public bool IsNetworkOpSuccessful
        {
            get { return _isNetworkOpSuccessful; }
            set
            {
                _isNetworkOpSuccessful = value;
                RaisePropertyChanged("IsNetworkOpSuccessful");
            }
        }

        #endregion

        // Helper Methods
        void ToolbarItem_Activated(System.Object sender, System.EventArgs e)
        {
            // The cast throws if sender is not a ToolbarItem. Only a CommandParameter equal to
            // "LanguageTranslationToolbar" is matched.
            ToolbarItem current = (ToolbarItem)sender;
            if (current.CommandParameter != null)
            {
                if (current.CommandParameter.Equals("LanguageTranslationToolbar"))
                {
                }
            }
        }
    }
}
