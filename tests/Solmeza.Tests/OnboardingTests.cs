/*
 * Tests of account activation and registration from the start page, driven as host commands.
 * OpenActivation opens the activation page, accepts the terms and enters the username; Validate
 * then enters a code and submits it. Type locates an entry by the label on the line above it.
 * Codes the test server sends are read from the lines it prints, through LastServerCode. Some
 * tests stop the server to check the error alerts, and the registration test then starts a new one
 * on the same address to finish.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Solmeza.Tests
{
    public class OnboardingTests : AppTest
    {
        // Types into the entry right under the label.
        string Type(string label, string text)
        {
            var lines = Host.Show().Split('\n');
            // Line n - 1 must be exactly the numbered label, and line n a numbered bracket that is
            // not a checkbox: "[]" and "[xyz]" pass, "[ ]" and "[x]" do not. Starting at 1 keeps n
            // - 1 in range, and First throws when no such pair exists.
            int i = Enumerable.Range(1, lines.Length - 1).First(n => Regex.IsMatch(lines[n - 1], @"^\s*\d+\. " + Regex.Escape(label) + "$") && Regex.IsMatch(lines[n], @"^\s*\d+\. \[(?![ x]\])"));
            // The first digits on the entry's line are its element number.
            return Run("type " + Regex.Match(lines[i], @"\d+").Value + " " + text);
        }

        void OpenActivation(string username)
        {
            Run("tap " + Find("Activate Account"), "wait");
            // The agree checkbox is the element just before the terms text.
            Run("check " + (Find("I agree") - 1));
            Type("Username", username);
        }

        string Validate(string code)
        {
            Type("Activation Code", code);
            return Run("tap " + Find("<Activate Account>"), "wait");
        }

        [Fact]
        public void ActivateWithTheCodeThenTheNewPasswordLogsIn()
        {
            OpenActivation("newuser1");
            // A wrong code is refused, and ok dismisses that alert before the right code is tried.
            Assert.Contains("The Username or Activation Code is invalid", Validate("WRONG1"));
            Run("ok");
            Assert.Contains("Naveen", Validate("ACT123"));

            // Saving before anything is filled in is refused.
            Assert.Contains("Please provide an answer", Run("tap " + Find("<Save Settings>")));
            Type("Password", "NewPassw0rd!");
            Type("Confirm Password", "Other1Pass!");
            Run("pick " + Find("pick Select a Security Question") + " 1");
            Type("Security Answer", "Rex");
            // With every field filled, the differing confirmation is what gets reported.
            Assert.Contains("The passwords dont match", Run("tap " + Find("<Save Settings>")));
            Type("Confirm Password", "NewPassw0rd!");
            Assert.Contains("ALERT", Run("tap " + Find("<Save Settings>"), "wait"));
            Assert.Contains("=== StartUpPage ===", Run("ok", "wait"));

            OpenActivation("newuser1");
            // Activating the same user twice is refused; lower-casing keeps the check independent
            // of the message's capitals.
            Assert.Contains("already", Validate("ACT123").ToLower());
            Assert.Contains("=== Sign In ===", Run("ok", "wait"));
            Type("Username", "newuser1");
            Type("Password", "NewPassw0rd!");
            Assert.Contains("=== Home ===", Run("tap " + Find("<SIGN IN>"), "wait"));
        }

        [Fact]
        public void ActivateWithAResentOneTimeCode()
        {
            OpenActivation("newuser1");
            Run("check " + (Find("Activate with OTP") - 1), "wait");
            Run("tap " + Find("<Send OTP>"), "wait");
            // LastServerCode reads the newest printed line with this prefix, so after the resend
            // it returns the second code, which is the one that validates.
            var first = LastServerCode("OTP for newuser1:");
            Run("tap " + Find("<Resend OTP>"), "wait");
            var second = LastServerCode("OTP for newuser1:");
            Assert.NotEqual(first, second);

            Assert.Contains("Naveen", Validate(second));
            Type("Password", "NewPassw0rd!");
            Type("Confirm Password", "NewPassw0rd!");
            Run("pick " + Find("pick Select a Security Question") + " 1");
            Type("Security Answer", "Rex");
            Assert.Contains("ALERT", Run("tap " + Find("<Save Settings>"), "wait"));
            Assert.Contains("=== StartUpPage ===", Run("ok", "wait"));
        }

        [Fact]
        public void TheActivationTermsOpenInAPopupThatATapCloses()
        {
            Run("tap " + Find("Activate Account"), "wait");
            Assert.Contains("=== ActivationTermsAndConditionPage ===", Run("tap " + Find("Terms and Conditions"), "wait"));
            // Tapping close.png shuts the popup and leaves the activation page showing.
            Assert.Contains("=== Account Activation ===", Run("tap " + Find("close.png"), "wait"));
            // The trailing line break makes sure the printed address ends right after /privacy.
            Assert.Matches(@"browser: http://localhost:\d+/privacy\n", Run("tap " + Find("Privacy Policy"), "wait"));
        }

        [Fact]
        public void ActivationCodeThatCannotBeSentIsReported()
        {
            OpenActivation("newuser1");
            Run("check " + (Find("Activate with OTP") - 1), "wait");
            // The server stops before Send OTP, so that request gets no answer.
            Server.StopAsync().Wait();
            Assert.Contains("ALERT Error", Run("tap " + Find("<Send OTP>"), "wait"));
        }

        [Fact]
        public void RegisterANewAccountThenActivateIt()
        {
            Run("tap " + Find("Register Account"), "wait");
            Assert.Contains("=== RegistrationInfoPage ===", Run("tap " + Find("toolbar: Help"), "wait"));
            Run("back");
            var empty = Run("tap " + Find("<Register>"), "wait");
            Assert.Contains("Please check the entered data.", empty);
            Assert.Contains("First name is required.", empty);
            Run("ok");
            Type("First Name", "Ravi");
            // Each check needs the wait after typing to get the server's answer; both values are
            // already registered there.
            Assert.Contains("Mobile number is already exists.", Type("Mobile Number", "9000000013") + Run("wait"));
            Assert.Contains("Email is already exists.", Type("Email", "newuser1@solmeza.example") + Run("wait"));
            Run("back", "wait");
            // Leaving the page and opening it again keeps the first name already typed.
            Assert.Contains("[Ravi]", Run("tap " + Find("Register Account"), "wait"));

            Type("Last Name", "Kumar");
            Run("pick " + Find("pick Job Role") + " 0");
            Run("date " + (Find("Date of Birth") + 1) + " 1990-01-01");
            Type("Mobile Number", "9876500002");
            Type("Email", "ravi@example.in");
            Type("Aadhar Card", "123456781234");
            var proof = Path.Combine(DataDirectory, "aadhar.jpg");
            // A small file in the data folder is picked from the library as the identity proof.
            File.WriteAllBytes(proof, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            Run("tap " + Find("icon_upload.png"), "answer Choose from Library", "wait", "answer " + proof, "wait");
            // The home address and the shop address get the same values; each picker is the
            // element after its label, and each pick waits before the next list is used.
            foreach (var prefix in new[] { "", "Shop " })
            {
                Type(prefix + "Address 1", "7 Main Road");
                Type(prefix + "Address 2", "Janpath");
                Type(prefix + "Pincode", "110001");
                Run("pick " + (Find(prefix + "State (tap)") + 1) + " 0", "wait");
                Run("pick " + (Find(prefix + "District (tap)") + 1) + " 0", "wait");
                Run("pick " + (Find(prefix + "City (tap)") + 1) + " 0", "wait");
            }
            Type("Shop Name", "Verma Auto Spares");
            Run("pick " + Find("pick Marital Status") + " 1", "wait");
            Run("date " + (Find("Date of Anniversary") + 1) + " 1985-01-01");
            // An anniversary date before the 1990 birth date is refused, while 2015 passes and
            // goes on to the server.
            Assert.Contains("Please check the entered data.", Run("tap " + Find("<Register>"), "wait"));
            Run("ok");
            Run("date " + (Find("Date of Anniversary") + 1) + " 2015-01-01");
            Server.StopAsync().Wait();
            Assert.Contains("ALERT Error: Sorry there was a problem", Run("tap " + Find("<Register>"), "wait"));
            Run("ok");
            // A new server on the same address lets the form, already filled in, be sent again.
            var restarted = Solmeza.Server.ServerHost.Start(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot);
            try
            {
                RegisterAndActivate();
            }
            finally
            {
                restarted.StopAsync().Wait();
            }
        }

        void RegisterAndActivate()
        {
            var registered = Run("tap " + Find("<Register>"), "wait");
            Assert.Contains("User Registered Successfully", registered);
            Assert.Contains("=== StartUpPage ===", Run("ok", "wait"));

            OpenActivation("9876500002");
            // The username for activation is the registered mobile number, and the code is taken
            // from what the server printed for it.
            var activated = Validate(LastServerCode("Activation code for 9876500002:"));
            Assert.Contains("Ravi", activated);
            Assert.Contains("Verma Auto Spares", activated);
        }
    }
}
