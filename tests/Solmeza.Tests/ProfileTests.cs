/*
 * Exercises the profile and security settings pages after signing in as retailer1: field
 * validation, the cascaded State, District and City pickers, picture and proof uploads, and
 * password and security-question changes. Input goes through Run commands on item numbers from
 * Find. An offset of +1 reaches the entry after a label, and +2 reaches the upload control after a
 * proof label. Failures are produced either by pointing a static path in AppConstants.Urls at an
 * unknown route or by stopping the test server. Each overridden path is put back in a finally
 * block, so later tests see the real value.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Solmeza.Tests
{
    public class ProfileTests : AppTest
    {
        /// <summary>
        /// Copes with both the start page and an already open sign-in page. The password parameter
        /// lets the password test log in with either the old or the new one.
        /// </summary>
        void LogIn(string password = "Passw0rd!")
        {
            if (Host.Show().Contains("=== StartUpPage ==="))
            {
                Run("tap " + Find("SIGN IN"), "wait");
            }
            // The sign-in page's first two text entries are the username and the password.
            var entries = Regex.Matches(Host.Show(), @"(?m)^\s*(\d+)\. \[(?!x\]| \])").Select(m => m.Groups[1].Value).ToList();
            // The entries come from numbered lines that open with [ but not [x] or [ ], which
            // leaves out check boxes.
            Run("type " + entries[0] + " retailer1", "type " + entries[1] + " " + password, "tap " + Find("<SIGN IN>"));
            // Waits at most 20 times for either Home or an alert. A refused password therefore
            // returns with the alert still on screen for the caller to assert on.
            for (int i = 0; i < 20 && !Host.Show().Contains("=== Home ===") && !Host.Show().Contains("ALERT"); i++)
            {
                Run("wait");
            }
        }

        // A drawer item is a tappable row holding an image, then the label.
        string OpenFromMenu(string item)
        {
            Run("menu");
            return Run("tap " + (Find(item) - 2), "wait");
        }

        string TempImage()
        {
            // Writes a ten-byte file named photo.png under the test data directory and returns its
            // path, which is used to answer the file prompts.
            var path = Path.Combine(DataDirectory, "photo.png");
            // The directory is created first, because WriteAllBytes throws if it does not exist.
            Directory.CreateDirectory(DataDirectory);
            File.WriteAllBytes(path, new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0 });
            return path;
        }

        [Fact]
        public void EditProfileRefusesABadEmailThenSavesTheCascadedAddress()
        {
            LogIn();
            var page = OpenFromMenu("My Profile");
            // The stored address before editing, which the assertions at the end expect to be
            // replaced.
            Assert.Contains("pick State: Delhi", page);
            Assert.Contains("pick City: Connaught Place", page);

            // Label +1 is the entry after the label. The bad email must stop Update on its own.
            Run("type " + (Find("Email") + 1) + " not-an-email", "type " + (Find("Address 2") + 1) + " Near Bus Stand");
            Assert.Contains("Enter a Valid Email ID", Run("tap " + Find("<Update>"), "wait"));
            // The mobile check runs as the text is typed, with no Update tap: five digits raise
            // the message and ten digits clear it.
            Assert.Contains("Mobile is invalid.", Run("type " + (Find("Spouse Mobile Number") + 1) + " 12345"));
            Assert.DoesNotContain("Mobile is invalid.", Run("type " + (Find("Spouse Mobile Number") + 1) + " 9876543210"));

            Run("type " + (Find("Email") + 1) + " ravi@example.com");
            // The pickers are set in order with a wait after each, because the test relies on each
            // choice reloading the next picker. Choices 2, 0 and 1 give the Karnataka, Bengaluru
            // Urban and Whitefield values checked after saving.
            Run("pick " + Find("pick State") + " 2", "wait", "pick " + Find("pick District") + " 0", "wait", "pick " + Find("pick City") + " 1");
            Run("type " + (Find("Pincode") + 1) + " 560001");
            Assert.Contains("ALERT Success: Profile Updated Successfully", Run("tap " + Find("<Update>"), "wait"));
            Run("ok", "wait");

            // Reopening the page reloads it, so the values below must come from the saved profile.
            page = OpenFromMenu("My Profile");
            Assert.Contains("[ravi@example.com]", page);
            Assert.Contains("pick State: Karnataka", page);
            Assert.Contains("pick District: Bengaluru Urban", page);
            Assert.Contains("pick City: Whitefield", page);
            Assert.Contains("[560001]", page);
        }

        [Fact]
        public void ChangedProfilePictureComesBackOnHomeAndInTheDrawer()
        {
            LogIn();
            OpenFromMenu("My Profile");
            // Tapping the default picture offers an action list. Choosing Choose from Library
            // leads to an ASK prompt, which the next answer fills with a file path.
            Assert.Contains("Choose from Library", Run("tap " + Find("image: default_profile.png")));
            Assert.Contains("ASK", Run("answer Choose from Library"));
            Assert.Contains("ALERT Success: Profile Picture Updated successfully", Run("answer " + TempImage(), "wait"));
            Run("ok");

            // After the upload, the picture is drawn from a stream both on Home and as the first
            // drawer item.
            Assert.Contains("image: (stream)", OpenFromMenu("Home"));
            Assert.StartsWith("=== Menu ===\n1. image: (stream)", Run("menu"));
        }

        [Fact]
        public void UploadedPanAndGstProofsAreStoredWithTheProfile()
        {
            LogIn();
            OpenFromMenu("My Profile");
            var image = TempImage();
            Run("type " + (Find("Address 2") + 1) + " Near Bus Stand");
            // Plus 2 is the upload control beside the proof label, and the next Run answers its
            // ASK prompt with the file path.
            Assert.Contains("ASK", Run("tap " + (Find("PAN Proof") + 2)));
            Run("answer " + image);
            Run("type " + (Find("GST No") + 1) + " 29ABCDE1234F1Z5");
            Assert.Contains("ASK", Run("tap " + (Find("GST Proof") + 2)));
            // The picked file shows under its own name until saved, and after reload the PAN proof
            // appears as pan_ followed by hex digits.
            Assert.Contains("[photo.png]", Run("answer " + image));
            Assert.Contains("ALERT Success: Profile Updated Successfully", Run("tap " + Find("<Update>"), "wait"));
            Run("ok", "wait");

            var page = OpenFromMenu("My Profile");
            Assert.Matches(@"\[pan_[0-9a-f]+\.png\]", page);
            Assert.Contains("[29ABCDE1234F1Z5]", page);
        }

        [Fact]
        public void FailedProfileSavesAreReported()
        {
            LogIn();
            OpenFromMenu("My Profile");
            // The static path is shared by every test, so it is saved here and restored in
            // finally.
            var panPath = FendaRex.Solmeza.Constants.AppConstants.Urls.UpdatePANProofServicePath;
            FendaRex.Solmeza.Constants.AppConstants.Urls.UpdatePANProofServicePath = "/v1.0/no-such-documents";
            try
            {
                Run("type " + (Find("Address 2") + 1) + " Near Bus Stand");
                Run("tap " + (Find("PAN Proof") + 2), "answer " + TempImage());
                // With only the PAN upload broken, Update shows an error first and then, after OK,
                // still reports the profile as saved.
                Assert.Contains("ALERT Error", Run("tap " + Find("<Update>"), "wait"));
                Assert.Contains("ALERT Success: Profile Updated Successfully", Run("ok", "wait"));
                Run("ok", "wait");
            }
            finally
            {
                FendaRex.Solmeza.Constants.AppConstants.Urls.UpdatePANProofServicePath = panPath;
            }

            OpenFromMenu("My Profile");
            var profilePath = FendaRex.Solmeza.Constants.AppConstants.Urls.UpdateProfileServicePath;
            // Now the profile request itself goes to an unknown route, so Update must show only an
            // error.
            FendaRex.Solmeza.Constants.AppConstants.Urls.UpdateProfileServicePath = "/v1.0/no-such-profile";
            try
            {
                Assert.Contains("ALERT Error", Run("tap " + Find("<Update>"), "wait"));
                Run("ok", "wait");
            }
            finally
            {
                FendaRex.Solmeza.Constants.AppConstants.Urls.UpdateProfileServicePath = profilePath;
            }
            // With the server stopped, the Update request gets no answer at all and must still end
            // in an error alert.
            Server.StopAsync().Wait();
            Assert.Contains("ALERT Error", Run("tap " + Find("<Update>"), "wait"));
        }

        [Fact]
        public void ChangedPasswordIsTheOnlyOneTheNextLoginTakes()
        {
            LogIn();
            OpenFromMenu("Security Settings");
            // On this page items 3, 5 and 7 are the old, new and confirm entries. The local
            // function fills all three and taps Change Password.
            string Change(string old, string next, string confirm)
            {
                Run("type 3 " + old, "type 5 " + next, "type 7 " + confirm);
                return Run("tap " + Find("<Change Password>"), "wait");
            }

            Assert.Contains("The old password is incorrect.", Change("Wrong123!", "NewPass1!", "NewPass1!"));
            Run("ok");
            Assert.Contains("The new password cannot be the same as the old password.", Change("Passw0rd!", "Passw0rd!", "Passw0rd!"));
            Run("ok");
            Assert.Contains("New password and confirm password is mismatching", Change("Passw0rd!", "NewPass1!", "NewPass2!"));
            Assert.Contains("ALERT Success: Password has been changed Successfully", Change("Passw0rd!", "NewPass1!", "NewPass1!"));
            Run("ok");

            OpenFromMenu("Logout");
            // After logging out, the old password must be refused and only the new one must reach
            // Home.
            LogIn("Passw0rd!");
            Assert.Contains("Please enter the valid credentials", Host.Show());
            Run("ok");
            LogIn("NewPass1!");
            Assert.Contains("=== Home ===", Host.Show());
            // The new password must not appear in properties.json in the data directory.
            Assert.DoesNotContain("NewPass1!", File.ReadAllText(Path.Combine(DataDirectory, "properties.json")));
        }

        [Fact]
        public void SecurityQuestionChangeIsAcceptedAndFailedChangesAreReported()
        {
            LogIn();
            OpenFromMenu("Security Settings");
            // Picks question 1 and types the answer into the item labelled (Security Answer).
            Run("pick " + Find("pick :") + " 1", "type " + Find("(Security Answer)") + " Tommy");
            Assert.Contains("ALERT Success: Security Question has been changed Successfully", Run("tap " + Find("<Update>"), "wait"));
            Run("ok");

            // With the server stopped, both the question update and the password change on the
            // same page must end in an error alert.
            Server.StopAsync().Wait();
            Run("pick " + Find("pick :") + " 1", "type " + Find("(Security Answer)") + " Tommy");
            Assert.Contains("ALERT Error", Run("tap " + Find("<Update>"), "wait"));
            Run("ok");
            Run("type 3 Passw0rd!", "type 5 NewPass1!", "type 7 NewPass1!");
            Assert.Contains("ALERT Error", Run("tap " + Find("<Change Password>"), "wait"));
        }
    }
}
