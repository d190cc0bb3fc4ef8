/*
 * Holds the app's user-facing text as public static string and List<string> fields, grouped into
 * nested static classes: a General group of shared alerts and picker options, then one class per
 * page or screen. There are no methods, so no call order applies; code reads a value directly, for
 * example AppStrings.Login.PageTitle. Static field initializers set each value. Because no field
 * is readonly or const, every reader shares the same string reference and the same list instance.
 */
using System;
using System.Collections.Generic;

namespace FendaRex.Solmeza.Constants
{
    /// <summary>
    /// The outer class holds no fields of its own, only nested classes. Identical wording in two
    /// nested classes, such as "Username" in Login, ActivateAccount and ForgotPassword, lives in
    /// separate fields, so editing one leaves the others unchanged.
    /// </summary>
    public static class AppStrings
    {            
        //
        // Global strings shared by all themes 
        //
        public static class General
        {
            /// <summary>
            /// Alerts in this file come as Title, Text and ButtonText triples that share a prefix,
            /// so one alert is built from three fields read together.
            /// </summary>
            public static string NotConnectedAlertTitle = "Not Connected";
            public static string NotConnectedAlertText = "Please connect to the Internet and try again";
            public static string NotConnectedAlertButtonText = "OK";            

            /// <summary>
            /// Each message names one missing input. ActcodeValidityMessage has no article, unlike
            /// the other four, so keep that in mind when matching these texts.
            /// </summary>
            public static string OTPValidityMessage = "Please Enter A OTP";
            public static string UsernameValidityMessage = "Please Enter A Username";
            public static string PasswordValidityMessage = "Please Enter A Password";
            public static string OrgcodeValidityMessage = "Please Enter A OrganizationCode";
            public static string ActcodeValidityMessage = "Please Enter ActivationCode";

            /// <summary>
            /// A generic error alert that is not tied to any single page.
            /// </summary>
            public static string CatchAllAlertTitle = "Error";
            public static string CatchAllAlertText = "Sorry there was a problem Please try again later";
            public static string CatchAllAlertButtonText = "OK";

            /// <summary>
            /// Title, text and button for an alert that reports an empty result.
            /// </summary>
            public static string NoDataAlertTitle = "No Data";
            public static string NoDataAlertText = "No data to display.";
            public static string NoDataAlertButtonText = "OK";

            /// <summary>
            /// A shared List instance rather than a copy, so Add or Remove through this field
            /// changes the options for every reader. Index 0 is "Male" and index 1 is "Female".
            /// </summary>
            public static List<string> Gender = new List<string>() { "Male", "Female" };
            /// <summary>
            /// Three entries at indices 0 to 2. Their text exactly matches
            /// Registration.AadharCardPrompt, Registration.DrivingLicensePrompt and
            /// Registration.PANCardPrompt, so a string comparison against those prompts finds a
            /// match for each entry.
            /// </summary>
            public static List<string> IdentityType = new List<string>() { "Aadhar Card", "Driving License", "PAN Number" };
            /// <summary>
            /// Two entries, "Single" at index 0 and "Married" at index 1, in a list instance shared
            /// like Gender.
            /// </summary>
            public static List<string> MaritalStatus = new List<string>() { "Single", "Married" };
            /// <summary>
            /// A three-letter code, not a display name like the prompts in this file.
            /// </summary>
            public static string DefaultCountry = "IND";
        }

        //
        // Page | Login
        //
        public static class Login
        {
            /// <summary>
            /// Page title; the Login class also holds the prompts, buttons and alert triples that
            /// belong to the same screen.
            /// </summary>
            public static string PageTitle = "Login";

            public static string UsernamePrompt = "Username";
            public static string PasswordPrompt = "Password";
            /// <summary>
            /// Uses the spelling "Organisation", while General.OrgcodeValidityMessage uses
            /// "OrganizationCode", so a text search must try both spellings.
            /// </summary>
            public static string OrgcodePrompt = "Organisation Code";

