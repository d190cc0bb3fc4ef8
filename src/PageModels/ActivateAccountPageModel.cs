/*
 * Drives a two-stage account activation screen whose bindable properties back the activation page.
 * In the first stage the user enters an identifier and either an activation code or an OTP, and
 * AppConstants.Settings.ActivateType picks whether that identifier is a mobile number, an email or
 * a user name. ValidateCommand checks the input and then, on a thread-pool task, either requests
 * an OTP or validates the code through App.servicesClient, copying the returned user and profile
 * data into the bound properties and into DataLayer.Data.UserInfo. When validation succeeds
 * IsValidationDone becomes true, the title switches, and the second stage collects passwords and a
 * security question that ActivateCommand sends to ActivateAsync. Static settings (isOTPActivate,
 * loginMode, activateRefID) carry state between these steps, and most alerts are posted to the
 * main thread because the service calls run off it.
 */
using FreshMvvm;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using System;
using System.Threading.Tasks;
using System.Net;
using Plugin.Connectivity;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using static FendaRex.Solmeza.Models.UserDetail;
using System.Text.RegularExpressions;
using FendaRex.Solmeza.Util;
using Acr.UserDialogs;
using FendaRex.Solmeza.Models;
using System.Collections.Concurrent;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Pages;

namespace FendaRex.Solmeza.PageModels
{
    /// <summary>
    /// FreshMvvm page model for the activation page; Init must run before any command, since it
    /// wires the page back-reference and sets the button texts the commands rely on.
    /// </summary>
    public class ActivateAccountPageModel : FreshBasePageModel
    {
        /// <summary>
        /// Last deserialized OTP-validation response; PerformValidationAsync fills it and then
        /// reads its user fields and ActivationCode, so it is only meaningful after a successful
        /// OTP validation.
        /// </summary>
        private actOtpResponse activationOtpResponse;
        /// <summary>
        /// Backing field for isOTPEnabled; stays false until setOTPVisibility gets an OK response
        /// from the languages call.
        /// </summary>
        private bool _isOTPEnabled;
        /// <summary>
        /// Resets both stages of the screen to their starting state and starts the asynchronous
        /// lookup of the OTP setting, without waiting for it to finish.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            ValidateButtonText = AppStrings.ActivateAccount.ValidateButtonText;
            IsActivationInProgress = false;
            // Setting this to false also runs SetPageTitle(false) through the setter, so PageTitle
            // starts as the pre-validation title.
            IsValidationDone = false;

            TermsConditionsButtonText = AppStrings.ActivateAccount.TermsConditionsLinkCaption;
            PrivacyPolicyButtonText = AppStrings.ActivateAccount.PrivacyPolicyLinkCaption;
            LoginButtonText = AppStrings.ActivateAccount.LoginButtonText;
            // Clears the username, activation code and org code messages so the form opens without
            // error text.
            HideValidityMessages();

            ((ActivateAccountPage)CurrentPage).pageModel = this;

            SecQuestionPickerTitle = AppStrings.SecuritySettingsCreation.SecQuestionPickerTitle;
            // Copies the localized question list into an ObservableCollection so the picker binds
            // to a collection that raises change notifications.
            SecQuestions = new ObservableCollection<string>(AppStrings.SecuritySettingsCreation.Questions);

            ActivateButtonText = AppStrings.SecuritySettingsCreation.ActivateButtonText;
            IsActivationInProgress = false;
            // async void call: Init returns before the languages request finishes, so isOTPEnabled
            // may still be false for a moment after the page appears.
            setOTPVisibility();
        }
        /// <summary>
        /// Asks the server for its platform settings and sets isOTPEnabled from otpBasedActivation.
        /// A status other than OK leaves the flag unchanged, and any exception, such as a network
        /// failure or malformed JSON, is turned into a generic alert on the main thread.
        /// </summary>
        private async void setOTPVisibility()
        {
            try
            {
                // GetLanguagesAsync's response carries platform settings; only the
                // otpBasedActivation flag is used here.
                ServiceResponse serviceResponse = (await App.servicesClient.GetLanguagesAsync());
                if (serviceResponse.StatusCode == HttpStatusCode.OK)
                {
                    LanguageResponse platformSettings = JsonConvert.DeserializeObject<LanguageResponse>(serviceResponse.Content);

                    this.isOTPEnabled = platformSettings.otpBasedActivation;
                }

            }
            catch (Exception exception)
            {
                // The await may resume off the UI thread, so the alert is posted to the main
                // thread before it is shown.
                Device.BeginInvokeOnMainThread(async () =>
                {               
                    await CoreMethods.DisplayAlert("Alert", "Something went wrong! Please try again later!", "Ok");
                });

            }
        }
        /// <summary>
        /// Bindable flag telling the page whether OTP-based activation is on; raises
        /// PropertyChanged on every set, even when the value is the same.
        /// </summary>
        public bool isOTPEnabled {
            get
            {
                return _isOTPEnabled;
            }
            set
            {
                _isOTPEnabled = value;
                RaisePropertyChanged(nameof(isOTPEnabled));
            }
        }
        private string _pageTitle;
        public string PageTitle
        {
            get { return _pageTitle; }
            set
            {
                _pageTitle = value;
                RaisePropertyChanged(nameof(PageTitle));
            }
        }

        private string _userName;
        /// <summary>
        /// Holds the identifier the user types; AreInputsValid reads it as a mobile number, an
        /// email address or a plain user name, depending on AppConstants.Settings.ActivateType.
        /// </summary>
        public string Username
        {
            get { return _userName; }
            set
            {
                _userName = value;
                RaisePropertyChanged(nameof(Username));
            }
        }
        private string _usernameValidityMessage;
        public string UsernameValidityMessage
        {
            get { return _usernameValidityMessage; }
            set
            {
                _usernameValidityMessage = value;
                RaisePropertyChanged(nameof(UsernameValidityMessage));
            }
        }

