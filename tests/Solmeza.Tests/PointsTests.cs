using System;
using Xunit;

namespace Solmeza.Tests
{
    public class PointsTests : AppTest
    {
        void LogIn()
        {
            Run("tap " + Find("SIGN IN"), "wait");
            Run("type " + Find("[]") + " retailer1");
            Run("type " + Find("[]") + " Passw0rd!");
            Run("tap " + Find("<SIGN IN>"), "wait");
        }

        [Fact]
        public void Explore()
        {
            LogIn();
            Run("tap " + (Find("Earned Points") - 1), "wait");
            var all = "\n#####HISTORY\n" + Run("show");
            all += "\n#####EXPAND\n" + Run("tap " + (Find("Ravi") - 1), "wait");
            all += "\n#####FILTER\n" + Run("tap " + Find("toolbar"), "wait");
            all += "\n#####BADDATES\n" + Run("date " + Find("date:") + " 2026-12-01", "date " + (Find("date:") + 1) + " 2026-11-01", "tap " + Find("Update"), "wait");
            all += "\n#####OK\n" + Run("ok");
            all += "\n#####GOODDATES\n" + Run("date " + (Find("date:") + 1) + " 2026-12-08", "tap " + Find("Update"), "wait");
            System.IO.File.WriteAllText("/tmp/pts/explore2.txt", all);
        }
    }
}