            public static string ForgotPasswordButtonText = "Forgot Password";
            /// <summary>
            /// Stored in upper case, with the same text as StartUpScreen.LoginButtonText. The two
            /// are separate fields.
            /// </summary>
            public static string LoginButtonText = "SIGN IN";

            public static string NewUserPromptText = "New User?";
            /// <summary>
            /// Same text as ActivateAccount.ValidateButtonText, but a separate field.
            /// </summary>
            public static string ActivateAccountButtonText = "Activate Account";
            public static string RegisterAccountButtonText = "Register Account";

            /// <summary>
            /// Registration.WrongCredentialsAlertTitle, Text and ButtonText hold identical values
            /// in their own fields.
            /// </summary>
            public static string WrongCredentialsAlertTitle = "Could Not Login";
            public static string WrongCredentialsAlertText = "Please check the credentials you have entered";
            public static string WrongCredentialsAlertButtonText = "OK";

            /// <summary>
            /// The lock-out alert triple; its text directs the user to the support team.
            /// </summary>
            public static string LockedOutAlertTitle = "Locked Out";
            public static string LockedOutAlertText = "This account is currently locked out Please contact the support team";
            public static string LockedOutAlertButtonText = "OK";

            public static string AccountDisabledAlertTitle = "Account Disabled";
            public static string OTPInvalidTitle = "Invalid OTP";
            public static string AccountDisabledAlertText = "This account is currently disabled. Please contact the Administrator.";
            public static string AccountDisabledAlertButtonText = "OK";

            public static string PasswordExpiredAlertTitle = "Password Expired";

            public static string PasswordExpiredAlertButtonText = "OK";

            /// <summary>
            /// Unlike the WrongCredentials triple above, this one carries a "Login Failed:" prefix
            /// in its text.
            /// </summary>
            public static string InvalidUsernameAlertTitle = "Invalid Credentials";
            public static string InvalidUsernameAlertText = "Login Failed: Please enter the valid credentials";
            public static string InvalidUsernameAlertButtonText = "OK";

            public static string IsadminAlertTitle = "";
            /// <summary>
            /// Text tells admin users to log in through the website instead of the app.
            /// </summary>
            public static string IsadminAlertText = "Admin users must login via the website";
            public static string IsadminAlertButtonText = "OK";

            /// <summary>
            /// The trailing " |" separator is part of the text, so the footer divider comes from
            /// this string. Removing it changes what appears on screen.
            /// </summary>
            public static string TermsandConditionsButtonText = "Terms & Conditions |";

            public static string ContactUsButtonText = "Contact Us";

            /// <summary>
            /// The two trailing spaces are part of the value. StartUpScreen.PrivacyPolicyButtonText
            /// has only one trailing space.
            /// </summary>
            public static string PrivacyPolicyButtonText = "Privacy Policy  ";
        }

        //
        // Page | Activate Account
        //
        public static class ActivateAccount
        {
            /// <summary>
            /// The class holds two page titles, PreValidationPageTitle and PostValidationPageTitle
            /// (set below), for the two stages named in those fields.
            /// </summary>
            public static string PreValidationPageTitle = "Account Activation";

            public static string UsernamePrompt = "Username";
            public static string ActcodePrompt = "Activation Code";
            public static string OrgcodePrompt = "Organisation Code";


            /// <summary>
            /// The field is named Validate, but the text shown is "Activate Account".
            /// </summary>
            public static string ValidateButtonText = "Activate Account";


            public static string OldUserPromptText = "Already have an account?";
            public static string LoginButtonText = "Login";

            public static string Terms1Text = "I agree to the";
            public static string TermsConditionsLinkCaption = "Terms and Conditions";
            public static string Terms2Text = "and";
            public static string PrivacyPolicyLinkCaption = "Privacy Policy";

            /// <summary>
            /// Alert for a rejected username and activation code pair.
            /// </summary>
            public static string WrongCredentialsAlertTitle = "Could Not Activate";
            public static string WrongCredentialsAlertText = "The Username or Activation Code is invalid";
            public static string WrongCredentialsAlertButtonText = "OK";

