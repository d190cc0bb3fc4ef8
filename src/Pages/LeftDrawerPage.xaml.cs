/*
 * Acts as the app's drawer shell: the master pane holds a tree page, and the detail pane holds a
 * NavigationPage wrapping whichever content page a Launch method picks. The constructor publishes
 * the instance through the static Current, so other code can call these Launch methods on it. Most
 * Launch methods close the drawer and then replace Detail with a new navigation stack that has a
 * black bar and white text. LaunchLoginPage and LaunchStartUpPage hand control to App instead, and
 * LaunchStartUpPage first awaits a logout activity report built from device details.
 */
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.Networking;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeftDrawerPage : MasterDetailPage
    {
        /// <summary>
        /// Holds the most recently built instance and is set at the end of the constructor. It is
        /// null until a page is built and is overwritten if another instance is created.
        /// </summary>
        public static LeftDrawerPage Current;

        /// <summary>
        /// Filled by LaunchStartUpPage; each call replaces it with a new report.
        /// </summary>
        Models.LoginReport _logoutReport;
        ServicesClient servicesClient = new ServicesClient();

        public LeftDrawerPage()
        {
            InitializeComponent();

            // Only Android gets the 10-unit top inset; other platforms keep the default padding.
            if (Device.OS == TargetPlatform.Android)
            {
                this.Padding = new Thickness(0, 10, 0, 0);
            }

            // Starting state: a tree page in the drawer and HomePage at the root of a new
            // navigation stack.
            Master = new PageModels.TreeModelViewPage();
            Detail = new NavigationPage(new HomePage())
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
            // Current is assigned last, so anything reading it sees a page whose Master and Detail
            // are already set.
            Current = this;
        }
        public async Task LaunchHomePage()
        {
            // Hiding the drawer first means the new detail page is visible as soon as it is
            // swapped in.
            IsPresented = false;
            // This is the only Launch method that also rebuilds Master, so the drawer's tree page
            // starts again from a fresh instance.
            Master = new PageModels.TreeModelViewPage();
            Detail = new NavigationPage(new HomePage())
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
        }

        public async Task LaunchReportPage()
        {
            IsPresented = false;
            // Assigning a new NavigationPage drops the previous detail stack, so Back cannot
            // return to the section shown before.
            Detail = new NavigationPage(new ReportPage())
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
        }

        public async Task LaunchMyProfile()
        {
            IsPresented = false;
            Detail = new NavigationPage(new EditProfilePage())
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
        }
        public async Task LaunchClaimCoupon()
        {
            IsPresented = false;
            Detail = new NavigationPage(new ClaimPage())
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
        }

        public async Task LaunchRedeemWeb()
        {
            IsPresented = false;
            Detail = new NavigationPage(new RedeemWeb())
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
        }

        public async Task LaunchRedeemPoints()
        {
            IsPresented = false;
            Detail = new NavigationPage(new RedeemPointsPage())
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
        }

        public async Task LaunchSecuritySettings()
        {
            IsPresented = false;
            Detail = new NavigationPage(new SecuritySettingsPage())
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
        }

        public async Task LaunchCMSPage(string GUID, string PageTitle)
        {
            IsPresented = false;
            // GUID and PageTitle are passed unchanged to the CMSPage constructor.
            Detail = new NavigationPage(new CMSPage(GUID, PageTitle))
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
        }

        public async Task LaunchLoginPage()
        {
            // Leaves IsPresented and Detail untouched; App.Current.LoginPage decides what replaces
            // this page.
            App.Current.LoginPage();
        }

        public async Task LaunchBricksPage(string pagename)
        {
            IsPresented = false;
            Detail = new NavigationPage(new QanQ(pagename))
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
        }

        public void LaunchArticlePage(string guid, string title)
        {
            IsPresented = false;
            Detail = new NavigationPage(new ArticlePage(guid, title))
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
        }

        public void LaunchPointsSummarySeparatePage(string guid)
        {
            IsPresented = false;
            Detail = new NavigationPage(new PointsSummaryPage(guid))
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
        }

        public async Task LaunchPointstatement()
        {
            IsPresented = false;
            // Uses PointsStatement's parameterless constructor. The overload below forwards its
            // filter arguments instead.
            Detail = new NavigationPage(new PointsStatement())
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
        }

        public async Task LaunchPointstatement(string dtFrom, string dtTo, string promotionID, string pointsFrom, string pointsTo, string remarks, string fetchType, int itemsPerpage)
        {
            IsPresented = false;
            // The date range, promotion, points range, remarks, fetch type and page size are
            // passed in order and unchanged.
            Detail = new NavigationPage(new PointsStatement(dtFrom, dtTo, promotionID, pointsFrom, pointsTo, remarks, fetchType, itemsPerpage))
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
        }

        public void LaunchMyAwardsPage(string guid)
        {
            IsPresented = false;
            // The second MyAwardsPage argument is always null from this method.
            Detail = new NavigationPage(new MyAwardsPage(guid, null))
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
        }

        public async Task LaunchStartUpPage(bool isLoggingOut)
        {
            // Each call builds a fresh report. browserName is left empty and browserVersion takes
            // the OS version string from Xamarin.Essentials.
            _logoutReport = new Models.LoginReport();
            _logoutReport.Source = "MobileApp";
            _logoutReport.browserName = "";
            _logoutReport.browserVersion = Xamarin.Essentials.DeviceInfo.VersionString;
            // Joins the device details into one string, for example "Make | A | Model | B | Device
            // Name | C".
            _logoutReport.userAgent = "Make | " + Xamarin.Essentials.DeviceInfo.Manufacturer + " | Model | " + Xamarin.Essentials.DeviceInfo.Model + " | Device Name | " + Xamarin.Essentials.DeviceInfo.Name;

            // Because this call is awaited, AppLaunchPage is reached only after it completes; if
            // it throws, navigation does not happen.
            await App.servicesClient.LogoutReportActivity(_logoutReport);
            App.Current.AppLaunchPage();
        }

        public async Task LaunchPowerBIReportPage(string pagename)
        {
            IsPresented = false;
            // pagename goes straight to PowerBIReportPage; the detail pane gets the same bar
            // styling as the other pages.
            Detail = new NavigationPage(new PowerBIReportPage(pagename))
            {
                BarBackgroundColor = Color.FromHex("#000000"),
                BarTextColor = Color.White
            };
        }
    }
}
