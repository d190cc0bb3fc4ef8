/*
 * Each test starts on the open drawer, because the constructor signs in as retailer1 and then
 * sends menu. OpenMenu taps an item and returns what the host prints. The tests read web content
 * from its web: and javascript: lines and external links from its browser: lines.
 */
using System.Linq;
using FendaRex.Solmeza.Constants;
using Xunit;

namespace Solmeza.Tests
{
    // The drawer menu's content items: content page, articles, web pages, external link and the report chart.
    public class ContentTests : AppTest
    {
        public ContentTests()
        {
            Run("tap " + Find("SIGN IN"), "wait");
            Run("type " + Find("[]") + " retailer1");
            Run("type " + Find("[]") + " Passw0rd!", "tap " + Find("SIGN IN"), "wait", "menu");
        }

        // Taps the drawer item named text (the tappable line it belongs to).
        string OpenMenu(string text)
        {
            var lines = Host.Show().Split('\n').ToList();
            // If the text is missing, FindIndex gives -1 and the indexing below throws
            // ArgumentOutOfRangeException; the same happens when no tappable line lies above it.
            int index = lines.FindIndex(l => l.Contains(text));
            while (!lines[index].EndsWith("(tap)"))
            {
                index--;
            }
            // The element number is the text before the first dot, e.g. a line "  12. News (tap)"
            // gives 12.
            return Run("tap " + lines[index].Trim().Split('.')[0], "wait");
        }

        [Fact]
        public void ContentPageShowsItsHtmlWithTheImagesFromTheFilesLibrary()
        {
            var page = OpenMenu("About the Programme");
            Assert.Contains("=== About the Programme ===", page);
            Assert.Contains("web: About Solmeza Rewards Earn points on every genuine product pack you sell or fit. [image: image/jpeg, ", page);
            // The page's HTML is shown in place, so nothing goes to the browser.
            Assert.DoesNotContain("browser:", page);
        }

        [Fact]
        public void ArticleListOpensAnArticle()
        {
            var list = OpenMenu("News");
            Assert.Contains("=== Message Page ===", list);
            Assert.Contains("image: (stream)", list);
            Assert.Contains("Top retailers of the quarter", list);

            // An article's tappable row is two lines above its title.
            var article = Run("tap " + (Find("New products in the programme") - 2), "wait");
            Assert.Contains("=== New products in the programme ===", article);
            Assert.Contains("web: From this month air filters carry coupons too. [image: image/jpeg, ", article);
        }

        [Fact]
        public void QuizAndPowerBiPagesLoadTheirUrlWithTheToken()
        {
            var quiz = OpenMenu("Weekly Quiz");
            Assert.Contains("web: " + AppConstants.Urls.TestServicesRoot + "/pages/weekly-quiz", quiz);
            // The page gets the user's access token through a script that stores it in
            // localStorage.
            Assert.Contains("javascript: localStorage.setItem('ngStorage-token',JSON.stringify({\"access_token\":\"", quiz);

            // The quiz page replaced the drawer, so the drawer is opened again first.
            Run("menu");
            var report = OpenMenu("Sales Report");
            Assert.Contains("web: " + AppConstants.Urls.TestServicesRoot + "/pages/sales-report", report);
            Assert.Contains("\"userName\":\"retailer1\"", report);
        }

        [Fact]
        public void ExternalLinkOpensTheBrowser()
        {
            Assert.Contains("browser: https://www.example.com/solmeza", OpenMenu("Programme Website"));
        }

        [Fact]
        public void ReportsShowTheSalesAndPointsCharts()
        {
            var page = OpenMenu("Reports");
            Assert.Contains("=== Reports ===", page);
            Assert.Contains("chart: Jan 14 108, Jan 24 1080", page);
            Assert.Contains("chart: 20 16, 60 25", page);
        }
    }
}
