/*
 * Checks the first screen: the start page with its three buttons, and that Call Helpline opens the
 * dialer, Terms & Conditions opens the configured link in the browser, and SIGN IN opens the
 * sign-in page.
 */
using Xunit;

namespace Solmeza.Tests
{
    public class StartUpTests : AppTest
    {
        [Fact]
        public void StartShowsTheStartUpPageWithItsButtonsAndLinks()
        {
            var page = Host.Show();
            Assert.Contains("=== StartUpPage ===", page);
            Assert.Contains("<SIGN IN>", page);
            Assert.Contains("<Activate Account>", page);
            Assert.Contains("<Register Account>", page);

            Assert.Contains("dialer: 5550100123", Run("tap " + Find("Call Helpline")));
            Assert.Contains("browser: " + FendaRex.Solmeza.Constants.AppConstants.Urls.TermsAndConditionsUrl, Run("tap " + Find("Terms & Conditions")));
            Assert.Contains("=== Sign In ===", Run("tap " + Find("SIGN IN")));
        }
    }
}