            public static string UserActiveAlertTitle = "";
            public static string UserActiveAlertText = "User is already active";
            public static string UserActiveAlertButtonText = "OK";

            /// <summary>
            /// Success alert triple shown after activation.
            /// </summary>
            public static string SuccessfullyActivatedAlertTitle = "Successfully Activated";
            public static string SuccessfullyActivatedAlertText = "You are now active";
            public static string SuccessfullyActivatedAlertButtonText = "OK";

            public static string PostValidationPageTitle = "Security Settings";

            /// <summary>
            /// In this regular string literal, \n splits the text into six lines: a heading, then
            /// items a) to e). \\ becomes one backslash and \" one double quote. The five rules are
            /// only text here; this class does not check any password.
            /// </summary>
            public static string ValidPasswordDescription = "Password does not meet the minimum requirements.\na) Must be atleast 8 characters:\nb) Must include atleast 1 upper case\nc) Must include atleast 1 lower case\nd) Must include atleast 1 number\ne) Must include a special character(such as ` ~ ! @ # $ % ^ & * ( ) _ + - = { } | [ ]\\ :\";' < > ? , . /) ";
            /// <summary>
            /// Message for two password entries that differ from each other.
            /// </summary>
            public static string PasswordMismatchMessage = "The passwords dont match";
            public static string SecQuestionValidityMessage = "Please select a security question";
            public static string SecAnswerValidityMessage = "Please provide an answer";
            /// <summary>
            /// Separate invalid-format messages for the PAN and GST inputs labeled PANCard and
            /// GSTNumber below.
            /// </summary>
            public static string PANNumberValidityMessage = "Please enter a valid PAN Number";
            public static string GSTNumberValidityMessage = "Please enter a valid GST Number";

            /// <summary>
            /// Field labels for the second activation stage. MyProfile repeats several of them,
            /// such as FirstName and PrimaryLanguage, as separate fields.
            /// </summary>
            public static string FirstName = "First Name";
            public static string LastName = "Last Name";
            public static string JobRole = "Job Role";
            public static string PhoneNumber = "Mobile Number";
            public static string PANCard = "PAN Card";
            public static string EmailID = "Email ID";
            public static string PrimaryLanguage = "Primary Language";
            public static string PreferredLanguage2 = "Preferred Language 2";
            public static string PreferredLanguage3 = "Preferred Language 3";
            public static string GSTNumber = "GST No";
            public static string SelectSecurityQuestion = "Select Security Question";
            public static string SecurityAnswer = "Security Answer";
            /// <summary>
            /// A one-line version of the rule in ValidPasswordDescription. Here '' appears as two
            /// literal apostrophes and \\ as one backslash, so its list of special characters is
            /// not the same text as the one in ValidPasswordDescription.
            /// </summary>
            public static string PasswordCriteria = "Password minimum length 8 characters (1 of upper, 1 lower, 1 numeric and 1 special character such as (` ~ ! @ # $ % ^ & * ( ) _ + - = { } | [ ] \\ : '', ; ' < > ? , . /))";
            /// <summary>
            /// Placeholder text for an unselected picker.
            /// </summary>
            public static string PleaseSelect = "Please Select";
            public static string AadharNumber = "Aadhar Number";
            public static string DrivingLicenseNumber = "Driving License";

        }

        //
        // Page | Security Settings Creation
        //
        public static class SecuritySettingsCreation
        {
            /// <summary>
            /// Section titles and prompts for the password and security-question parts of the
            /// settings screen.
            /// </summary>
            public static string PasswordSectionTitle = "Set Password";

            public static string PasswordPrompt = "Password";
            public static string ConfirmPasswordPrompt = "Confirm Password";


            public static string SecQuestionSectionTitle = "Set Security Question";


            public static string SecQuestionPickerTitle = "Select a Security Question";
            /// <summary>
            /// Five questions in fixed order at indices 0 to 4. Inserting an entry shifts every
            /// later index, which matters to any code that keeps a position instead of the text.
            /// </summary>
            public static List<string> Questions = new List<string>() { "In what city were you born?",
                                                                        "What was the name of your first pet?",
                                                                        "What is your mother's maiden name?",
                                                                        "Where was your dad born?",
                                                                        "What was the make of your first car?" };

