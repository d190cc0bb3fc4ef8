/*
 * Shows the signed-in user's points totals together with page-specific display settings, both
 * loaded from the services client when the page is built. The constructor binds the page to itself
 * and starts fetchPointsSummary, which makes two calls in sequence: the first fills the balance
 * strings, and the second loads a display model that sets the visibility flags, labels, title and
 * template text before revealing the content block. Each bindable value is a pair: a backing
 * property plus a public property whose setter raises the change notification.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.Util;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PointsSummaryPage : ContentPage
    {
        /// <summary>
        /// BindingContext is the page itself, so XAML bindings resolve against the properties
        /// below. The fetch is not awaited, so the constructor returns before any data arrives.
        /// </summary>
        public PointsSummaryPage(string pageID)
        {
            InitializeComponent();

            BindingContext = this;
            // Content stays hidden until the display-settings call succeeds.
            contentBlock.IsVisible = false;
            fetchPointsSummary(pageID);
        }
        /// <summary>
        /// Backing values are plain auto-properties, so assigning them directly raises no
        /// notification; bindings only refresh through the public setters.
        /// </summary>
        bool _showAvailablePoints { set; get; }
        public bool ShowAvailablePoints
        {
            set
            {
                _showAvailablePoints = value;
                OnPropertyChanged(nameof(ShowAvailablePoints));
            }
            get { return _showAvailablePoints; }
        }

        bool _showEarnedPoints { set; get; }

        public bool ShowEarnedPoints
        {
            set
            {
                _showEarnedPoints = value;
                OnPropertyChanged(nameof(ShowEarnedPoints));
            }
            get { return _showEarnedPoints; }
        }
        bool _showRedeemedPoints { set; get; }

        public bool ShowRedeemedPoints
        {
            set
            {
                _showRedeemedPoints = value;
                OnPropertyChanged(nameof(ShowRedeemedPoints));
            }
            get { return _showRedeemedPoints; }
        }

        public string _displayName { get; set; }
        public string DisplayName
        {
            set
            {
                _displayName = value;
                OnPropertyChanged(nameof(DisplayName));
            }
            get { return _displayName; }
        }

        public string _AvaliableBalanceLable { get; set; }
        public string AvaliableBalanceLable
        {
            set
            {
                _AvaliableBalanceLable = value;
                OnPropertyChanged(nameof(AvaliableBalanceLable));
            }
            get { return _AvaliableBalanceLable; }
        }
        public string _RedeemedPointsLable { get; set; }
        public string RedeemedPointsLable
        {
            set
            {
                _RedeemedPointsLable = value;
                OnPropertyChanged(nameof(RedeemedPointsLable));
            }
            get { return _RedeemedPointsLable; }
        }

        public string _availablePoints { get; set; }

        public string AvailablePoints
        {
            set
            {
                _availablePoints = value;
                OnPropertyChanged(nameof(AvailablePoints));
            }
            get { return _availablePoints; }
        }
        public string _RedeemedPoints { get; set; }
        public string RedeemedPoints
        {
            set
            {
                _RedeemedPoints = value;
                OnPropertyChanged(nameof(RedeemedPoints));
            }
            get { return _RedeemedPoints; }
        }
        public string _EarnedPoints { get; set; }
        public string EarnedPoints
        {
            set
            {
                _EarnedPoints = value;
                OnPropertyChanged(nameof(EarnedPoints));
            }
            get { return _EarnedPoints; }
        }

        public string _EarnedPointLable { set; get; }

        public string EarnedPointLable
        {
            set
            {
                _EarnedPointLable = value;
                OnPropertyChanged(nameof(EarnedPointLable));
            }
            get { return _EarnedPointLable; }
        }

        public string _TempliateContent { get; set; }

        public string TempliateContent
        {
            set
            {
                _TempliateContent = value;
                OnPropertyChanged(nameof(TempliateContent));
            }
            get { return _TempliateContent; }
        }

        PointsSummaryDisplayModel summaryDisplay;
        /// <summary>
        /// These read-only values read summaryDisplay, so they are false or null until the second
        /// response is stored. They cannot notify on their own, which is why fetchPointsSummary
        /// raises their notifications by hand.
        /// </summary>
        public bool displayContent => summaryDisplay != null && summaryDisplay.displayContent;
        public bool pointsStatement => summaryDisplay != null && summaryDisplay.pointsStatement;
        public string pointsStatementLink => summaryDisplay?.pointsStatementLink;

        /// <summary>
        /// The two calls are independent: if the balance call fails, the amounts stay null, but the
        /// display call still runs and can still reveal the content. If the display call fails, the
        /// content stays hidden even when the balances loaded.
        /// </summary>
        public async Task fetchPointsSummary(string pageID)
        {
           
            Loader.IsVisible = true;

            PointsSummary responseData = new PointsSummary();

            // Only an OK status is used. Any other status leaves the amounts untouched.
            ServiceResponse response = await App.servicesClient.GetUserCurrentPointsSummary(Data.userBearerToken);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                responseData = JsonConvert.DeserializeObject<PointsSummary>(response.Content);

                // The ending balance becomes the available figure; the totals become the redeemed
                // and earned figures.
                AvailablePoints = responseData.endingBalance.ToString();
                RedeemedPoints = responseData.totalRedeemed.ToString();
                EarnedPoints = responseData.totalEarned.ToString();
            }

            // pageID, the user's culture and the default platform language select the display
            // configuration.
            ServiceResponse pointsSummaryDisplayResponse = await App.servicesClient.GetUserPointsSummary(Data.userBearerToken.ToString(), pageID,Global.userdata.culture,Global.defaultPlatformLanguage);
            if (pointsSummaryDisplayResponse.StatusCode == HttpStatusCode.OK)
            {
                summaryDisplay = JsonConvert.DeserializeObject<PointsSummaryDisplayModel>(pointsSummaryDisplayResponse.Content);
                // These notifications must follow the assignment to summaryDisplay, so that
                // bindings re-read the new values.
                OnPropertyChanged(nameof(displayContent));
                OnPropertyChanged(nameof(pointsStatement));
                OnPropertyChanged(nameof(pointsStatementLink));
                ShowAvailablePoints = summaryDisplay.IsToDisplayAvaliableBalance;
                ShowRedeemedPoints = summaryDisplay.IsToDisplayRedemeedPoints;
                ShowEarnedPoints = summaryDisplay.IsToDisplayEarnedPoints;
                // Missing labels become empty strings. DisplayName and TempliateContent are
                // dereferenced without a null check, so a successful response must carry both.
                AvaliableBalanceLable = summaryDisplay.AvaliableBalanceLable == null ? "" : summaryDisplay.AvaliableBalanceLable;
                RedeemedPointsLable = summaryDisplay.RedeemedPointsLable == null ? "" : summaryDisplay.RedeemedPointsLable.ToString();
                EarnedPointLable = summaryDisplay.EarnedPointLable == null ? "" : summaryDisplay.EarnedPointLable.ToString();
                DisplayName = summaryDisplay.DisplayName.ToString();
                // HTML is stripped before binding, so the template is shown as plain text.
                TempliateContent = StringUtil.StripHTML(summaryDisplay.TempliateContent.ToString());
                // The page title mirrors the configured display name.
                this.Title = DisplayName;

                contentBlock.IsVisible = true;
            }
            // The loader is hidden after both calls, whatever status codes they returned.
            Loader.IsVisible = false;


        }

        private async void PointStatementLink_Tapped(object sender, EventArgs e)
        {            
            // Tapping the statement link hands off to the drawer page's points statement launcher.
            await LeftDrawerPage.Current.LaunchPointstatement();
        }

        /// <summary>
        /// Back always goes to the home page. Returning true marks the press as handled, so the
        /// default back navigation does not also run.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            App.Current.HomePage();
            return true; 
        }
    }
}
