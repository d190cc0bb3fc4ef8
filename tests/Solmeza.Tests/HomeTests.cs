using System;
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

        [Fact]
        public void Explore()
        {
            var all = LogIn("retailer1");
            try {
            all += "\n#####LEAGUE NEXT\n" + Run("tap " + Find("> (tap)"), "wait");
            all += "\n#####LEAGUE PREV\n" + Run("tap " + Find("< (tap)"), "wait");
            all += "\n#####GOAL\n" + Run("tap " + (Find("2000") - 1), "wait");
            all += "\n#####GOAL OK\n" + Run("ok", "wait");
            all += "\n#####LINK\n" + Run("tap " + Find("Programme rules"), "wait");
            all += "\n#####CMS\n" + Run("type " + Find("web: Double") + " https://www.example.com/promo", "wait");
            all += "\n#####ARTICLE\n" + Run("tap " + (Find("New products in the programme") - 2), "wait");
            all += "\n#####BACK\n" + Run("back", "wait");
            all += "\n#####NEWS\n" + Run("tap " + Find("News (tap)"), "wait");
            all += "\n#####BACK\n" + Run("back", "wait");
            all += "\n#####POINTS\n" + Run("tap " + (Find("Earned Points") - 1), "wait");
            all += "\n#####BACK\n" + Run("back", "wait");
            all += "\n#####CLAIM\n" + Run("tap " + Find("<Claim>"), "wait");
            all += "\n#####BACK\n" + Run("back", "wait");
            all += "\n#####SCAN\n" + Run("tap " + Find("Scan your Coupon"), "wait");
            all += "\n#####BACK\n" + Run("back", "wait");
            all += "\n#####PROFILE\n" + Run("tap 1", "wait");
            all += "\n#####BACK\n" + Run("back", "wait");
            all += "\n#####REFRESH\n" + Run("tap " + Find("<Refresh>"), "wait");
            } finally {
            lock (ServerLines) all += "\n#####SERVER\n" + string.Join("\n", ServerLines);
            System.IO.File.WriteAllText("/tmp/h5/explore.txt", all); }
        }
    }
}