            public static string SecAnswerPrompt = "Security Answer";

            /// <summary>
            /// The field is named Activate, but the text shown is "Save Settings".
            /// </summary>
            public static string ActivateButtonText = "Save Settings";

        }

        //
        // Page | Forgot Password
        //
        public static class ForgotPassword
        {
            /// <summary>
            /// PageTitle and PageHeading hold the same text in separate fields.
            /// </summary>
            public static string PageTitle = "Forgot Password";

            public static string PageHeading = "Forgot Password";

            /// <summary>
            /// The identifier is spelled UsersnamePrompt, and every reference must use that exact
            /// spelling.
            /// </summary>
            public static string UsersnamePrompt = "Username";
            public static string OrgcodePrompt = "Organisation Code";

            public static string ResetPasswordButtonText = "Reset Password";

            public static string SuccessAlertTitle = "Reset Initiated";
            /// <summary>
            /// The wording does not confirm that the username exists ("if your username has been
            /// found"). It uses typographic quotes around Reset Password, not ASCII apostrophes.
            /// </summary>
            public static string SuccessAlertText = "A ‘Reset Password’ notification has been sent to your registered email address and/or mobile number if your username has been found. Please follow the instructions within the email and/or mobile number to reset your password. If you do not receive the email or if you do not know your username please contact the website administrator.";
            public static string SuccessAlertButtonText = "OK";
        }
            
        //
        // Page | My Profile
        //
        public static class MyProfile
        {
            public static string PageTitle = "My Profile";

            /// <summary>
            /// Fields without a prefix label the user's own address. Fields with the S prefix
            /// (SCountry to SAddress3) hold "Shop ..." labels for the shop address.
            /// </summary>
            public static string Name = "Name";
            public static string UserName = "User Name";
            public static string FirstName = "First Name";
            public static string LastName = "Last Name";
            /// <summary>
            /// Shows "Role", while ActivateAccount.JobRole and Registration.RolePrompt show "Job
            /// Role".
            /// </summary>
            public static string JobRole = "Role";
            public static string Organization = "Organization";
            public static string DateOfBirth = "Date Of Birth";
            public static string PhoneNumber = "Mobile Number";
            public static string Country = "User Country";
            public static string State = "User State";
            public static string District = "User District";
            public static string Pincode = "User Pincode";
            public static string City = "User City";
            public static string FirmName = "Shop Name";
            public static string Address1 = "User Address 1";
            public static string Address2 = "User Address 2";
            public static string Address3 = "User Address 3";
            public static string SCountry = "Shop Country";
            public static string SState = "Shop State";
            public static string SDistrict = "Shop District";
            public static string SPincode = "Shop Pincode";
            public static string SCity = "Shop City";
            public static string SAddress1 = "Shop Address 1";
            public static string SAddress2 = "Shop Address 2";
            public static string SAddress3 = "Shop Address 3";
            public static string Gender = "Gender";
            public static string MaritalStatus = "Marital Status";
            public static string DateofAnniversary = "Date of Anniversary";
            public static string PANCard = "PAN Card";
            public static string EmailID = "Email ID";
            public static string Language = "Language";
            public static string ProfileCompleteness = "Profile Completeness";
            public static string LastUpdated = "Last Updated";
            public static string PreferredLanguage = "Preferred Language";
            public static string PrimaryLanguage = "Primary Language";
            public static string PreferredLanguage2 = "Preferred Language 2";
            public static string PreferredLanguage3 = "Preferred Language 3";
            public static string GSTNumber = "GST No";
            public static string PANProof = "Upload PAN Proof";
            public static string GSTProof = "Upload GST Proof";

