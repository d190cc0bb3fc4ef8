/*
 * Covers sign-in from the start page: username or mobile number with a password, one-time codes,
 * forgotten and expired passwords, locked, disabled and admin accounts, staying signed in across
 * Restart, logout, and the newer-version prompt. Entries are located with EntryUnder from their
 * visible prompt, and the page text that Run returns is checked for alerts, toasts and page
 * headers. Codes issued by the server are read back with LastServerCode. Tests that break the
 * backend change a static path in AppConstants.Urls and restore it in finally, stop the test
 * server, or set the instance URL to localhost.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using Plugin.LatestVersion;
using Xamarin.Forms;
using Xunit;

namespace Solmeza.Tests
{
    public class SignInTests : AppTest
    {
        // The number of the entry right under the last line that reads exactly the prompt.
        int EntryUnder(string prompt)
        {
            // The whole line must be just the prompt, so Password does not match Confirm Password.
            // Last picks the lowest such line, and throws, failing the test, if there is none. For
            // example, a line "  12. Password" gives 13.
            var line = Host.Show().Split('\n').Last(l => Regex.IsMatch(l, @"^\s*\d+\. " + Regex.Escape(prompt) + @"\s*$"));
            return int.Parse(Regex.Match(line, @"^\s*(\d+)\.").Groups[1].Value) + 1;
        }

        string SignIn(string user, string password)
        {
            // The first tap opens the sign-in page from the start page, and the last one submits
            // the filled form.
            Run("tap " + Find("<SIGN IN>"), "wait");
            Run("type " + EntryUnder("Username") + " " + user, "type " + EntryUnder("Password") + " " + password);
            return Run("tap " + Find("<SIGN IN>"), "wait");
        }

        [Fact]
        public void PasswordSignInOpensTheDrawerAfterThePagesOwnMessages()
        {
            // The first SIGN IN tap only opens the sign-in page, so no field message may appear
            // yet. The second tap, on the empty form, must show both messages.
            var page = Run("tap " + Find("<SIGN IN>"), "wait");
            Assert.DoesNotContain("Please check all fields", page);
            Assert.DoesNotContain("Please Enter A User Name", page);

            page = Run("tap " + Find("<SIGN IN>"), "wait");
            Assert.Contains("Please Enter A Username", page);
            Assert.Contains("Please Enter A Password", page);

            Run("type " + EntryUnder("Username") + " retailer1", "type " + EntryUnder("Password") + " wrong");
            Assert.Contains("ALERT Invalid Credentials", Run("tap " + Find("<SIGN IN>"), "wait"));
            Run("ok");

            // Checking the box just above the Mobile Number label makes the first prompt read
            // Mobile Number, which EntryUnder then looks for.
            Run("check " + (Find("Mobile Number") - 1));
            Run("type " + EntryUnder("Mobile Number") + " 9000000001", "type " + EntryUnder("Password") + " Passw0rd!");
            Run("tap " + Find("<SIGN IN>"), "wait");
            Assert.Contains("Ravi Sharma", Run("menu"));
        }

        [Fact]
        public void LockedDisabledAndAdminAccountsGetTheirAlerts()
        {
            Assert.Contains("ALERT Locked Out", SignIn("locked1", "Passw0rd!"));
            Run("ok");
            Run("type " + EntryUnder("Username") + " disabled1", "type " + EntryUnder("Password") + " Passw0rd!");
            Assert.Contains("ALERT Account Disabled", Run("tap " + Find("<SIGN IN>"), "wait"));
            Run("ok");
            Run("type " + EntryUnder("Username") + " admin1", "type " + EntryUnder("Password") + " Passw0rd!");
            Assert.Contains("Admin users must login via the website", Run("tap " + Find("<SIGN IN>"), "wait"));
            // OK after the admin alert must return to the sign-in page, and after Restart the
            // start page shows, meaning no session was kept.
            Assert.Contains("=== Sign In ===", Run("ok"));
            Restart();
            Assert.Contains("=== StartUpPage ===", Host.Show());

            var profilePath = AppConstants.Urls.ProfileInfoServicePath;
            // The password is valid but the profile path is broken, so the failure after it must
            // be shown as an error alert.
            AppConstants.Urls.ProfileInfoServicePath = "/v1.0/no-such-profile";
            try
            {
                Assert.Contains("ALERT Error", SignIn("retailer1", "Passw0rd!"));
            }
            finally
            {
                AppConstants.Urls.ProfileInfoServicePath = profilePath;
            }
        }

        [Fact]
        public void EyeIconShowsThePasswordForAWhile()
        {
            Run("tap " + Find("<SIGN IN>"), "wait");
            Run("type " + EntryUnder("Password") + " Passw0rd!");
            // The tap runs on another task because its Run returns only after the reveal period
            // ends. Two seconds in, the main thread checks that the entry shows plain text.
            var reveal = Task.Run(() => Run("tap " + Find("Icon (tap)")));
            Thread.Sleep(2000);
            Assert.False(Host.CurrentPage.FindByName<Entry>("PasswordEntry").IsPassword);
            // When the tap returns, the nine characters are masked again and the icon is back to
            // the eye image.
            Assert.Contains("[*********]", reveal.Result);
            Assert.EndsWith("icon_eye.svg", Host.CurrentPage.FindByName<FendaRex.Solmeza.Helpers.Icon>("PasswordIcon").ResourceId);
        }

        [Fact]
        public void OneTimeCodeSignInWithAResentCode()
        {
            Run("tap " + Find("<SIGN IN>"), "wait");
            Run("type " + EntryUnder("Username") + " retailer1");
            // Checking the OTP box must bring up a Send OTP button.
            Assert.Contains("<Send OTP>", Run("check " + (Find("Use OTP as Password") - 1), "wait"));
            Run("tap " + Find("<Send OTP>"), "wait");
            var first = LastServerCode("OTP for retailer1:");
            Assert.Contains("OTP sent", Run("tap " + Find("<Resend OTP>"), "wait"));
            var code = LastServerCode("OTP for retailer1:");
            // A resend must issue a new code, so the two codes read by LastServerCode must differ.
            Assert.NotEqual(first, code);

            Run("type " + EntryUnder("Enter OTP") + " " + code, "tap " + Find("<Login>"), "wait");
            Assert.Contains("Ravi Sharma", Run("menu"));
        }

        [Fact]
        public void OneTimeCodeRequestsThatFailAreReported()
        {
            Run("tap " + Find("<SIGN IN>"), "wait");
            Run("type " + EntryUnder("Username") + " retailer1");
            Run("check " + (Find("Use OTP as Password") - 1), "wait");
            // With the server stopped, Send OTP must give an error alert. A fresh server then
            // serves one Send OTP and is stopped, so the Resend after it fails and must appear as
            // a toast.
            Server.StopAsync().Wait();
            Assert.Contains("ALERT Error", Run("tap " + Find("<Send OTP>"), "wait"));
            Run("ok");
            var restarted = Solmeza.Server.ServerHost.Start(AppConstants.Urls.TestServicesRoot);
            try
            {
                Run("tap " + Find("<Send OTP>"), "wait");
            }
            finally
            {
                restarted.StopAsync().Wait();
            }
            Assert.Contains("toast: Something went wrong", Run("tap " + Find("<Resend OTP>"), "wait"));

            Data.SetInstanceInfo("{\"apiInstanceURL\":\"http://localhost\"}");
            Run("check " + (Find("Use OTP as Password") - 1), "wait");
            var page = Run("check " + (Find("Use OTP as Password") - 1), "wait");
            Assert.Contains("toast: Something went wrong", page);
            Assert.DoesNotContain("EXCEPTION", page);
        }

        [Fact]
        public void ForgottenPasswordIsResetAndUnknownUserGetsAnError()
        {
            Run("tap " + Find("<SIGN IN>"), "wait");
            Run("tap " + Find("<Forgot Password>"), "wait");
            Run("type " + EntryUnder("Username") + " nobody9");
            // An unknown username gets an error alert, while a known one gets Reset Initiated and
            // a temporary password that LastServerCode can read.
            Assert.Contains("ALERT Error", Run("tap " + Find("<Reset Password>"), "wait"));
            Run("ok");
            Run("type " + EntryUnder("Username") + " retailer1");
            Assert.Contains("ALERT Reset Initiated", Run("tap " + Find("<Reset Password>"), "wait"));
            Assert.Contains("=== Sign In ===", Run("ok", "wait"));
            Assert.NotEmpty(LastServerCode("Temporary password for retailer1:"));
        }

        [Fact]
        public void ExpiredPasswordIsChangedAtSignIn()
        {
            // OK on the expiry alert opens Security Settings, and after the change the user is
            // sent back to sign in.
            Assert.Contains("ALERT Password Expired", SignIn("expired1", "Passw0rd!"));
            Assert.Contains("=== Security Settings ===", Run("ok", "wait"));
            Run("type " + EntryUnder("Current Password") + " Passw0rd!", "type " + EntryUnder("New Password") + " NewPassw0rd!", "type " + EntryUnder("Confirm Password") + " NewPassw0rd!");
            Assert.Contains("ALERT Success", Run("tap " + Find("<Change Password>"), "wait"));
            Assert.Contains("=== Sign In ===", Run("ok", "wait"));

            // The username typed earlier is still filled in, so only the password is entered.
            Run("type " + EntryUnder("Password") + " Passw0rd!");
            Assert.Contains("ALERT Invalid Credentials", Run("tap " + Find("<SIGN IN>"), "wait"));
            Run("ok", "type " + EntryUnder("Password") + " NewPassw0rd!", "tap " + Find("<SIGN IN>"), "wait");
            Assert.Contains("Esha Gupta", Run("menu"));
        }

        [Fact]
        public void PasswordSignInStaysAcrossARestart()
        {
            SignIn("retailer1", "Passw0rd!");
            // The password must not be written into properties.json.
            Assert.DoesNotContain("Passw0rd!", File.ReadAllText(Path.Combine(DataDirectory, "properties.json")));
            FendaRex.Solmeza.DataLayer.Data.userBearerToken = null; // a new process starts without it
            Restart();
            var menu = Run("wait", "menu");
            Assert.Contains("Ravi Sharma", menu);
            Assert.Contains("Logout", menu);
        }

        [Fact]
        public void DrawerMenuLogsOut()
        {
            SignIn("retailer1", "Passw0rd!");
            var menu = Run("wait", "menu");
            Assert.Contains("Retailer", menu);
            Assert.Contains("Security Settings", menu);
            // Label minus 2 is the Logout row, and the Restart after it checks that the logout
            // stays in effect.
            Assert.Contains("=== StartUpPage ===", Run("tap " + (Find("Logout") - 2), "wait"));
            Restart();
            Assert.Contains("=== StartUpPage ===", Host.Show());
        }

        [Fact]
        public void NewerVersionPromptOpensTheStore()
        {
            // The static flag makes the version check report a newer version. It is reset in
            // finally so other tests never see the prompt.
            CrossLatestVersion.NewerVersionAvailable = true;
            try
            {
                Restart();
                var page = Run("wait");
                Assert.Contains("Updated Version of Solmeza India Rewards App", page);
                // OK on the prompt must open the app's store page.
                Assert.Contains("store: open app page", Run("ok", "wait"));
            }
            finally
            {
                CrossLatestVersion.NewerVersionAvailable = false;
            }
        }
    }
}
