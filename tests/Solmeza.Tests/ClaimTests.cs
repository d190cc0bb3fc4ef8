/*
 * Tests claiming coupon points, browsing My Awards and redeeming, driven as host commands against
 * the local test server. Each test signs in as retailer1 through LogIn, which returns this so that
 * a page can be opened in the same expression, and Open then reaches a drawer page. Elements are
 * addressed by the numbers Find reads from the host's screen listing, so each step looks its
 * element up again after the screen changes. Two tests stop Server partway through to check the
 * alert the app shows when no answer comes.
 */
using System;
using Xunit;

namespace Solmeza.Tests
{
    public class ClaimTests : AppTest
    {
        /// <summary>
        /// The first Find("[]") gets the empty username entry; once it shows [retailer1], the next
        /// Find("[]") gets the password entry.
        /// </summary>
        ClaimTests LogIn()
        {
            Run("tap " + Find("<SIGN IN>"), "wait");
            Run("type " + Find("[]") + " retailer1");
            Run("type " + Find("[]") + " Passw0rd!");
            Run("tap " + Find("<SIGN IN>"), "wait");
            return this;
        }

        // Opens a drawer item (the tappable row sits two lines above its label).
        string Open(string item)
        {
            // Find takes the first numbered line that contains the item, so that text must not
            // appear earlier on the drawer screen.
            Run("menu", "wait");
            return Run("tap " + (Find(item) - 2), "wait");
        }

        [Fact]
        public void ClaimWithCouponCodesBooksTheFreeOnesAndFailsTheRest()
        {
            LogIn().Open("Claim Points");
            Assert.Contains("Enter a valid coupon code", Run("tap " + Find("<+>")));
            foreach (var code in new[] { "SLM10007", "SLM10007", "SLM10001", "BOGUS1", "SLM10008", "SLM10009", "SLM10010", "SLM10011", "SLM10012", "SLM10013" })
            {
                Run("type " + Find("Coupon Code") + " " + code, "tap " + Find("<+>"));
            }
            // Ten codes were entered, but the list holds at most eight, and the notice stays on
            // screen.
            Assert.Contains("Can claim max of 8 coupons at a time", Host.Show());
            var result = Run("tap " + Find("<Claim>"), "wait");
            // Two of the eight listed codes fail, and the next two assertions name them as
            // SLM10001 and BOGUS1.
            Assert.Contains("6 of 8 coupon(s) claimed, 900 points credited", result);
            Assert.Matches(@"SLM10001\n\s*\d+\. Failed", result);
            Assert.Matches(@"BOGUS1\n\s*\d+\. Failed", result);

            Run("tap " + Find("<Okay>"));
            Run("type " + Find("Coupon Code") + " SLM10007");
            Run("tap " + Find("<+>"));
            // SLM10007 was among the codes booked above, so claiming it again books none.
            Assert.Contains("No coupon could be claimed", Run("tap " + Find("<Claim>"), "wait"));
            // The 400 points shown on Redeem Rewards before any claim, plus the 900 credited, give
            // 1300.
            Assert.Contains("1300 Points", Run("tap " + Find("<Close Scan>"), "wait", "back", "wait"));
        }

        [Fact]
        public void ClaimByScanningACoupon()
        {
            LogIn().Open("Claim Points");
            Assert.Contains("ASK scan code", Run("tap " + Find("icon_barcode_scanner"), "wait"));
            Assert.Contains("1 of 1 coupon(s) claimed, 250 points credited", Run("answer SLM10014", "wait"));
        }

        [Fact]
        public void ClaimThatGetsNoAnswerIsReported()
        {
            LogIn().Open("Claim Points");
            Run("type " + Find("Coupon Code") + " SLM10015", "tap " + Find("<+>"));
            // The server stops after the code is listed, so the claim request itself gets no
            // reply.
            Server.StopAsync().Wait();
            Assert.Contains("ALERT Alert: " + FendaRex.Solmeza.Constants.AppStrings.General.CatchAllAlertText, Run("tap " + Find("<Claim>"), "wait"));
        }

        [Fact]
        public void MyAwardsListsTheAwardedSalesAndPagesOnToTheRest()
        {
            var page = LogIn().Open("My Awards");
            // Four awarded sales to start; once the seven codes below are claimed, the list holds
            // 4 + 7 = 11.
            Assert.Contains("list (4 items)", page);
            Assert.Contains("Engine Oil 1L", page);

            Open("Claim Points");
            foreach (var code in new[] { "SLM10007", "SLM10008", "SLM10009", "SLM10010", "SLM10011", "SLM10012", "SLM10013" })
            {
                Run("type " + Find("Coupon Code") + " " + code, "tap " + Find("<+>"));
            }
            Run("tap " + Find("<Claim>"), "wait");
            Run("tap " + Find("<Okay>"), "wait");
            Open("My Awards");
            Assert.Contains("list (11 items)", Run("wait"));
        }

        [Fact]
        public void MyAwardsFilterIsAppliedByTheServer()
        {
            LogIn().Open("My Awards");
            Run("tap " + Find("icon_filters"), "wait");
            var page = Run("type " + Find("[]") + " Air", "tap " + Find("<Update>"), "wait");
            Assert.Contains("list (1 items)", page);
            Assert.DoesNotContain("Spark Plug", page);
            Run("tap " + Find("icon_filters"), "wait");
            // An entry shows its current text in brackets, so the filter entry holding Air is
            // found as [Air].
            Assert.Contains("No sales matched your current filters.", Run("type " + Find("[Air]") + " zzz", "tap " + Find("<Update>"), "wait"));

            // A claim date range filters; once removed, the list grows back.
            Run("tap " + Find("icon_filters"), "wait");
            Run("type " + Find("[zzz]"));
            // The from and to claim-date pickers are the third and fourth numbered lines below the
            // label; nine days back to two days back leaves one sale.
            int claimFrom = Find("Date of Claim") + 3;
            Run("date " + claimFrom + " " + DateTime.Today.AddDays(-9).ToString("yyyy-MM-dd"), "date " + (claimFrom + 1) + " " + DateTime.Today.AddDays(-2).ToString("yyyy-MM-dd"));
            Assert.Contains("list (1 items)", Run("tap " + Find("<Update>"), "wait"));
            Run("tap " + Find("icon_filters"), "wait");
            Run("tap " + (Find("Date of Claim") + 5));
            Assert.Contains("list (4 items)", Run("tap " + Find("<Update>"), "wait"));
            Run("tap " + Find("icon_filters"), "wait");
            // Updating with nothing changed keeps all four.
            Assert.Contains("list (4 items)", Run("tap " + Find("<Update>"), "wait"));
        }

        [Fact]
        public void RedeemOpensTheCatalogueWithAnSsoSession()
        {
            Assert.Contains("You have 400 points", LogIn().Open("Redeem Rewards"));
            var page = Run("tap " + Find("<Redeem Points>"), "wait");
            // The page posts a 36-character hex-and-hyphen value to the catalogue sign-on address
            // on the test server's port.
            Assert.Matches(@"web: action=http://localhost:\d+/catalogue/sso value=[0-9a-f-]{36} ", page);

            Run("back", "wait");
            Open("Redeem Rewards");
            Server.StopAsync().Wait();
            // With the server stopped, the session request fails and an error alert is shown
            // instead.
            Assert.Contains("ALERT Error", Run("tap " + Find("<Redeem Points>"), "wait"));
        }
    }
}