        private string _actcode;
        /// <summary>
        /// Holds the activation code or OTP typed by the user. After a successful OTP validation
        /// PerformValidationAsync overwrites it with the server's ActivationCode, and
        /// ActivateAccountAsync later sends whatever value it holds.
        /// </summary>
        public string Actcode
        {
            get
            {
                return _actcode;
            }
            set
            {
                _actcode = value;
                RaisePropertyChanged(nameof(Actcode));
            }
        }
        private string _actcodeValidityMessage;
        public string ActcodeValidityMessage
        {
            get { return _actcodeValidityMessage; }
            set
            {
                _actcodeValidityMessage = value;
                RaisePropertyChanged(nameof(ActcodeValidityMessage));
            }
        }
        private string _firstName;
        /// <summary>
        /// FirstName through MobileNumber are display copies of the validated user;
        /// PerformValidationAsync fills them only from non-empty server values, so earlier values
        /// survive when the server sends blanks (LastName is the exception and is cleared).
        /// </summary>
        public string FirstName
        {
            get
            {
                return _firstName;
            }
            set
            {
                _firstName = value;
                RaisePropertyChanged(nameof(FirstName));
            }

        }
        private string _LastName;
        public string LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                _LastName = value;
                RaisePropertyChanged(nameof(LastName));
            }

        }
        private string _CompanyName;
        public string CompanyName
        {
            get
            {
                return _CompanyName;
            }
            set
            {
                _CompanyName = value;
                RaisePropertyChanged(nameof(CompanyName));
            }
        }
        private string _Email;
        public string Email
        {
            get
            {
                return _Email;
            }
            set
            {
                _Email = value;
                RaisePropertyChanged(nameof(Email));
            }

        }
        private string _MobileNumber;
        /// <summary>
        /// Also used as the lookup key for MyProfileExtentionAsync, so it must be filled before
        /// that call in PerformValidationAsync.
        /// </summary>
        public string MobileNumber
        {
            get
            {
                return _MobileNumber;
            }
            set
            {
                _MobileNumber = value;
                RaisePropertyChanged(nameof(MobileNumber));
            }

        }


        private string _orgcode;
        /// <summary>
        /// Read only by the email branch of AreInputsValid.
        /// </summary>
        public string Orgcode
        {
            get { return _orgcode; }
            set
            {
                _orgcode = value;
                RaisePropertyChanged(nameof(Orgcode));
            }
        }

        private string _orgcodeValidityMessage;
        public string OrgcodeValidityMessage
        {
            get { return _orgcodeValidityMessage; }
            set
            {
                _orgcodeValidityMessage = value;
                RaisePropertyChanged(nameof(OrgcodeValidityMessage));
            }
        }

        /// <summary>
        /// Must be set before validation: the language-matching loops in PerformValidationAsync
        /// walk platformLanguages, and a null value makes them throw inside the profile try block,
        /// which ends the profile mapping early.
        /// </summary>
        public LanguageResponse languageResponse { get; set; }
        private string _panNumber;
        /// <summary>
        /// Despite its name, holds whichever identity number the profile provides last among PAN,
        /// Aadhaar and driving licence; PancardPromptlabel says which one it is.
        /// </summary>
        public string PANNumber
        {
            get { return _panNumber; }
            set
            {
                _panNumber = value;
                RaisePropertyChanged(nameof(PANNumber));
            }
        }

        private string _panNumberValidityMessage;
        public string PANNumberValidityMessage
        {
            get { return _panNumberValidityMessage; }
            set
            {
                _panNumberValidityMessage = value;
                RaisePropertyChanged(nameof(PANNumberValidityMessage));
            }
        }

        private string _gstNumber;
        public string GSTNumber
        {
            get { return _gstNumber; }
            set
            {
                _gstNumber = value;
                RaisePropertyChanged(nameof(GSTNumber));
            }
        }

        private string _gstNumberValidityMessage;
        public string GSTNumberValidityMessage
        {
            get { return _gstNumberValidityMessage; }
            set
            {
                _gstNumberValidityMessage = value;
                RaisePropertyChanged(nameof(GSTNumberValidityMessage));
            }
        }

        Platformlanguage _primaryLang;
        /// <summary>
        /// Set to the platform language whose languageCulture equals the profile's DefaultLanguage;
        /// if several entries match, the last one in the list wins.
        /// </summary>
        public Platformlanguage PrimaryLang
        {
            get
            {
                return _primaryLang;
            }
            set
            {
                _primaryLang = value;
                RaisePropertyChanged(nameof(PrimaryLang));
            }
        }

        private string _primarylangValidityMessage;
        public string PrimaryLangValidityMessage
        {
            get { return _primarylangValidityMessage; }
            set
            {
                _primarylangValidityMessage = value;
                RaisePropertyChanged(nameof(PrimaryLangValidityMessage));
            }
        }

        private Platformlanguage _preferredLang2;
        /// <summary>
        /// Set to the platform language whose languageName matches the first entry of the profile's
        /// Preferredlanguage2 list.
        /// </summary>
        public Platformlanguage PreferredLang2
        {
            get { return _preferredLang2; }
            set
            {
                _preferredLang2 = value;
                RaisePropertyChanged(nameof(PreferredLang2));
            }
        }

        private string _preflang2ValidityMessage;
        public string PreferredLang2ValidityMessage
        {
            get { return _preflang2ValidityMessage; }
            set
            {
                _preflang2ValidityMessage = value;
                RaisePropertyChanged(nameof(PreferredLang2ValidityMessage));
            }
        }

        private Platformlanguage _preferredLang3;
        /// <summary>
        /// Set to the platform language whose languageName matches the first entry of the profile's
        /// Preferredlanguage3 list.
        /// </summary>
        public Platformlanguage PreferredLang3
        {
            get { return _preferredLang3; }
            set
            {
                _preferredLang3 = value;
                RaisePropertyChanged(nameof(PreferredLang3));
            }
        }

        private string _preflang3ValidityMessage;
        public string PreferredLang3ValidityMessage
        {
            get { return _preflang3ValidityMessage; }
            set
            {
                _preflang3ValidityMessage = value;
                RaisePropertyChanged(nameof(PreferredLang3ValidityMessage));
            }
        }

        private string _jobRole;
        public string JobRole
        {
            get { return _jobRole; }
            set
            {
                _jobRole = value;
                RaisePropertyChanged(nameof(JobRole));
            }
        }

        private bool _isTermsConsentGiven;
        /// <summary>
        /// Terms checkbox state; every set recomputes IsValidateButtonEnabled, so the button tracks
        /// consent without a separate trigger.
        /// </summary>
        public bool IsTermsConsentGiven
        {
            get { return _isTermsConsentGiven; }
            set
            {
                _isTermsConsentGiven = value;
                RaisePropertyChanged(nameof(IsTermsConsentGiven));
                SetIsValidateButtonEnabled();
            }
        }
        /// <summary>
        /// The validate button is enabled only while consent is given and no validation is running.
        /// Example: consent true and in-progress false gives enabled; once IsValidationInProgress
        /// becomes true the same consent gives disabled.
        /// </summary>
        private void SetIsValidateButtonEnabled()
        {
            IsValidateButtonEnabled = IsTermsConsentGiven && !IsValidationInProgress;
        }


        private bool _isValidateButtonEnabled;
        public bool IsValidateButtonEnabled
        {
            get { return _isValidateButtonEnabled; }
            set
            {
                _isValidateButtonEnabled = value;
                RaisePropertyChanged(nameof(IsValidateButtonEnabled));
            }
        }



        private string _validateButtonText;
        /// <summary>
        /// Also acts as a state marker: TryFetchInstanceUrlAndValidate requests an OTP only while
        /// this text equals the literal "Send OTP", and after a successful send it becomes
        /// "Activate Account", so the next press validates instead.
        /// </summary>
        public string ValidateButtonText
        {
            get { return _validateButtonText; }
            set
            {
                _validateButtonText = value;
                RaisePropertyChanged(nameof(ValidateButtonText));
            }
        }

        private bool _isValidationInProgress;
        /// <summary>
        /// Like IsTermsConsentGiven, each set recomputes IsValidateButtonEnabled, which keeps the
        /// button disabled while a request is pending.
        /// </summary>
        public bool IsValidationInProgress
        {
            get { return _isValidationInProgress; }
            set
            {
                _isValidationInProgress = value;
                RaisePropertyChanged(nameof(IsValidationInProgress));
                SetIsValidateButtonEnabled();
            }
        }

        private string _termsConditionsButtonText;
        public string TermsConditionsButtonText
        {
            get { return _termsConditionsButtonText; }
            set
            {
                _termsConditionsButtonText = value;
                RaisePropertyChanged(nameof(TermsConditionsButtonText));
            }
        }

        private string _privacyPolicyButtonText;
        public string PrivacyPolicyButtonText
        {
            get { return _privacyPolicyButtonText; }
            set
            {
                _privacyPolicyButtonText = value;
                RaisePropertyChanged(nameof(PrivacyPolicyButtonText));
            }
        }

        private string _loginButtonText;
        public string LoginButtonText
        {
            get { return _loginButtonText; }
            set
            {
                _loginButtonText = value;
                RaisePropertyChanged(nameof(LoginButtonText));
            }
        }

        private bool _isValidationDone;
        /// <summary>
        /// Moves the page between stages; each set also updates PageTitle through SetPageTitle, so
        /// true gives the post-validation title and false the pre-validation one.
        /// </summary>
        public bool IsValidationDone
        {
            get { return _isValidationDone; }
            set
            {
                _isValidationDone = value;
                RaisePropertyChanged(nameof(IsValidationDone));

                SetPageTitle(_isValidationDone);
            }
        }

        private string _password1;
        public string Password1
        {
            get { return _password1; }
            set
            {
                _password1 = value;
                RaisePropertyChanged(nameof(Password1));
            }
        }

        private string _password1ValidityMessage;
        public string Password1ValidityMessage
        {
            get { return _password1ValidityMessage; }
            set
            {
                _password1ValidityMessage = value;
                RaisePropertyChanged(nameof(Password1ValidityMessage));
            }
        }

        private Xamarin.Forms.Color _password1ValidityMessageColor;
        /// <summary>
        /// Switches between the info color and the error color; ShowInputValidityMessages picks the
        /// color along with the message text.
        /// </summary>
        public Xamarin.Forms.Color Password1ValidityMessageColor
        {
            get { return _password1ValidityMessageColor; }
            set
            {
                _password1ValidityMessageColor = value;
                RaisePropertyChanged(nameof(Password1ValidityMessageColor));
            }
        }

        private string _password2;
        public string Password2
        {
            get { return _password2; }
            set
            {
                _password2 = value;
                RaisePropertyChanged(nameof(Password2));
            }
        }

        private string _password2ValidityMessage;
        public string Password2ValidityMessage
        {
            get { return _password2ValidityMessage; }
            set
            {
                _password2ValidityMessage = value;
                RaisePropertyChanged(nameof(Password2ValidityMessage));
            }
        }

        private Xamarin.Forms.Color _password2ValidityMessageColor;
        public Xamarin.Forms.Color Password2ValidityMessageColor
        {
            get { return _password2ValidityMessageColor; }
            set
            {
                _password2ValidityMessageColor = value;
                RaisePropertyChanged(nameof(Password2ValidityMessageColor));
            }
        }

        private string _passwordMismatchMessage;
        public string PasswordMismatchMessage
        {
            get { return _passwordMismatchMessage; }
            set
            {
                _passwordMismatchMessage = value;
                RaisePropertyChanged(nameof(PasswordMismatchMessage));
            }
        }

        private string _secQuestionPickerTitle;
        public string SecQuestionPickerTitle
        {
            get { return _secQuestionPickerTitle; }
            set
            {
                _secQuestionPickerTitle = value;
                RaisePropertyChanged(nameof(SecQuestionPickerTitle));
            }
        }

        private ObservableCollection<string> _secQuestions;
        public ObservableCollection<string> SecQuestions
        {
            get { return _secQuestions; }
            set
            {
                _secQuestions = value;
                RaisePropertyChanged(nameof(SecQuestions));
            }
        }

        private string _selectedSecQuestion;
        /// <summary>
        /// Empty or whitespace counts as no selection in both ShowInputValidityMessages and
        /// AreSecurityInputsValid.
        /// </summary>
        public string SelectedSecQuestion
        {
            get { return _selectedSecQuestion; }
            set
            {
                _selectedSecQuestion = value;
                RaisePropertyChanged(nameof(SelectedSecQuestion));
            }
        }

        private string _secQuestionValidityMessage;
        public string SecQuestionValidityMessage
        {
            get { return _secQuestionValidityMessage; }
            set
            {
                _secQuestionValidityMessage = value;
                RaisePropertyChanged(nameof(SecQuestionValidityMessage));
            }
        }
        private string _PancardPromptlabel;

        /// <summary>
        /// Caption for the identity-number field; it follows the same last-one-wins order as
        /// PANNumber (PAN, then Aadhaar, then driving licence).
        /// </summary>
        public string PancardPromptlabel
        {
            get { return _PancardPromptlabel; }
            set
            {
                _PancardPromptlabel = value;
                RaisePropertyChanged(nameof(PancardPromptlabel));
            }
        }

        private string _secAnswer;
        public string SecAnswer
        {
            get { return _secAnswer; }
            set
            {
                _secAnswer = value;
                RaisePropertyChanged(nameof(SecAnswer));
            }
        }

        private string _secAnswerValidityMessage;
        public string SecAnswerValidityMessage
        {
            get { return _secAnswerValidityMessage; }
            set
            {
                _secAnswerValidityMessage = value;
                RaisePropertyChanged(nameof(SecAnswerValidityMessage));
            }
        }

        private string _activateButtonText;
        public string ActivateButtonText
        {
            get { return _activateButtonText; }
            set
            {
                _activateButtonText = value;
                RaisePropertyChanged(nameof(ActivateButtonText));
            }
        }

        private bool _isActivationInProgress;
        /// <summary>
        /// Busy flag for both stages; set before background work starts and cleared by the failure
        /// helpers, SetPostValidationUi or ActivateAccountAsync's finally block.
        /// </summary>
        public bool IsActivationInProgress
        {
            get { return _isActivationInProgress; }
            set
            {
                _isActivationInProgress = value;
                RaisePropertyChanged(nameof(IsActivationInProgress));
            }
        }






        /// <summary>
        /// Each read of this property builds a new Command instance; it runs
        /// ValidateCommand_Execute with no CanExecute check, so IsValidateButtonEnabled is what
        /// gates it in the UI.
        /// </summary>
        public Command ValidateCommand
        {
            get
            {
                return new Command
                (
                    () =>
                    {
                        ValidateCommand_Execute();
                    }
                );
            }
        }

        /// <summary>
        /// Shows the field messages first, then starts validation only when AreInputsValid passes;
        /// the task is not awaited, so the command returns at once and the work continues on the
        /// thread pool.
        /// </summary>
        private void ValidateCommand_Execute()
        {
            ShowOrHideValidityMessages();

            if (AreInputsValid())
            {
                // Set on the UI thread before the task starts, so the busy state is visible even
                // if the task takes a while to be scheduled.
                IsActivationInProgress = true;
                Task.Run(() => TryFetchInstanceUrlAndValidate());
            }
        }

        public Command LoginCommand
        {
            get
            {
                return new Command
                (
                    () =>
                    {
                        LoginCommand_Execute();
                    }
                );
            }
        }

        /// <summary>
        /// Pops this page model off the navigation stack, returning to the previous page.
        /// </summary>
        private void LoginCommand_Execute()
        {
            CoreMethods.PopPageModel(false, true);
        }

        /// <summary>
        /// Shows the terms as an Rg.Plugins popup page with animation rather than pushing a
        /// navigation page.
        /// </summary>
        public async void TermsAndConditionsTapped()
        {
            await PopupNavigation.PushAsync(new ActivationTermsAndConditionPage(), true);
        }

        public void PrivacyPolicyTapped()
        {
            // Opens the privacy policy URL outside the app through Device.OpenUri.
            Device.OpenUri(new Uri(AppConstants.Urls.PrivacyPolicyUrl));
        }


        /// <summary>
        /// Like ValidateCommand, a new Command is built on each read; it starts the second,
        /// password-setting stage.
        /// </summary>
        public Command ActivateCommand
        {
            get
            {
                return new Command
                (
                    () =>
                    {
                        ActivateCommand_Execute();
                    }
                );
            }
        }


        /// <summary>
        /// Updates the password and security messages, and if the inputs pass, sends the activation
        /// request on a background task. The catch only covers exceptions thrown synchronously
        /// here, because the task is not awaited; ActivateAccountAsync clears the busy flag itself.
        /// </summary>
        private void ActivateCommand_Execute()
        {
            try { 
            ShowInputValidityMessages();
            if (AreSecurityInputsValid())
            {
                IsActivationInProgress = true;
                Task.Run(() => ActivateAccountAsync());
            }
              } catch (System.Exception) {
                 IsActivationInProgress = false;
            }

            
            
            
        }


        /// <summary>
        /// Clears only the first-stage messages; the password and security messages are reset
        /// separately in SetPostValidationUi.
        /// </summary>
        private void HideValidityMessages()
        {
            UsernameValidityMessage = string.Empty;
            ActcodeValidityMessage = string.Empty;
            OrgcodeValidityMessage = string.Empty;
        }

        /// <summary>
        /// Shows the required-field messages for Username and Actcode; whitespace-only input counts
        /// as missing. Example: Username "  " gets the username message, while "abc" clears it.
        /// </summary>
        private void ShowOrHideValidityMessages()
        {
            if (string.IsNullOrWhiteSpace(Username))
            {
                UsernameValidityMessage = AppStrings.General.UsernameValidityMessage;
            }
            else
            {
                UsernameValidityMessage = string.Empty;
            }

            if (string.IsNullOrWhiteSpace(Actcode))
            {
                ActcodeValidityMessage = AppStrings.General.ActcodeValidityMessage;
            }
            else
            {
                ActcodeValidityMessage = string.Empty;
            }

        }

        /// <summary>
        /// Chooses between the pre- and post-validation titles; it is called from the
        /// IsValidationDone setter, so callers change the title by setting that flag.
        /// </summary>
        private void SetPageTitle(bool isValidationDone)
        {
            if (isValidationDone)
            {
                PageTitle = AppStrings.ActivateAccount.PostValidationPageTitle;
            }
            else
            {
                PageTitle = AppStrings.ActivateAccount.PreValidationPageTitle;
            }
        }

        /// <summary>
        /// Checks Username against the rule for the current ActivateType and returns whether
        /// validation may proceed. As a side effect it may set UsernameValidityMessage and clear
        /// the shared AppConstants.Settings.isOTPActivate flag, which PerformValidationAsync later
        /// reads. ValidateCommand_Execute, the OTP branch of TryFetchInstanceUrlAndValidate and
        /// ResendOTPCommand_Execute each call it.
        /// </summary>
        private bool AreInputsValid()
        {
            bool isValid = false;

            // The ActivateType comparisons are exact and case-sensitive; a value matching none of
            // the three literals falls through to the last else-if.
            if (AppConstants.Settings.ActivateType == "mobile")
            {
                // Empty input returns at once with isOTPActivate cleared, so the regex never runs
                // on a null string.
                if (string.IsNullOrEmpty(Username))
                {
                    AppConstants.Settings.isOTPActivate = false ;
                    UsernameValidityMessage = "Please enter a valid Mobile id";
                    isValid = false;
                    return isValid;
                }
                else
                {
                    // Accepts three shapes: ten digits ("9876543210"), a plus sign with two
                    // digits, whitespace and ten digits ("+12 3456789012"), or 3-4-4 digits with
                    // hyphens ("123-4567-8901"). Anything else, such as nine digits, fails.
                    if (!Regex.IsMatch(Username, @"(^[0-9]{10}$)|(^\+[0-9]{2}\s+[0-9]{2}[0-9]{8}$)|(^[0-9]{3}-[0-9]{4}-[0-9]{4}$)"))
                    {
                        AppConstants.Settings.isOTPActivate = false ;
                        UsernameValidityMessage = "Please enter a valid Mobile number";
                        isValid = false;
                    }
                    else
                    {
                        UsernameValidityMessage = string.Empty;
                        isValid = true;
                    }

                    
                }

            }

            else if (AppConstants.Settings.ActivateType == "email")
            {
                if (string.IsNullOrEmpty(Username))
                    {
                    AppConstants.Settings.isOTPActivate = false;
                    UsernameValidityMessage = "Please enter a valid email id";
                    isValid = false;
                }
                else
                {
                    Regex mailregex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" + @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" + @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");

                    if (!mailregex.IsMatch(Username))
                    {
                        AppConstants.Settings.isOTPActivate = false;
                        UsernameValidityMessage = "Please enter a valid email id";
                        isValid = false;
                    }
                    else
                    {
                        UsernameValidityMessage = string.Empty;
                        isValid = true;
                    }
                    if (mailregex.IsMatch(Username) && !string.IsNullOrEmpty(Orgcode))
                    {
                        isValid = true;
                    }
                }
                
            }

            else if(AppConstants.Settings.ActivateType == "username")
            {
                // In user-name mode any non-empty text is accepted; no pattern is applied.
                if (!string.IsNullOrEmpty(Username))
                {
                    isValid = true;
                }
                else
                {
                    UsernameValidityMessage = "Please Enter A User Name";
                    isValid = false;
                }

            }
            else if (!AppConstants.Settings.isOTPActivate && !string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Actcode))
            {
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// Runs on a thread-pool task. Without connectivity it shows the not-connected alert and
        /// clears the busy flag. With connectivity, ValidateButtonText picks the step: "Send OTP"
        /// requests an OTP, and any other text validates the entered code through
        /// PerformValidationAsync.
        /// </summary>
        private async Task TryFetchInstanceUrlAndValidate()
        {
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {

                if (ValidateButtonText == "Send OTP")
                {

                    // Inputs are checked again on this background thread before the OTP request,
                    // since the OTP branch needs a well-formed identifier.
                    if (!AreInputsValid())
                    {
                        UserDialogs.Instance.Toast("Please check all fields", TimeSpan.FromSeconds(3));
                        return;
                    }
                    UserDialogs.Instance.ShowLoading("Generating OTP..", MaskType.Gradient);
                    await Task.Run(async () =>
                    {
                        try
                        {
                            // loginMode is written to shared settings before SendOTPAsync, which
                            // takes no arguments.
                            AppConstants.Settings.loginMode = "Activation";
                            ServiceResponse serviceResponse = (await App.servicesClient.SendOTPAsync());
                            if (serviceResponse.StatusCode == HttpStatusCode.OK)
                            {
                                // The referenceID from the OTP response is kept in shared settings
                                // for later steps; the button text then moves the flow on to the
                                // validation step.
                                AppConstants.Settings.activateRefID =JsonConvert.DeserializeObject<OTPResponse>(serviceResponse.Content.ToString()).referenceID;
                                ValidateButtonText = "Activate Account";
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Toast("OTP sent succesfully!");
                                canResendOTP = true;
                                IsValidationInProgress = false;
                                IsValidationDone = false;

                            }
                            else if (serviceResponse.StatusCode == HttpStatusCode.BadRequest)
                            {

                                UserDialogs.Instance.HideLoading();
                                // Puts the marker text back so the next press requests an OTP
                                // again.
                                ValidateButtonText = "Send OTP";
                                ValidateErrorResponse validateErrorResponse = JsonConvert.DeserializeObject<ValidateErrorResponse>(serviceResponse.Content);
                                // ModelState lists are keyed by error type, and only their first
                                // entry is compared with the known reason constants; an unmatched
                                // entry ends in the general error alert.
                                if (validateErrorResponse.ModelState.ParticipantActivationActivationInvalid != null)
                                {
                                    if (validateErrorResponse.ModelState.ParticipantActivationActivationInvalid[0].Equals(AppConstants.ApiErrorReason.Validation_InvalidCredentials))
                                    {
                                        Device.BeginInvokeOnMainThread(async () =>
                                        {
                                            IsValidationInProgress = false;
                                            await CoreMethods.DisplayAlert(
                                                AppStrings.ActivateAccount.WrongCredentialsAlertTitle
                                                , AppStrings.ActivateAccount.WrongCredentialsAlertText
                                                , AppStrings.ActivateAccount.WrongCredentialsAlertButtonText);
                                        });
                                    }
                                    else
                                    {
                                        QuitValidationAndDisplayGeneralErrorMessage();
                                    }
                                }
                                else if (validateErrorResponse.ModelState.ParticipantActivationActivationActive != null)
                                {
                                    if (validateErrorResponse.ModelState.ParticipantActivationActivationActive[0].ToString().Equals(AppConstants.ApiErrorReason.Validation_UserAlreadyActive))
                                    {
                                        Device.BeginInvokeOnMainThread(async () =>
                                        {
                                            IsValidationInProgress = false;
                                            await CoreMethods.DisplayAlert(
                                                 AppStrings.ActivateAccount.UserActiveAlertTitle
                                                 , AppStrings.ActivateAccount.UserActiveAlertText
                                                 , AppStrings.ActivateAccount.UserActiveAlertButtonText);


                                        
                                                // After the already-active alert is dismissed, the
                                                // app goes back to its launch page instead of
                                                // staying on this screen.
                                                App.Current.AppLaunchPage();
                                        
                                        });
                                    }
                                    else
                                    {
                                        QuitValidationAndDisplayGeneralErrorMessage();
                                    }
                                }
                                else
                                {
                                    QuitValidationAndDisplayGeneralErrorMessage();
                                }
                                // These run straight after the alerts are queued on the main
                                // thread, not after the user dismisses them.
                                IsValidationInProgress = false;
                                IsValidationDone = false;
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                IsValidationInProgress = false;
                                QuitValidationAndDisplayGeneralErrorMessage();
                            }
                        }
                        catch (Exception)
                        {
                            UserDialogs.Instance.HideLoading();
                            IsValidationInProgress = false;
                            QuitValidationAndDisplayGeneralErrorMessage();
                        }
                    });
                    
                }
                else
                   await PerformValidationAsync(Username, Actcode);
                
            }
            else
            {
                // Connectivity is checked once at the start; losing the network later shows up as
                // a failed or thrown service call instead.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    IsActivationInProgress = false;
                    await CoreMethods.DisplayAlert(
                        AppStrings.General.NotConnectedAlertTitle
                        , AppStrings.General.NotConnectedAlertText
                        , AppStrings.General.NotConnectedAlertButtonText);
                });
            }
        }
        /// <summary>
        /// Holds the user from the non-OTP validation response; it starts as an empty instance and
        /// is replaced on success.
        /// </summary>
        private User user = new User();
        /// <summary>
        /// Holds the first profile record from MyProfileExtentionAsync; it keeps the previous value
        /// if that call fails or returns no records.
        /// </summary>
        private UserDetail participant = new UserDetail();

        /// <summary>
        /// Validates the identifier and code, then fills the form and the shared user info from the
        /// server. The shared isOTPActivate flag selects the path: the OTP path sends
        /// Models.Global.userdata.username and the Actcode property (ignoring both parameters), and
        /// the other path sends the two parameters to ValidateAsync. On success both paths load the
        /// profile extension, store the raw response as user info and switch the UI to the password
        /// stage.
        /// </summary>
        private async Task PerformValidationAsync(string username, string actcode)
        {
            if (AppConstants.Settings.isOTPActivate)
            {
                // The OTP path takes its username from the global user data rather than from the
                // parameter.
                ServiceResponse serviceResponse = (await App.servicesClient.validateActivateOTP(Models.Global.userdata.username, Actcode));
                if (serviceResponse != null)
                {
                    if (serviceResponse.StatusCode.Equals(HttpStatusCode.OK))
                    {        
                            activationOtpResponse = JsonConvert.DeserializeObject<actOtpResponse>(serviceResponse.Content);

                            if (!string.IsNullOrEmpty(activationOtpResponse.user.FirstName))
                            {
                                FirstName = activationOtpResponse.user.FirstName;
                            }
                            if (!string.IsNullOrEmpty(activationOtpResponse.user.LastName))
                            {
                                LastName = activationOtpResponse.user.LastName;
                            }
                            else
                            {
                                // Unlike the other fields, LastName is reset to empty when the
                                // server sends none, so a value from an earlier attempt is not
                                // kept.
                                LastName = "";
                            }
                            if (!string.IsNullOrEmpty(activationOtpResponse.user.Organisation.Name))
                            {
                                CompanyName = activationOtpResponse.user.Organisation.Name;
                            }
                            if (!string.IsNullOrEmpty(activationOtpResponse.user.Email))
                            {
                                Email = activationOtpResponse.user.Email;
                            }
                            if (!string.IsNullOrEmpty(activationOtpResponse.user.MobileNumber))
                            {
                                MobileNumber = activationOtpResponse.user.MobileNumber;
                            }
                            if (activationOtpResponse.user.JobRole != null)
                            {
                                JobRole = activationOtpResponse.user.JobRole.Description;
                            }



                            // Looked up by MobileNumber, which at this point holds the server's
                            // number or, if that was empty, whatever the property held before.
                            ServiceResponse profileResponse = (await App.servicesClient.MyProfileExtentionAsync(MobileNumber));
                            if (profileResponse != null)
                            {
                                if (profileResponse.StatusCode.Equals(HttpStatusCode.OK))
                                {
                                    try
                                    {
                                        List<UserDetail> userDetails = JsonConvert.DeserializeObject<List<UserDetail>>(profileResponse.Content);
                                        // Only the first record is used; an empty list throws here
                                        // and the empty catch below skips the rest of the profile
                                        // mapping.
                                        participant = userDetails[0];
                                        // These three checks run in order and later matches
                                        // overwrite earlier ones. Example: with PanNo "X1" and
                                        // drivingNo "D9" both set, PANNumber ends as "D9" with the
                                        // driving licence caption.
                                        if (!string.IsNullOrEmpty(participant.PanNo))
                                        {
                                            PANNumber = participant.PanNo;
                                            PancardPromptlabel = AppStrings.ActivateAccount.PANCard;
                                        }
                                        if (!string.IsNullOrEmpty(participant.aadharNo))
                                        {
                                            PANNumber = participant.aadharNo;
                                            PancardPromptlabel = AppStrings.ActivateAccount.AadharNumber;
                                        }
                                        if (!string.IsNullOrEmpty(participant.drivingNo))
                                        {
                                            PANNumber = participant.drivingNo;
                                            PancardPromptlabel = AppStrings.ActivateAccount.DrivingLicenseNumber;
                                        }
                                        if (participant.DefaultLanguage != null)
                                        {
                                            foreach (Platformlanguage language in languageResponse.platformLanguages)
                                            {
                                                // Matching is on culture for the default language
                                                // but on display name for the two preferred
                                                // languages, and only the first entry of each
                                                // preferred list counts.
                                                if (language.languageCulture == participant.DefaultLanguage)
                                                {
                                                    PrimaryLang = language;
                                                }

                                            }
                                        }
                                        if (participant.Preferredlanguage2 != null)
                                        {
                                            foreach (Platformlanguage language in languageResponse.platformLanguages)
                                            {
                                                if (language.languageName == participant.Preferredlanguage2[0].languageName)
                                                {
                                                    PreferredLang2 = language;
                                                }
                                            }
                                        }
                                        if (participant.Preferredlanguage3 != null)
                                        {
                                            foreach (Platformlanguage language in languageResponse.platformLanguages)
                                            {
                                                if (language.languageName == participant.Preferredlanguage3[0].languageName)
                                                {
                                                    PreferredLang3 = language;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                    }
                                }
                            }
                            // The whole OTP response body is stored as user info and saved; the
                            // lines after this then overwrite selected UserInfo fields from the
                            // parsed response.
                            DataLayer.Data.SetUserInfo(serviceResponse.Content);
                            // ConfigureAwait(false) means the rest of this method may continue on
                            // a thread-pool thread, so the property updates below raise
                            // PropertyChanged from there.
                            await Task.Run(() => App.settingsManager.SaveUserInfoAsync(serviceResponse.Content)).ConfigureAwait(false);
                            // Replaces the OTP in Actcode with the server's activation code, which
                            // ActivateAccountAsync later sends with the passwords.
                            Actcode = activationOtpResponse.ActivationCode;
                            Models.Global.userdata.id = activationOtpResponse.user.id;
                            DataLayer.Data.UserInfo.Email = activationOtpResponse.user.Email;
                            DataLayer.Data.UserInfo.userName = activationOtpResponse.user.userName;
                            DataLayer.Data.UserInfo.FirstName = activationOtpResponse.user.FirstName;
                            DataLayer.Data.UserInfo.LastName = activationOtpResponse.user.LastName;
                            DataLayer.Data.UserInfo.MobileNumber = activationOtpResponse.user.MobileNumber;
                            canResendOTP = true;
                            IsValidationInProgress = false;
                            // Restores Username from the global user data so the identifier sent
                            // at activation matches the one used for OTP validation.
                            Username = Models.Global.userdata.username;

                            // Ends the first stage: clears the busy flag, sets IsValidationDone
                            // (which changes the title) and resets the second-stage messages.
                            SetPostValidationUi();
                        
                        
                    }
                    else if (serviceResponse.StatusCode.Equals(HttpStatusCode.BadRequest))
                    {
                        try
                        {
                            // Only a JsonException is handled here; a response with a null
                            // ModelState throws NullReferenceException, which leaves this method.
                            ValidateErrorResponse validateErrorResponse = JsonConvert.DeserializeObject<ValidateErrorResponse>(serviceResponse.Content);

                            // Invalid and expired OTPs are checked before the activation reasons,
                            // so a body with several keys shows only the first matching alert.
                            if (validateErrorResponse.ModelState.AccountInvalidOTP!=null)
                            {
                                IsValidationInProgress = false;
                                IsValidationDone = false;
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    UserDialogs.Instance.Alert("OTP is Invalid.", AppStrings.Login.OTPInvalidTitle, AppStrings.Login.AccountDisabledAlertButtonText);
                                });
                            }
                            else if (validateErrorResponse.ModelState.otpExpired != null)
                            {
                                IsValidationInProgress = false;
                                IsValidationDone = false;
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    UserDialogs.Instance.Alert("OTP Expired.", AppStrings.Login.OTPInvalidTitle, AppStrings.Login.AccountDisabledAlertButtonText);
                                });
                            }
                            else if (validateErrorResponse.ModelState.ParticipantActivationActivationInvalid != null)
                            {
                                if (validateErrorResponse.ModelState.ParticipantActivationActivationInvalid[0].Equals(AppConstants.ApiErrorReason.Validation_InvalidCredentials))
                                {
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        IsValidationInProgress = false;
                                        await CoreMethods.DisplayAlert(
                                            AppStrings.ActivateAccount.WrongCredentialsAlertTitle
                                            , AppStrings.ActivateAccount.WrongCredentialsAlertText
                                            , AppStrings.ActivateAccount.WrongCredentialsAlertButtonText);
                                    });
                                }
                                else
                                {
                                    QuitValidationAndDisplayGeneralErrorMessage();
                                }
                            }
                            else if (validateErrorResponse.ModelState.ParticipantActivationActivationActive != null)
                            {
                                if (validateErrorResponse.ModelState.ParticipantActivationActivationActive[0].ToString().Equals(AppConstants.ApiErrorReason.Validation_UserAlreadyActive))
                                {
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        IsValidationInProgress = false;
                                        await CoreMethods.DisplayAlert(
                                            AppStrings.ActivateAccount.UserActiveAlertTitle
                                            , AppStrings.ActivateAccount.UserActiveAlertText
                                            , AppStrings.ActivateAccount.UserActiveAlertButtonText);
                                    
                                        // In this path, an already-active account leads to the
                                        // login page once the alert is dismissed.
                                        App.Current.LoginPage();
                                    });
                                }
                                else
                                {
                                    QuitValidationAndDisplayGeneralErrorMessage();
                                }
                            }
                            else
                            {
                                QuitValidationAndDisplayGeneralErrorMessage();
                            }
                        }
                        catch (JsonException exception)
                        {
                            QuitValidationAndDisplayGeneralErrorMessage();
                        }
                    }
                    else
                    {
                        QuitValidationAndDisplayGeneralErrorMessage();
                    }
                }
                else
                {
                    QuitValidationAndDisplayGeneralErrorMessage();
                }
            }
            else
            {
                // Non-OTP validation sends the identifier and activation code passed in by the
                // caller.
                ServiceResponse serviceResponse = (await App.servicesClient.ValidateAsync(username, actcode));
                if (serviceResponse != null)
                {
                    if (serviceResponse.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        user = JsonConvert.DeserializeObject<User>(serviceResponse.Content);



                        if (!string.IsNullOrEmpty(user.FirstName))
                        {
                            FirstName = user.FirstName;
                        }
                        if (!string.IsNullOrEmpty(user.LastName))
                        {
                            LastName = user.LastName;
                        }
                        else
                        {
                            LastName = "";
                        }
                        // Organisation is dereferenced without a null check, so a response without
                        // it throws out of this method before the profile call.
                        if (!string.IsNullOrEmpty(user.Organisation.Name))
                        {
                            CompanyName = user.Organisation.Name;
                        }
                        if (!string.IsNullOrEmpty(user.Email))
                        {
                            Email = user.Email;
                        }
                        if (!string.IsNullOrEmpty(user.MobileNumber))
                        {
                            MobileNumber = user.MobileNumber;
                        }
                        if (user.JobRole != null)
                        {
                            JobRole = user.JobRole.Description;
                        }



                        ServiceResponse profileResponse = (await App.servicesClient.MyProfileExtentionAsync(MobileNumber));
                        if (profileResponse != null)
                        {
                            if (profileResponse.StatusCode.Equals(HttpStatusCode.OK))
                            {
                                try
                                {
                                    List<UserDetail> userDetails = JsonConvert.DeserializeObject<List<UserDetail>>(profileResponse.Content);
                                    participant = userDetails[0];
                                    if (!string.IsNullOrEmpty(participant.PanNo))
                                    {
                                        PANNumber = participant.PanNo;
                                        PancardPromptlabel = AppStrings.ActivateAccount.PANCard;
                                    }
                                    if (!string.IsNullOrEmpty(participant.aadharNo))
                                    {
                                        PANNumber = participant.aadharNo;
                                        PancardPromptlabel = AppStrings.ActivateAccount.AadharNumber;
                                    }
                                    if (!string.IsNullOrEmpty(participant.drivingNo))
                                    {
                                        PANNumber = participant.drivingNo;
                                        PancardPromptlabel = AppStrings.ActivateAccount.DrivingLicenseNumber;
                                    }
                                    if (participant.DefaultLanguage != null)
                                    {
                                        foreach (Platformlanguage language in languageResponse.platformLanguages)
                                        {
                                            if (language.languageCulture == participant.DefaultLanguage)
                                            {
                                                PrimaryLang = language;
                                            }

                                        }
                                    }
                                    if (participant.Preferredlanguage2 != null)
                                    {
                                        foreach (Platformlanguage language in languageResponse.platformLanguages)
                                        {
                                            if (language.languageName == participant.Preferredlanguage2[0].languageName)
                                            {
                                                PreferredLang2 = language;
                                            }
                                        }
                                    }
                                    if (participant.Preferredlanguage3 != null)
                                    {
                                        foreach (Platformlanguage language in languageResponse.platformLanguages)
                                        {
                                            if (language.languageName == participant.Preferredlanguage3[0].languageName)
                                            {
                                                PreferredLang3 = language;
                                            }
                                        }
                                    }
                                }
                                catch (Exception exception)
                                {
                                }
                            }
                        }
                        // The response body is stored as user info first, and the global user id
                        // is then read back from the parsed DataLayer copy.
                        DataLayer.Data.SetUserInfo(serviceResponse.Content);
                        Models.Global.userdata.id = DataLayer.Data.UserInfo.id;


                        // As in the OTP path, ConfigureAwait(false) lets the remaining UI updates
                        // run on a thread-pool thread.
                        await Task.Run(() => App.settingsManager.SaveUserInfoAsync(serviceResponse.Content)).ConfigureAwait(false);

                        IsValidationInProgress = false;
                        SetPostValidationUi();
                    }
                    else if (serviceResponse.StatusCode.Equals(HttpStatusCode.BadRequest))
                    {
                        try
                        {
                            ValidateErrorResponse validateErrorResponse = JsonConvert.DeserializeObject<ValidateErrorResponse>(serviceResponse.Content);

                            // Compares the whole ModelState object with the OTPInvalid constant.
                            // The participant checks below are a separate if, not an else-if, so
                            // they run even after this alert is queued.
                            if (validateErrorResponse.ModelState.Equals(AppConstants.AuthError.OTPInvalid))
                            {
                                IsValidationInProgress = false;
                                IsValidationDone = false;
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    UserDialogs.Instance.Alert("OTP is Invalid.", AppStrings.Login.OTPInvalidTitle, AppStrings.Login.AccountDisabledAlertButtonText);
                                });
                            }
                            if (validateErrorResponse.ModelState.ParticipantActivationActivationInvalid != null)
                            {
                                if (validateErrorResponse.ModelState.ParticipantActivationActivationInvalid[0].Equals(AppConstants.ApiErrorReason.Validation_InvalidCredentials))
                                {
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        IsValidationInProgress = false;
                                        await CoreMethods.DisplayAlert(
                                            AppStrings.ActivateAccount.WrongCredentialsAlertTitle
                                            , AppStrings.ActivateAccount.WrongCredentialsAlertText
                                            , AppStrings.ActivateAccount.WrongCredentialsAlertButtonText);
                                    });
                                }
                                else
                                {
                                    QuitValidationAndDisplayGeneralErrorMessage();
                                }
                            }
                            else if (validateErrorResponse.ModelState.ParticipantActivationActivationActive != null)
                            {
                                if (validateErrorResponse.ModelState.ParticipantActivationActivationActive[0].ToString().Equals(AppConstants.ApiErrorReason.Validation_UserAlreadyActive))
                                {
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        IsValidationInProgress = false;
                                        await CoreMethods.DisplayAlert(
                                            AppStrings.ActivateAccount.UserActiveAlertTitle
                                            , AppStrings.ActivateAccount.UserActiveAlertText
                                            , AppStrings.ActivateAccount.UserActiveAlertButtonText);

                                        App.Current.LoginPage();
                                    });
                                }
                                else
                                {
                                    QuitValidationAndDisplayGeneralErrorMessage();
                                }
                            }
                            else
                            {
                                QuitValidationAndDisplayGeneralErrorMessage();
                            }
                        }
                        catch (JsonException exception)
                        {
                            QuitValidationAndDisplayGeneralErrorMessage();
                        }
                    }
                    else
                    {
                        QuitValidationAndDisplayGeneralErrorMessage();
                    }
                }
                else
                {
                    QuitValidationAndDisplayGeneralErrorMessage();
                }
            }
        }

        /// <summary>
        /// Posts to the main thread, clears the busy flag and shows the catch-all alert;
        /// IsValidationInProgress is not changed, so callers that need it cleared set it
        /// themselves.
        /// </summary>
        private void QuitValidationAndDisplayGeneralErrorMessage()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                IsActivationInProgress = false;
                await DisplayGeneralErrorMessageAsync();
            });
        }

        /// <summary>
        /// Moves the UI into the password stage: IsValidationDone true switches the title, and
        /// every second-stage message is cleared, with the password hints in the info color.
        /// </summary>
        private void SetPostValidationUi()
        {
            IsActivationInProgress = false;
            IsValidationDone = true;
            Password1ValidityMessage = "";
            Password2ValidityMessage = "";
            ShowPasswordValidityInfoMessages();
            PasswordMismatchMessage = string.Empty;
            SecQuestionValidityMessage = string.Empty;
            SecAnswerValidityMessage = string.Empty;
            PANNumberValidityMessage = string.Empty;
            GSTNumberValidityMessage = string.Empty;
        }

        /// <summary>
        /// Sets only the colors, so the next password messages appear in the neutral info color
        /// rather than the error color.
        /// </summary>
        private void ShowPasswordValidityInfoMessages()
        {
            Password1ValidityMessageColor = AppConstants.Colors.PasswordValidityInfoColor;
            Password2ValidityMessageColor = AppConstants.Colors.PasswordValidityInfoColor;
        }

        /// <summary>
        /// Sets a message for each second-stage field from its current value; it only shows
        /// results, and AreSecurityInputsValid decides whether activation goes ahead.
        /// </summary>
        private void ShowInputValidityMessages()
        {
            if (StringUtil.IsValidPassword(Password1))
            {
                Password1ValidityMessage = string.Empty;
                Password1ValidityMessageColor = AppConstants.Colors.PasswordValidityInfoColor;
            }
            else
            {
                Password1ValidityMessage = AppStrings.ActivateAccount.ValidPasswordDescription;
                Password1ValidityMessageColor = AppConstants.Colors.PasswordValidityErrorColor;
            }

            if (StringUtil.IsValidPassword(Password2))
            {
                Password2ValidityMessage = string.Empty;
                Password2ValidityMessageColor = AppConstants.Colors.PasswordValidityInfoColor;
            }
            else
            {
                Password2ValidityMessage = AppStrings.ActivateAccount.ValidPasswordDescription;
                Password2ValidityMessageColor = AppConstants.Colors.PasswordValidityErrorColor;
            }

            // The mismatch message appears only when both passwords are non-blank. Equals is
            // ordinal and case-sensitive, so "Abc1!" and "abc1!" count as different.
            if (!string.IsNullOrWhiteSpace(Password1) && !string.IsNullOrWhiteSpace(Password2))
            {
                if (Password1.Equals(Password2))
                {
                    PasswordMismatchMessage = string.Empty;
                }
                else
                {
                    PasswordMismatchMessage = AppStrings.ActivateAccount.PasswordMismatchMessage;
                }
            }
            else
            {
                PasswordMismatchMessage = string.Empty;
            }

            if (string.IsNullOrWhiteSpace(SelectedSecQuestion))
            {
                SecQuestionValidityMessage = AppStrings.ActivateAccount.SecQuestionValidityMessage;
            }
            else
            {
                SecQuestionValidityMessage = string.Empty;
            }

            if (string.IsNullOrWhiteSpace(SecAnswer))
            {
                SecAnswerValidityMessage = AppStrings.ActivateAccount.SecAnswerValidityMessage;
            }
            else
            {
                SecAnswerValidityMessage = string.Empty;
            }

            // Shows a message for a blank GST number, but AreSecurityInputsValid does not check
            // GSTNumber, so this does not block activation.
            if (string.IsNullOrWhiteSpace(GSTNumber))
            {
                GSTNumberValidityMessage = AppStrings.ActivateAccount.GSTNumberValidityMessage;
            }
            else
            {
                GSTNumberValidityMessage = string.Empty;
            }
        }

        /// <summary>
        /// Activation may proceed only when both passwords pass StringUtil.IsValidPassword, are
        /// equal, and a question and answer are both non-blank. The &amp;&amp; chain
        /// short-circuits, so Equals runs only after both passwords pass the password check.
        /// </summary>
        private bool AreSecurityInputsValid()
        {
            bool isValid = false;

            if (StringUtil.IsValidPassword(Password1)
                && StringUtil.IsValidPassword(Password2)
                && Password1.Equals(Password2)
                && !string.IsNullOrWhiteSpace(SelectedSecQuestion)
                && !string.IsNullOrWhiteSpace(SecAnswer))
            {
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Sends the activation request with the entered username, code, question, answer and both
        /// passwords, plus the email, names and mobile number from DataLayer.Data.UserInfo, which
        /// validation filled. On OK it shows the success alert and returns to the launch page; any
        /// other status or a null response shows the general error. Exceptions are swallowed, and
        /// the finally block clears the busy flag on every path.
        /// </summary>
        private async Task ActivateAccountAsync()
        {
            try
            {
                // The trailing arguments true, "" and "" are fixed values; the UserInfo fields
                // come from the validation step, so that step must succeed first.
                ServiceResponse serviceResponse = (await App.servicesClient.ActivateAsync(Username, Actcode, DataLayer.Data.UserInfo.Email, DataLayer.Data.UserInfo.FirstName, DataLayer.Data.UserInfo.LastName, DataLayer.Data.UserInfo.MobileNumber, SelectedSecQuestion, SecAnswer, Password1, Password2,true,"","")) ;
                if (serviceResponse != null)
                {
                    if (serviceResponse.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        // The alert and navigation run on the main thread; the finally block below
                        // may clear IsActivationInProgress before this lambda runs, which leaves
                        // the same false value.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            IsActivationInProgress = false;

                            await CoreMethods.DisplayAlert(
                                 AppStrings.ActivateAccount.SuccessfullyActivatedAlertTitle
                                 , AppStrings.ActivateAccount.SuccessfullyActivatedAlertText
                                 , AppStrings.ActivateAccount.SuccessfullyActivatedAlertButtonText);

                            // Navigates only after the user dismisses the success alert.
                            await ReturnToHomeScreenAsync();
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            IsActivationInProgress = false;
                            await DisplayGeneralErrorMessageAsync();
                        });
                    }
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsActivationInProgress = false;
                        await DisplayGeneralErrorMessageAsync();
                    });
                }
            }
            catch (Exception exception)
            {
                // An exception ends the method with no alert; the finally block still resets the
                // busy flag.
                return;
            }
            finally
            {
                IsActivationInProgress = false;
            }
        }
        /// <summary>
        /// Bindable flag set to true after each successful OTP send or OTP validation; nothing in
        /// this class sets it back to false.
        /// </summary>
        public bool canResendOTP
        {
            get { return _canResendOTP; }
            set
            {
                _canResendOTP = value;
                RaisePropertyChanged(nameof(canResendOTP));
            }
        }
        bool _canResendOTP;
        /// <summary>
        /// Requests a fresh OTP with the same steps as the send branch of
        /// TryFetchInstanceUrlAndValidate, but it does not check connectivity and has no try/catch.
        /// Exceptions from the call or from deserialization therefore reach the awaiting caller. An
        /// already-active account here leads to the login page.
        /// </summary>
        public async Task ResendOTPCommand_Execute()
        {
            if (!AreInputsValid())
            {
                UserDialogs.Instance.Toast("Please check all fields", TimeSpan.FromSeconds(3));
                return;
            }

            UserDialogs.Instance.ShowLoading("Generating OTP..", MaskType.Gradient);
            // The request runs on a thread-pool task, so the property setters and Toast calls
            // inside run off the UI thread, and alerts are posted to the main thread.
            await Task.Run(async () =>
            {
                AppConstants.Settings.loginMode = "Activation";
                ServiceResponse serviceResponse = (await App.servicesClient.SendOTPAsync());
                if (serviceResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Replaces any earlier reference ID, so only the newest OTP's reference is
                    // kept.
                    AppConstants.Settings.activateRefID = JsonConvert.DeserializeObject<OTPResponse>(serviceResponse.Content.ToString()).referenceID;
                    ValidateButtonText = "Activate Account";
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.Toast("OTP sent succesfully!");
                    canResendOTP = true;
                    IsValidationInProgress = false;
                    IsValidationDone = false;

                }
                else if (serviceResponse.StatusCode == HttpStatusCode.BadRequest)
                {

                    UserDialogs.Instance.HideLoading();
                    ValidateButtonText = "Send OTP";
                    ValidateErrorResponse validateErrorResponse = JsonConvert.DeserializeObject<ValidateErrorResponse>(serviceResponse.Content);
                    if (validateErrorResponse.ModelState.ParticipantActivationActivationInvalid != null)
                    {
                        if (validateErrorResponse.ModelState.ParticipantActivationActivationInvalid[0].Equals(AppConstants.ApiErrorReason.Validation_InvalidCredentials))
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                IsValidationInProgress = false;
                                await CoreMethods.DisplayAlert(
                                    AppStrings.ActivateAccount.WrongCredentialsAlertTitle
                                    , AppStrings.ActivateAccount.WrongCredentialsAlertText
                                    , AppStrings.ActivateAccount.WrongCredentialsAlertButtonText);
                            });
                        }
                        else
                        {
                            QuitValidationAndDisplayGeneralErrorMessage();
                        }
                    }
                    else if (validateErrorResponse.ModelState.ParticipantActivationActivationActive != null)
                    {
                        if (validateErrorResponse.ModelState.ParticipantActivationActivationActive[0].ToString().Equals(AppConstants.ApiErrorReason.Validation_UserAlreadyActive))
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                IsValidationInProgress = false;
                                await CoreMethods.DisplayAlert(
                                     AppStrings.ActivateAccount.UserActiveAlertTitle
                                     , AppStrings.ActivateAccount.UserActiveAlertText
                                     , AppStrings.ActivateAccount.UserActiveAlertButtonText);

                                App.Current.LoginPage();
                            });
                        }
                        else
                        {
                            QuitValidationAndDisplayGeneralErrorMessage();
                        }
                    }
                    else
                    {
                        QuitValidationAndDisplayGeneralErrorMessage();
                    }
                    // As in the send branch, these run straight after the alerts are queued, not
                    // after they are dismissed.
                    IsValidationInProgress = false;
                    IsValidationDone = false;
                }
            });
        }
        /// <summary>
        /// Contains no await, so it runs synchronously and returns an already-completed task after
        /// switching to the launch page.
        /// </summary>
        private async Task ReturnToHomeScreenAsync()
        {
            App.Current.AppLaunchPage();
        }

        /// <summary>
        /// Shows the catch-all alert through CoreMethods; callers post to the main thread before
        /// invoking it.
        /// </summary>
        private async Task DisplayGeneralErrorMessageAsync()
        {
            await CoreMethods.DisplayAlert(
                 AppStrings.General.CatchAllAlertTitle
                 , AppStrings.General.CatchAllAlertText
                 , AppStrings.General.CatchAllAlertButtonText);
        }

    }
}
