/*
 * Tests of the home dashboard after sign-in: its widgets' text, widget paging, taps into other
 * pages, token refresh and push registration. LogIn signs the given user in and returns the home
 * page the host prints. The local Find(text, n) lets a test pick among several matching lines,
 * which matters where two widgets show the same arrow. Some tests change data on the test server
 * through the app, by claiming or picking a goal, and then read it back on the dashboard.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Solmeza.Tests
{
    public class HomeTests : AppTest
    {
        string LogIn(string user)
        {
            Run("tap " + Find("<SIGN IN>"), "wait");
            Run("type " + Find("[]") + " " + user);
            Run("type " + Find("[]") + " Passw0rd!");
            return Run("tap " + Find("<SIGN IN>"), "wait");
        }

        // The number of the n-th (from 0) element whose line contains the text.
        int Find(string text, int n)
        {
            // Skip(n) then First: n = 1 gives the second match, and fewer than n + 1 matches
            // throws InvalidOperationException.
            return Host.Show().Split('\n').Where(l => l.Contains(text) && Regex.IsMatch(l, @"^\s*\d+\.")).Skip(n)
                .Select(l => int.Parse(Regex.Match(l, @"^\s*(\d+)\.").Groups[1].Value)).First();
        }

        [Fact]
        public void DashboardShowsTheLedgersPointsTheProfileAndEveryHubWidget()
        {
            var home = LogIn("retailer1");
            Assert.Contains("=== Home ===", home);
            Assert.DoesNotContain("ALERT", home);
            // Some texts include the element number of the value line, so they also pin the
            // layout; earned 700 less redeemed 300 gives the balance of 400.
            foreach (var text in new[] { "Ravi Sharma", "80%", "400 Points", "Earned Points\n  11. 700", "Redeemed Points\n13. 300", "Balance Points\n15. 400", "list (10 items)",
                "Available balance\n    34. 400", "web: Double points week", "New products in the programme", "Top earners of the last 90 days", "chart: 1000, 450", "Goal Quest",
                "Manager View", "My Awards", "Claim Form", "Programme rules" })
            {
                Assert.Contains(text, home);
            }
            var refreshed = Run("tap " + Find("<Refresh>"), "wait");
            Assert.DoesNotContain("ALERT", refreshed);
            Assert.Contains("list (10 items)", refreshed);
        }

        [Fact]
        public void ParticipantWithNoPointsSeesZeroNotAnError()
        {
            var home = LogIn("nopoints1");
            Assert.DoesNotContain("ALERT", home);
            Assert.Contains("0 Points", home);
            // The trailing line break makes sure the balance is exactly 0 and not the start of a
            // longer number.
            Assert.Contains("Balance Points\n15. 0\n", home);
        }

        [Fact]
        public void ExpiredTokenIsRefreshedAndATokenTheServerNoLongerAcceptsSendsToSignIn()
        {
            LogIn("retailer1");
            FendaRex.Solmeza.DataLayer.Data.userBearerToken = "expired";
            // With the token a minute past its expiry, Refresh must still reach Home without an
            // alert.
            FendaRex.Solmeza.DataLayer.Data.bearerToken.ExpiresUtc = System.DateTimeOffset.UtcNow.AddMinutes(-1);
            var home = Run("tap " + Find("<Refresh>"), "wait");
            Assert.Contains("=== Home ===", home);
            Assert.DoesNotContain("ALERT", home);

            Server.StopAsync().Wait();
            // A new server on the same address replaces the old one; it refuses the app's current
            // token, so Refresh ends on Sign In.
            var restarted = Solmeza.Server.ServerHost.Start(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot);
            try
            {
                Assert.Contains("=== Sign In ===", Run("tap " + Find("<Refresh>"), "wait"));
            }
            finally
            {
                restarted.StopAsync().Wait();
            }
        }

        [Fact]
        public void LeagueAwardsAndClaimFormsWidgetsPage()
        {
            LogIn("retailer1");
            // The first next arrow pages the league widget on to a row with 0 points, and the back
            // arrow returns to the signed-in user's 700.
            Assert.Contains("Sunil Das\n        60. 0\n", Run("tap " + Find("> (tap)"), "wait"));
            Assert.Contains("Ravi Sharma\n        60. 700", Run("tap " + Find("< (tap)"), "wait"));

            // Two more claims give the awards and claim-forms widgets a second page (5 rows a page).
            Run("tap " + Find("<Claim>"), "wait", "type 2 SLM10007", "tap 3", "type 2 SLM10008", "tap 3");
            Run("tap " + Find("<Claim>"), "wait");
            Run("tap " + Find("<Okay>"), "wait", "back", "wait");
            var awards = Run("tap " + Find("> (tap)", 1), "wait");
            // Four awards plus the two just claimed make six rows, so with five rows a page the
            // second page holds one item.
            Assert.Matches(@"Points\n +\d+\. list \(1 items\)\n +\d+\. item 0:\n +\d+\. Air Filter\n", awards);
            // The same index is looked up on the new screen, and the assertion shows it now pages
            // the claim-forms widget.
            var claims = Run("tap " + Find("> (tap)", 1), "wait");
            Assert.Matches(@"Quantity\n +\d+\. list \(1 items\)\n +\d+\. item 0:\n +\d+\. \S+\n +\d+\. Air Filter\n", claims);
        }

        [Fact]
        public void PickedGoalQuestTargetIsRecordedAndShown()
        {
            LogIn("retailer1");
            // A goal's tappable row sits two lines above its target value; the confirmation is an
            // alert that ok dismisses.
            Assert.Contains("ALERT Goal Quest: Your selected Goal has been updated successfully", Run("tap " + (Find(" 2000") - 2), "wait"));
            var home = Run("ok", "wait");
            Assert.Contains("Ravi Sharma\n        115. 2000", home);
        }

        [Fact]
        public void MessageArticleOpensWithItsContent()
        {
            LogIn("retailer1");
            Assert.Contains("Top retailers of the quarter", Run("tap " + Find("\u203a (tap)")));
            Assert.Contains("New products in the programme", Run("tap " + Find("\u2039 (tap)")));
            Run("tap " + Find("\u203a (tap)"));
            var page = Run("tap " + (Find("Top retailers of the quarter") - 2), "wait");
            Assert.Contains("=== Top retailers of the quarter ===", page);
            Assert.Contains("Congratulations to the top retailers of the quarter.", page);
        }

        [Fact]
        public void HubAndCmsLinksOpenTheBrowser()
        {
            LogIn("retailer1");
            var printed = Run("tap " + (Find("Programme rules") - 1), "wait", "show");
            // The web element is given an address, as if a link inside it were followed, and the
            // app passes that address to the browser.
            printed += Run("type " + Find("web: Double") + " https://www.example.com/promo", "wait");
            Assert.Contains("browser: https://www.example.com/solmeza/rules", printed);
            Assert.Contains("browser: https://www.example.com/promo", printed);
        }

        [Fact]
        public void TilesOpenTheirDetailsPages()
        {
            LogIn("retailer1");
            Assert.Contains("=== News ===", Run("tap " + Find("News (tap)"), "wait"));
            Run("back", "wait");
            Assert.Contains("=== Technology ===", Run("tap " + Find("Technology (tap)"), "wait"));
        }

        [Fact]
        public void DeviceIdIsSentForPushNotifications()
        {
            LogIn("retailer1");
            // The device id comes from onesignal.json in the app's data folder, and the server
            // prints the id it received for the user.
            var ids = JObject.Parse(File.ReadAllText(Path.Combine(DataDirectory, "onesignal.json")));
            // ServerLines is filled from the server's threads, so it is read under the same lock
            // that OnPrinted takes.
            lock (ServerLines)
            {
                Assert.Contains("Device id for retailer1: " + (string)ids["playerId"], ServerLines);
            }
        }

        [Fact]
        public void HomeTapsOpenPointsHistoryClaimScanAndProfile()
        {
            LogIn("retailer1");
            Assert.Contains("=== Points History ===", Run("tap " + (Find("Earned Points") - 1), "wait"));
            Run("back", "wait");
            Assert.Contains("=== Claim ===", Run("tap " + Find("<Claim>"), "wait"));
            Run("back", "wait");
            Assert.Contains("ASK scan code", Run("tap " + Find("Scan your Coupon"), "wait"));
            // Cancel dismisses the scan prompt, and the backs return to Home, where element 1
            // opens the profile.
            Run("cancel", "wait", "back", "wait", "back", "wait");
            Assert.Contains("=== My Profile ===", Run("tap 1", "wait"));
        }
    }
}