            /// <summary>
            /// Profile edit messages. Several share text with the Registration validity messages
            /// but are separate fields.
            /// </summary>
            public static string FirstNameValidityMessage = "First name is required.";
            public static string DateofBirthValidityMessage = "Last name is required.";
            public static string CountryValidityMessage = "Country is required.";
            public static string StateValidityMessage = "State is required.";
            public static string DistrictValidityMessage = "District is required.";
            public static string PincodeValidityMessage = "Pincode is required.";
            public static string CityValidityMessage = "City is required.";
            public static string Address1ValidityMessage = "Address1 is required.";
            public static string Address2ValidityMessage = "Address2 is required.";
            /// <summary>
            /// The profile's email message, worded differently from
            /// Registration.EmailIDValidityMessage.
            /// </summary>
            public static string EmailIDValidityMessage = "Enter a Valid Email ID";
            public static string PANCardValidityMessage = "Please Enter PAN Card Number";
            public static string DateofAnnivarsaryValidityMessage = "Please Enter a Valid Annivarsary Date";
        }


        //
        // Page | League
        //
        public static class League
        {
            /// <summary>
            /// The class holds only a page title.
            /// </summary>
            public static string PageTitle = "League";
        }

        //
        // Page | My Awards
        //
        public static class MyAwards
        {
            public static string PageTitle = "My Awards";

            /// <summary>
            /// The filter strings here repeat the ClaimForm filter strings with identical text,
            /// kept as separate fields.
            /// </summary>
            public static string FiltersPageTitle = "Filters";

            public static string DateOfSalesSubtitle = "Date of Sales";
            public static string FromDatePrompt = "From date";
            public static string ToDatePrompt = "To date";

            public static string FilterByValuesDropdownTitle = "Filter By Values";

            public static string UpdateButtonText = "Update";
        }


        //
        // Page | Claim Form
        //
        public static class ClaimForm
        {
            public static string PageTitle = "Claim Form";

            /// <summary>
            /// Three progress messages, one for each sale action: claim, challenge and cancel.
            /// </summary>
            public static string SaleClaimWaitMessage = "Claiming sale Please wait";
            public static string SaleChallengeWaitMessage = "Challenging sale Please wait";
            public static string SaleCancelWaitMessage = "Cancelling sale Please wait";

            public static string ChallengeReasonPrompt = "Reason for Challenge";

            /// <summary>
            /// The alert triple for a challenge reason left empty, paired with
            /// ChallengeReasonPrompt.
            /// </summary>
            public static string ChallengeReasonAlertTitle = "Reason is Required";
            public static string ChallengeReasonAlertText = "Please provide a reason for challenging this sale";
            public static string ChallengeReasonAlertDismissButton = "OK";


            public static string FiltersPageTitle = "Filters";

            public static string DateOfSalesSubtitle = "Date of Sales";
            public static string FromDatePrompt = "From date";
            public static string ToDatePrompt = "To date";

            /// <summary>
            /// Display labels for the claim-status filter, five in all, with "Any" standing for no
            /// status restriction. The _ForDisplay suffix marks them as shown text.
            /// </summary>
            public static string ClaimStatusPrompt = "Claim Status";
            public static string ClaimStatusAny_ForDisplay = "Any";
            public static string ClaimStatusUnclaimed_ForDisplay = "Unclaimed";
            public static string ClaimStatusClaimed_ForDisplay = "Claimed";
            public static string ClaimStatusChallenged_ForDisplay = "Challenged";
            public static string ClaimStatusResolved_ForDisplay = "Resolved";

            public static string FilterByValuesDropdownTitle = "Filter By Values";

            public static string UpdateButtonText = "Update";

            public static string ClaimCouponHeaderMessage = "Claim Applied Successfully!!";
            /// <summary>
            /// A composite format string. string.Format(ClaimMessage, 25) yields "You have earned
            /// 25 points by applying the Coupon(s)". Calling it without an argument for {0} throws
            /// a FormatException.
            /// </summary>
            public static string ClaimMessage = "You have earned {0} points by applying the Coupon(s)";
            /// <summary>
            /// Shows "Okay" rather than the "OK" used by the other alert buttons.
            /// </summary>
            public static string Ok = "Okay";
        }

