using System.IO;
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
            int i = System.Linq.Enumerable.First(System.Linq.Enumerable.Range(1, lines.Length - 1), n => Regex.IsMatch(lines[n - 1], @"^\s*\d+\. " + Regex.Escape(label) + "$") && Regex.IsMatch(lines[n], @"^\s*\d+\. \[(?![ x]\])"));
            return Run("type " + Regex.Match(lines[i], @"\d+").Value + " " + text);
        }

        void OpenActivation(string username)
        {
            Run("tap " + Find("Activate Account"), "wait");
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
            Assert.Contains("The Username or Activation Code is invalid", Validate("WRONG1"));
            Run("ok");
            Assert.Contains("Naveen", Validate("ACT123"));

            Assert.Contains("Please provide an answer", Run("tap " + Find("<Save Settings>")));
            Type("Password", "NewPassw0rd!");
            Type("Confirm Password", "Other1Pass!");
            Run("pick " + Find("pick Select a Security Question") + " 1");
            Type("Security Answer", "Rex");
            Assert.Contains("The passwords dont match", Run("tap " + Find("<Save Settings>")));
            Type("Confirm Password", "NewPassw0rd!");
            Assert.Contains("ALERT", Run("tap " + Find("<Save Settings>"), "wait"));
            Assert.Contains("=== StartUpPage ===", Run("ok", "wait"));

            OpenActivation("newuser1");
            Assert.Contains("already", Validate("ACT123").ToLower());
            Assert.Contains("=== Sign In ===", Run("ok", "wait"));
            Type("Username", "newuser1");
            Type("Password", "NewPassw0rd!");
            Assert.DoesNotContain("=== Sign In ===", Run("tap " + Find("<SIGN IN>"), "wait"));
        }

        [Fact]
        public void ActivateWithAResentOneTimeCode()
        {
            OpenActivation("newuser1");
            Run("check " + (Find("Activate with OTP") - 1), "wait");
            Run("tap " + Find("<Send OTP>"), "wait");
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
    }
}
