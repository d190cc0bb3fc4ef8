/*
 * Drives the points screens end to end through the shared test base. Each test signs in as
 * retailer1, reaches the Points Summary, Points History or Points Statement page, and checks the
 * page text that Run returns against exact strings and regular expressions. Find turns a visible
 * label into an item number, and several steps add an offset to that number to reach a
 * neighbouring tappable item or the second date item. Date filters are filled from Day, so each
 * range is counted back from the day the test runs.
 */
using System;
using Xunit;

namespace Solmeza.Tests
{
    public class PointsTests : AppTest
    {
        /// <summary>
        /// Returns the date that many days before today as year-month-day text. For example, Day(1)
        /// is yesterday and Day(30) is thirty days back, the form the date commands below expect.
        /// </summary>
        static string Day(int daysAgo)
        {
            return DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// The same Find("[]") is used for both entries, so the second lookup depends on the first
        /// entry no longer showing as empty once the username is typed.
        /// </summary>
        void LogIn()
        {
            Run("tap " + Find("SIGN IN"), "wait");
            Run("type " + Find("[]") + " retailer1");
            Run("type " + Find("[]") + " Passw0rd!");
            Run("tap " + Find("<SIGN IN>"), "wait");
        }

        // Drawer rows are a tappable group: image, then the label.
        string OpenFromMenu(string item)
        {
            Run("menu");
            return Run("tap " + (Find(item) - 2), "wait");
        }

        [Fact]
        public void PointsSummaryFromTheDrawerShowsTheLedgerWithTheServersLabels()
        {
            LogIn();
            var page = OpenFromMenu("Points Summary");
            Assert.Contains("=== Points Summary ===", page);
            // Each pattern ties a label to the numbered line right after it, so a value shown
            // under a different label fails the match.
            Assert.Matches(@"Available balance\n\d+\. 400\n", page);
            Assert.Matches(@"Total earned\n\d+\. 700\n", page);
            Assert.Matches(@"Total redeemed\n\d+\. 300\n", page);
            Assert.Contains("=== Points Statement ===", Run("tap " + Find("View the detailed statement"), "wait"));
        }

        [Fact]
        public void PointsHistoryFromHomeShowsTotalsAndEarnHistoryGroupedByMember()
        {
            LogIn();
            // Minus 1 is the tappable item just above the Earned Points label on the home page.
            var page = Run("tap " + (Find("Earned Points") - 1), "wait");
            Assert.Contains("=== Points History ===", page);
            // Three numbered amounts must follow This month in exactly this order, and \s* allows
            // them to be indented.
            Assert.Matches(@"This month\n\s*\d+\. 100\n\s*\d+\. 250\n\s*\d+\. 450\n", page);
            Assert.Contains("Ravi Sharma", page);
            Assert.Contains("700 Points", page);
            // Coupon codes are not shown on the grouped list and appear only after the member row
            // is opened.
            Assert.DoesNotContain("SLM10004", page);
            Assert.Contains("Coupon Code: SLM10004", Run("tap " + (Find("Ravi Sharma") - 1), "wait"));
        }

        [Fact]
        public void PointsHistoryFilterRefusesFromAfterToThenReloadsTheHistoryFiltered()
        {
            LogIn();
            Run("tap " + (Find("Earned Points") - 1), "wait");
            Run("tap " + Find("toolbar"), "wait");
            int from = Find("date:");
            // From is yesterday and To is five days back, so From is later than To and must be
            // refused.
            Run("date " + from + " " + Day(1), "date " + (from + 1) + " " + Day(5));
            Assert.Contains("ALERT Attention: Sales 'From' date cannot be greater than sales 'To' date", Run("tap " + Find("Update"), "wait"));
            // Dismissing the alert must leave the page titled Point History (singular) rather than
            // reloading the list.
            Assert.Contains("=== Point History ===", Run("ok"));
            // A valid range, from thirty days back to yesterday, and 350 Points below is the
            // expected total for that window.
            Run("date " + from + " " + Day(30), "date " + (from + 1) + " " + Day(1));
            var page = Run("tap " + Find("Update"), "wait");
            Assert.Contains("=== Points History ===", page);
            Assert.Contains("350 Points", page);
        }

        [Fact]
        public void PointsStatementListsEarnedAndRedeemedAndFiltersByDateAndPromotion()
        {
            LogIn();
            var page = OpenFromMenu("Points Statement");
            Assert.Contains("Coupon SLM10001 claimed", page);
            Assert.Contains("Coupon SLM10004 claimed", page);
            page = Run("tap " + Find("Sort by date"), "wait");
            // After Sort by date, SLM10004 must come before SLM10001 in the page text.
            Assert.True(page.IndexOf("SLM10004", StringComparison.Ordinal) < page.IndexOf("SLM10001", StringComparison.Ordinal));
            Run("tap " + Find("toolbar: Filter"), "wait");
            Run("tap " + Find("Start Date"), "tap " + Find("End Date"), "wait");
            int from = Find("date:");
            Run("date " + from + " " + Day(1), "date " + (from + 1) + " " + Day(5));
            // With the reversed range, Apply Filter must keep the FilterPoints page instead of
            // showing results.
            Assert.Contains("=== FilterPoints ===", Run("tap " + Find("Apply Filter"), "wait"));
            // Choice 1 of the Mechanic Rewards picker, combined with the valid range, narrows the
            // list to the single SLM10002 entry.
            Run("date " + from + " " + Day(30), "date " + (from + 1) + " " + Day(1), "pick " + Find("Mechanic Rewards") + " 1");
            page = Run("tap " + Find("Apply Filter"), "wait");
            Assert.Contains("list (1 items)", page);
            Assert.Contains("Coupon SLM10002 claimed", page);
            Assert.Contains("Redeemed: Steel water bottle", Run("tap " + Find("<Redeemed>"), "wait"));
        }
    }
}