        //
        // Page | Registration
        //
        public static class Registration
        {
            public static string PageTitle = "Registration";
            public static string FirstnamePrompt = "First Name";
            public static string LastnamePrompt = "Last Name";
            public static string RolePrompt = "Job Role";
            public static string DOBPrompt = "Date of Birth";
            /// <summary>
            /// Prompts without a prefix ask for residential values. Prompts with the S prefix ask
            /// for shop values and mirror the MyProfile S labels.
            /// </summary>
            public static string CountryPrompt = "Residential Country";
            public static string StatePrompt = "Residential State";
            public static string DistrictPrompt = "Residential District";
            public static string PincodePrompt = "Residential Pincode";
            public static string CityPrompt = "Residential City";
            public static string SCountryPrompt = "Shop Country";
            public static string SStatePrompt = "Shop State";
            public static string SDistrictPrompt = "Shop District";
            public static string SPincodePrompt = "Shop Pincode";
            public static string SCityPrompt = "Shop City";
            public static string FirmNamePrompt = "Shop Name";

            public static string Address1Prompt = "Residential Address 1";
            public static string Address2Prompt = "Residential Address 2";
            public static string Address3Prompt = "Residential Address 3";

            /// <summary>
            /// Shows "Address1" with no space, while MyProfile.SAddress1 shows "Shop Address 1".
            /// </summary>
            public static string SAddress1Prompt = "Shop Address1";
            public static string SAddress2Prompt = "Shop Address2";
            public static string SAddress3Prompt = "Shop Address3";

            public static string GenderPrompt = "Gender";
            public static string MaritalStatusPrompt = "Marital Status";
            public static string DOAPrompt = "Date of Anniversary";
            public static string EmailIDPrompt = "Email";
            public static string SEmailIDPrompt = "Shop Email";
            /// <summary>
            /// The identifier is spelled IdentityTypePromt, and references must match it.
            /// </summary>
            public static string IdentityTypePromt = "Identity Type";
            public static string PANCardPrompt = "PAN Number";
            public static string DrivingLicensePrompt = "Driving License";
            public static string AadharCardPrompt = "Aadhar Card";
            public static string MobileNumber = "Mobile";
            public static string SMobile = "Alternative Mobile";

            /// <summary>
            /// Instruction text shown with a captcha image, paired with CaptchaValidityMessage.
            /// </summary>
            public static string CaptchaTitle = "As a protection against Spam, you will need to type in the words that apprear in this image to Register an Account";
            public static string PANCardProof = "PAN Proof";

            public static string RegisterButtonText = "Register";

            /// <summary>
            /// Same triple as Login.WrongCredentialsAlert*, copied here as separate fields.
            /// </summary>
            public static string WrongCredentialsAlertTitle = "Could Not Login";
            public static string WrongCredentialsAlertText = "Please check the credentials you have entered";
            public static string WrongCredentialsAlertButtonText = "OK";


            // registration message constants
            public static string FirstNameValidityMessage = "First name is required.";
            /// <summary>
            /// Required-field messages for the registration form, one per input.
            /// </summary>
            public static string LastNameValidityMessage = "Last name is required.";
            public static string JobRoleValidityMessage = "Job role is required";
            /// <summary>
            /// The date-of-birth message asks for a valid date, not only a present one.
            /// </summary>
            public static string DateofBirthValidityMessage = "Please Enter Valid Date of Birth";
            public static string CountryValidityMessage = "Country is required.";
            public static string StateValidityMessage = "State is required.";
            public static string DistrictValidityMessage = "District is required.";
            public static string PincodeValidityMessage = "Pincode is required.";
            public static string CityValidityMessage = "City is required.";

            /// <summary>
            /// Message for an empty shop name.
            /// </summary>
            public static string FirmNameValidityMessage = "Shop name is required.";

            public static string Address1ValidityMessage = "Address1 is required.";
            public static string Address2ValidityMessage = "Address2 is required.";

            public static string SAddress1ValidityMessage = "Shop 1st Address is required.";
            public static string SAddress2ValidityMessage = "Shop 2nd Address is required.";

            /// <summary>
            /// Email, PAN, mobile, Aadhar and driving licence each have two messages: one for a
            /// malformed value (…ValidityMessage) and one for a missing value
            /// (…RequiredValidityMessage).
            /// </summary>
            public static string EmailIDValidityMessage = "Email is invalid.";
            public static string EmailIDRequiredValidityMessage = "Email is required.";
            public static string PANCardValidityMessage = "PAN card number is invalid.";
            public static string PANCardRequiredValidityMessage = "PAN card number is required.";
            public static string MobileNumberValidityMessage = "Mobile is invalid.";
            public static string MobileNumberRequiredValidityMessage = "Mobile is required.";
            public static string CaptchaValidityMessage = "Please Enter a valid Captcha text";
            public static string DateofAnnivarsaryValidityMessage = "Please Enter a Valid Annivarsary Date";
            public static string IdentityProofValidityMessage = "Identity proof is required";
            /// <summary>
            /// Message for data that conflicts with an existing user, in line with the fields that
            /// CheckUniqueDataAsync and CheckUniqueMobileNumberAsync take.
            /// </summary>
            public static string UserAlreadyExistsValidityMessage = "User already exist. Enter Valid data.";
            public static string AadharCardValidityMessage = "Aadhar card number is invalid.";
            public static string AadharCardRequiredValidityMessage = "Aadhar card number is required.";
            public static string DrivingValidityMessage = "Driving License number is invalid.";
            public static string DrivingLicenseRequiredValidityMessage = "Driving License number is required.";
            /// <summary>
            /// Message for an uploaded proof file that is rejected.
            /// </summary>
            public static string PANProofValidityMessage = "Upload Valid proof file";
        }

        //
        // page | Startup
        //
        public static class StartUpScreen
        {
            /// <summary>
            /// Startup-screen buttons repeat the Login texts in separate fields.
            /// ContactUsButtonText here has two trailing spaces where Login's has none.
            /// </summary>
            public static string LoginButtonText = "SIGN IN";
            public static string ActivateAccountButtonText = "Activate Account";
            public static string RegisterAccountButtonText = "Register Account";
            public static string ContactUsButtonText = "Contact Us  ";
            public static string TermsandConditionsButtonText = "Terms & Conditions |";
            public static string PrivacyPolicyButtonText = "Privacy Policy ";
        }

        /// <summary>
        /// Labels for the home screen: profile status, points totals, coupon claim and content
        /// tiles.
        /// </summary>
        public static class Home
        {
            public static string PageTitle = "Home";
            public static string ProfileCompleteness = "Profile Completeness";
            public static string LastUpdated = "Last Updated";            
            public static string StockPrice = "Stock Price";
            public static string EarnedPoints = "Earned Points";
            /// <summary>
            /// The field is named BurnedPoints, but the text shown is "Redeemed Points", so a
            /// search by on-screen text must look for the value, not the name.
            /// </summary>
            public static string BurnedPoints = "Redeemed Points";
            /// <summary>
            /// The field is named BalancedPoints, and the text shown is "Balance Points".
            /// </summary>
            public static string BalancedPoints = "Balance Points";
            /// <summary>
            /// Heading and button text for the coupon claim panel on the home screen.
            /// </summary>
            public static string ClaimCoupon = "Claim your Coupon!!!";
            public static string Claim = "Claim";
            public static string ScanCoupon = "Scan your Coupon to Claim Points";
            /// <summary>
            /// Six category tile labels, followed by ViewAll and ReadMore link captions.
            /// </summary>
            public static string News = "News";
            public static string Parts = "Parts";
            public static string Careers = "Careers";
            public static string Shop = "Shop";
            public static string Training = "Training";
            public static string Technology = "Technology";
            public static string ViewAll = "View All";
            public static string ReadMore = "Read More";
           
        }

        public static class PointsHistory
        {
            /// <summary>
            /// Alert triple for a date range whose From date is after its To date. The class holds
            /// only the text, not the date check.
            /// </summary>
            public static string StartDateAlertTitle = "Attention";
            public static string StartDateAlertText = "Sales 'From' date cannot be greater than sales 'To' date";
            public static string StartDateAlertButtonText = "OK";

        }
    }
}
