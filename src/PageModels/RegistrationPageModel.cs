/*
 * Backs the registration form. Its bindable properties hold personal details, residential address
 * and S-prefixed details, and each is paired with a validity-message string that the page shows.
 * Picker choices are stored as indexes into public lists, which this class reads but does not
 * fill, and -1 means nothing is chosen. RegisterCommand runs AreInputsValid and then resolves
 * every index into a Participant. It attaches the device location, asks the server whether the
 * data is unique, and only then posts the registration. On an OK reply it clears secure storage
 * and the form, stores the returned user, uploads the proof bytes if flagged, and returns to the
 * launch page.
 */
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.Networking;
using FendaRex.Solmeza.Pages;
using FendaRex.Solmeza.Util;
using FreshMvvm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Diagnostics;

namespace FendaRex.Solmeza.PageModels
{
    /// <summary>
    /// Every bound property has a backing field and a setter that raises PropertyChanged each time
    /// it is set. Country and SCountry are the exceptions: they raise only when the value actually
    /// changes.
    /// </summary>
    public class RegistrationPageModel : FreshBasePageModel
    {
        /// <summary>
        /// This private client is used for the uniqueness checks and for registration. The document
        /// upload after a successful registration goes through App.servicesClient instead.
        /// </summary>
        ServicesClient servicesClient = new ServicesClient();
        /// <summary>
        /// A new Participant is built on each register attempt. The same object is handed to
        /// GetGeoLocations, which fills its coordinates, then read for the uniqueness check and
        /// posted by RegisterAsync.
        /// </summary>
        Participant participant;
        string _pageTitle;
        string _firstName, _firstnameValidityMessage;
        string _lastname, _lastnameValidityMessage;
        string _profileImageValidityMessage, _roleValidityMessage;
        string _dobValidityMessage;
        /// <summary>
        /// -1 is the "not chosen" value tested by AreInputsValid and
        /// ShowOrHideValidityMessagesAsync. Any other value is used directly as an index into
        /// JobRolesList.
        /// </summary>
        int _role = -1;
        /// <summary>
        /// The default is the moment this model is created. An untouched date picker therefore
        /// passes the DateTime.MinValue test in the validation methods.
        /// </summary>
        DateTime _dob = DateTime.Now;
        string _mobilenumber, _mobilenumberValidityMessage, _sMobileNumberValidityMessage;
        string _countryValidityMessage, _sCountryValidityMessage;
        string _stateValidityMessage, _sstateValidityMessage;
        string _districtValidityMessage, _sDistrictValidityMessage;
        string _pincode, _sPincode;
        string _pincodeValidityMessage, _sPincodeValidityMessage;
        string _sameAsUserDetailsValidityMessage, _cityValidityMessage, _sCityValidityMessage;
        /// <summary>
        /// For every location picker, residential and S-prefixed alike, -1 means nothing is chosen.
        /// A chosen value must be a valid index into the matching list, or the mapping in
        /// RegisterCommand_Execute throws.
        /// </summary>
        int _country = -1, _Scountry = -1;
        int _state = -1, _sState = -1;
        int _district = -1, _Sdistrict = -1;
        int _city = -1, _sCity = -1;
        string _firmName, _firmnameValidityMessage;
        string _address1, _address1ValidityMessage, _sMobile;
        string _address2, _address2ValidityMessage;
        string _address3;
        string _orgEmail, _sAddress1, _sAddress1ValidityMessage;
        string _sAddress2, _sAddress2ValidityMessage;
        string _sAddress3, _sAddress3ValidityMessage;
        int _gender = -1;
        int _maritalstatus = -1;
        /// <summary>
        /// This also defaults to now. For a married user AreInputsValid requires DateofBirth &lt;
        /// DateofAnniversary, so a birth date of 1990-05-01 with an untouched anniversary of today
        /// passes.
        /// </summary>
        DateTime _doa = DateTime.Now;
        string _doaValidityMessage;
        string _identityTypeValidityMessage;
        /// <summary>
        /// This starts at 0, unlike the other selections, but clearAllControls resets it to -1.
        /// </summary>
        int _identityType;
        /// <summary>
        /// ShowOrHideValidityMessagesAsync reads this only to decide whether to set
        /// IdentityTypeValidityMessage. AreInputsValid does not read it.
        /// </summary>
        bool _identityTypeSelected;
        string _emailid , _sEmailid;
        string _emailidValidityMessage ,_sEmailidValidityMessage;
        string _pancard;
        /// <summary>
        /// These hold marker strings rather than numbers. A value of "Aadhar Card" or "Driving
        /// License" tells the validation and mapping code what kind of number PANCard holds.
        /// </summary>
        string _DrivingNo, _aadharNo;
        string _uploadProofFileName;
        string _pancardValidityMessage;
        string _pANProofValidityMessage;
        string _registerButtonText;
        /// <summary>
        /// Set to true once validation passes. Each exit path of RegisterCommand_Execute sets it
        /// back to false, either just before or just after its alert.
        /// </summary>
        bool _isRegistrationInProgress;
        bool _isSameAsUserDetails;

        /// <summary>
        /// base.Init runs first so FreshMvvm finishes setting up. HideValidityMessages then gives
        /// every message binding an empty string instead of null. The cast assumes CurrentPage is a
        /// RegistrationPage and throws InvalidCastException otherwise.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            PageTitle = AppStrings.Registration.PageTitle;
            HideValidityMessages();
            ((RegistrationPage)CurrentPage).pageModel = this;
        }

        public string PageTitle
        {
            get { return _pageTitle; }
            set { _pageTitle = value; RaisePropertyChanged(); }
        }

        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; RaisePropertyChanged(); }
        }

        public string FirstNameValidityMessage
        {
            get { return _firstnameValidityMessage; }
            set { _firstnameValidityMessage = value; RaisePropertyChanged(); }
        }
        
        public string LastName
        {
            get { return _lastname; }
            set { _lastname = value; RaisePropertyChanged(); }
        }

        public string LastNameValidityMessage
        {
            get { return _lastnameValidityMessage; }
            set { _lastnameValidityMessage = value; RaisePropertyChanged(); }
        }

        public string ProfileImageValidityMessage
        {
            get { return _profileImageValidityMessage; }
            set { _profileImageValidityMessage = value; RaisePropertyChanged(); }
        }
       
        /// <summary>
        /// This is an index into JobRolesList. RegisterCommand_Execute sends the Id of that entry,
        /// not the index itself.
        /// </summary>
        public int Role
        {
            get { return _role; }
            set { _role = value; RaisePropertyChanged(); }
        }

        public string RoleValidityMessage
        {
            get { return _roleValidityMessage; }
            set { _roleValidityMessage = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Sent as "dd/MM/yyyy" using en-GB, so 5 March 1990 becomes "05/03/1990". The time part is
        /// dropped.
        /// </summary>
        public DateTime DateofBirth
        {
            get { return _dob; }
            set { _dob = value; RaisePropertyChanged(); }
        }

        public string DOBValidityMessage
        {
            get { return _dobValidityMessage; }
            set { _dobValidityMessage = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Checked for format by StringUtil.IsValidMobileNumber. When the format is valid,
        /// ShowOrHideValidityMessagesAsync also asks the server whether the number is already in
        /// use.
        /// </summary>
        public string MobileNumber
        {
            get { return _mobilenumber; }
            set { _mobilenumber = value; RaisePropertyChanged(); }
        }

        public string MobileNumberValidityMessage
        {
            get { return _mobilenumberValidityMessage; }
            set { _mobilenumberValidityMessage = value; RaisePropertyChanged(); }
        }
        public string SMobileNumberValidityMessage
        {
            get { return _sMobileNumberValidityMessage; }
            set { _sMobileNumberValidityMessage = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// The equality guard means choosing the same index again raises no PropertyChanged. The
        /// State, District and City setters raise even when the value is unchanged.
        /// </summary>
        public int Country
        {
            get { return _country; }
            set
            {
                if (_country != value)
                {
                    _country = value; RaisePropertyChanged();
                }
            }
        }
        public int SCountry
        {
            get { return _Scountry; }
            set
            {
                if (_Scountry != value)
                {
                    _Scountry = value; RaisePropertyChanged();
                }
            }
        }

        public string CountryValidityMessage
        {
            get { return _countryValidityMessage; }
            set { _countryValidityMessage = value; RaisePropertyChanged(); }
        }
        public string SCountryValidityMessage
        {
            get { return _sCountryValidityMessage; }
            set { _sCountryValidityMessage = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// This is an index into StatesList. RegisterCommand_Execute reads both StateName and
        /// StateID from that same entry.
        /// </summary>
        public int State
        {
            get { return _state; }
            set { _state = value; RaisePropertyChanged(); }
        }
        public int SState
        {
            get { return _sState; }
            set { _sState = value; RaisePropertyChanged(); }
        }
        public string StateValidityMessage
        {
            get { return _stateValidityMessage; }
            set { _stateValidityMessage = value; RaisePropertyChanged(); }
        }
        public string SStateValidityMessage
        {
            get { return _sstateValidityMessage; }
            set { _sstateValidityMessage = value; RaisePropertyChanged(); }
        }

        public int District
        {
            get { return _district; }
            set { _district = value; RaisePropertyChanged(); }
        }
        public int SDistrict
        {
            get { return _Sdistrict; }
            set { _Sdistrict = value; RaisePropertyChanged(); }
        }
        public string DistrictValidityMessage
        {
            get { return _districtValidityMessage; }
            set { _districtValidityMessage = value; RaisePropertyChanged(); }
        }
        public string SDistrictValidityMessage
        {
            get { return _sDistrictValidityMessage; }
            set { _sDistrictValidityMessage = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// AreInputsValid requires exactly six characters here. This class only checks the length,
        /// not the characters, so "12345" fails and any six characters pass.
        /// </summary>
        public string Pincode
        {
            get { return _pincode; }
            set { _pincode = value; RaisePropertyChanged(); }
        }
        public string SPincode
        {
            get { return _sPincode; }
            set { _sPincode = value; RaisePropertyChanged(); }
        }
        public string PincodeValidityMessage
        {
            get { return _pincodeValidityMessage; }
            set { _pincodeValidityMessage = value; RaisePropertyChanged(); }
        }
        public string SPincodeValidityMessage
        {
            get { return _sPincodeValidityMessage; }
            set { _sPincodeValidityMessage = value; RaisePropertyChanged(); }
        }

        public string SameAsUserDetailsValidityMessage
        {
            get { return _sameAsUserDetailsValidityMessage; }
            set { _sameAsUserDetailsValidityMessage = value; RaisePropertyChanged(); }
        }

        public int City
        {
            get { return _city; }
            set { _city = value; RaisePropertyChanged(); }
        }
        public int SCity
        {
            get { return _sCity; }
            set { _sCity = value; RaisePropertyChanged(); }
        }
        public string CityValidityMessage
        {
            get { return _cityValidityMessage; }
            set { _cityValidityMessage = value; RaisePropertyChanged(); }
        }
        public string SCityValidityMessage
        {
            get { return _sCityValidityMessage; }
            set { _sCityValidityMessage = value; RaisePropertyChanged(); }
        }

        public string FirmName
        {
            get { return _firmName; }
            set { _firmName = value; RaisePropertyChanged(); }
        }

        public string FirmNameValidityMessage
        {
            get { return _firmnameValidityMessage; }
            set { _firmnameValidityMessage = value; RaisePropertyChanged(); }
        }

        public string Address1
        {
            get { return _address1; }
            set { _address1 = value; RaisePropertyChanged(); }
        }

        public string Address1ValidityMessage
        {
            get { return _address1ValidityMessage; }
            set { _address1ValidityMessage = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Optional. An empty value is accepted; anything else must pass
        /// StringUtil.IsValidMobileNumber. It is sent as participant.OrgMobile.
        /// </summary>
        public string SMobile
        {
            get { return _sMobile; }
            set { _sMobile = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// The setter calls Trim, so assigning null throws NullReferenceException. The same is true
        /// for EmailID, SEmailID and PANCard below, which is why clearAllControls assigns
        /// string.Empty rather than null.
        /// </summary>
        public string OrgEmail
        {
            get { return _orgEmail; }
            set { _orgEmail = value.Trim(); RaisePropertyChanged(); }
        }
        public string SAddress1
        {
            get { return _sAddress1; }
            set { _sAddress1 = value; RaisePropertyChanged(); }
        }
        public string SAddress1ValidityMessage
        {
            get { return _sAddress1ValidityMessage; }
            set { _sAddress1ValidityMessage = value; RaisePropertyChanged(); }
        }

        public string SAddress2
        {
            get { return _sAddress2; }
            set { _sAddress2 = value; RaisePropertyChanged(); }
        }
        public string SAddress2ValidityMessage
        {
            get { return _sAddress2ValidityMessage; }
            set { _sAddress2ValidityMessage = value; RaisePropertyChanged(); }
        }

        public string SAddress3
        {
            get { return _sAddress3; }
            set { _sAddress3 = value; RaisePropertyChanged(); }
        }
        public string SAddress3ValidityMessage
        {
            get { return _sAddress3ValidityMessage; }
            set { _sAddress3ValidityMessage = value; RaisePropertyChanged(); }
        }

        public string Address2
        {
            get { return _address2; }
            set { _address2 = value; RaisePropertyChanged(); }
        }

        public string Address2ValidityMessage
        {
            get { return _address2ValidityMessage; }
            set { _address2ValidityMessage = value; RaisePropertyChanged(); }
        }

        public string Address3
        {
            get { return _address3; }
            set { _address3 = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// This is an index into AppStrings.General.Gender. At -1 participant.Gender is left at its
        /// default rather than sent.
        /// </summary>
        public int Gender
        {
            get { return _gender; }
            set { _gender = value; RaisePropertyChanged(); }
        }
        /// <summary>
        /// This is an index into AppStrings.General.MaritalStatus. When that entry's text is
        /// "Married", the anniversary-after-birth rule applies in both validation methods.
        /// </summary>
        public int MaritalStatus
        {
            get { return _maritalstatus; }
            set { _maritalstatus = value; RaisePropertyChanged(); }
        }
        public DateTime DateofAnniversary
        {
            get { return _doa; }
            set { _doa = value; RaisePropertyChanged(); }
        }

        public string DOAValidityMessage
        {
            get { return _doaValidityMessage; }
            set { _doaValidityMessage = value; RaisePropertyChanged(); }
        }

        public string IdentityTypeValidityMessage
        {
            get { return _identityTypeValidityMessage; }
            set { _identityTypeValidityMessage = value; RaisePropertyChanged(); }
        }
        public int IdentityType
        {
            get { return _identityType; }
            set { _identityType = value; RaisePropertyChanged(); }
        }

        public bool IdentityTypeSelected
        {
            get { return _identityTypeSelected; }
            set { _identityTypeSelected = value; RaisePropertyChanged(); }
        }

        public string EmailID
        {
            get { return _emailid; }
            set { _emailid = value.Trim(); RaisePropertyChanged(); }
        }
        public string SEmailID
        {
            get { return _sEmailid; }
            set { _sEmailid = value.Trim(); RaisePropertyChanged(); }
        }

        public string EmailIDValidityMessage
        {
            get { return _emailidValidityMessage; }
            set { _emailidValidityMessage = value; RaisePropertyChanged(); }
        }
        public string SEmailIDValidityMessage
        {
            get { return _sEmailidValidityMessage; }
            set { _sEmailidValidityMessage = value; RaisePropertyChanged(); }
        }
        /// <summary>
        /// Holds whichever identity number the user typed. The AadharNo and DrivingNo markers
        /// decide whether it is validated and sent as an Aadhar number, a driving-licence number or
        /// a PAN.
        /// </summary>
        public string PANCard
        {
            get { return _pancard; }
            set { _pancard = value.Trim(); RaisePropertyChanged(); }
        }

        public string DrivingNo
        {
            get { return _DrivingNo; }
            set { _DrivingNo = value; RaisePropertyChanged(); }
        }
        public string AadharNo
        {
            get { return _aadharNo; }
            set { _aadharNo = value; RaisePropertyChanged(); }
        }
        
        
        /// <summary>
        /// The file name sent together with PANByteData in the upload that follows a successful
        /// registration.
        /// </summary>
        public string UploadProofFileName
        {
            get { return _uploadProofFileName; }
            set { _uploadProofFileName = value; RaisePropertyChanged(); }
        }

        public string PANCardValidityMessage
        {
            get { return _pancardValidityMessage; }
            set { _pancardValidityMessage = value; RaisePropertyChanged(); }
        }
        
        public string PANProofValidityMessage
        {
            get { return _pANProofValidityMessage; }
            set { _pANProofValidityMessage = value; RaisePropertyChanged(); }
        }

        public string RegisterButtonText
        {
            get { return _registerButtonText; }
            set { _registerButtonText = value; RaisePropertyChanged(); }
        }

        public bool IsRegistrationInProgress
        {
            get { return _isRegistrationInProgress; }
            set { _isRegistrationInProgress = value; RaisePropertyChanged(); }
        }

        public bool IsSameAsUserDetails
        {
            get { return _isSameAsUserDetails; }
            set { _isSameAsUserDetails = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// AreInputsValid requires this to be true in its first check. After registration it
        /// decides whether PANByteData is uploaded. clearAllControls does not reset it, so it is
        /// still set when the upload step reads it.
        /// </summary>
        public bool IsPANProofUploaded { get; set; }
        /// <summary>
        /// This only drives ProfileImageValidityMessage. It is not part of the result of
        /// AreInputsValid.
        /// </summary>
        public bool IsProfilePicUploaded { get; set; }
         public byte[] PANByteData { get; set; }
        public byte[] imgByteData { get; set; }
        /// <summary>
        /// These lists are only read here. RegisterCommand_Execute indexes them with the picker
        /// values, so an index of -1 or past the end throws ArgumentOutOfRangeException, which the
        /// outer catch there turns into the generic alert.
        /// </summary>
        public List<JobRole> JobRolesList { get; set; }
        public List<AllCountryDialCode> DialCodeList { get; set; }
        public List<Country> CountryList { get; set; }
        public List<State> StatesList { get; set; }
        public List<District> DistrictList { get; set; }
        public List<City> CityList { get; set; }
        public List<Country> SCountryList { get; set; }
        public List<State> SStatesList { get; set; }
        public List<District> SDistrictList { get; set; }
        public List<City> SCityList { get; set; }
        public List<Organisation> FirmnameList { get; set; }
        /// <summary>
        /// Each read of the property returns a new Command wrapping RegisterCommand_Execute. No
        /// canExecute delegate is passed, so the command always reports itself executable.
        /// </summary>
        public Command RegisterCommand
        {
            get { return new Command(() => RegisterCommand_Execute()); }
        }
        /// <summary>
        /// The steps run in a fixed order: validate, build the Participant, add the location, check
        /// uniqueness, register, then upload the proof. A 400 from either server call stops the
        /// flow with the server's message. Exceptions inside the try end in the catch-all alert,
        /// since an async void method has no caller to receive them.
        /// </summary>
        private async void RegisterCommand_Execute()
        {
            try
            {
                // AreInputsValid returns synchronously. The busy flag is only raised after it
                // returns true.
                if (AreInputsValid())
                {
                    IsRegistrationInProgress = true;
                    participant = new Participant();
                    participant.FirstName = FirstName;
                    participant.LastName = LastName;
                    // The culture is fixed here, matching the en-GB formatting used for both dates
                    // below.
                    participant.Culture = "en-GB";
                    // Role is known to be something other than -1 here, because AreInputsValid
                    // rejects -1. A value past the end of JobRolesList still throws and lands in
                    // the outer catch.
                    participant.UserRole = JobRolesList[Role].Id;

                    participant.DateofBirth = DateofBirth.ToString("dd/MM/yyyy", new CultureInfo("en-GB"));
                    participant.UserMobileNo = MobileNumber;
                    // Only the ISO code of the chosen country is sent, not its index.
                    participant.ResidentialCountry = CountryList[Country].IsoCode;
                    participant.ResidentialState = StatesList[State].StateName;
                    participant.StateId = StatesList[State].StateID;
                    participant.ResidentialDistrict = DistrictList[District].DistrictName;
                    participant.DistrictId = DistrictList[District].DistrictID;
                    participant.ResidentialCity = CityList[City].CityName;
                    participant.CityId = CityList[City].CityID;
                    // The S-prefixed pickers fill the Org fields of the participant. Here it is
                    // the city id, and below the country, district, state, pincode, address lines,
                    // mobile and email.
                    participant.OrgCityId = SCityList[SCity].CityID;
                    participant.ResidentialPostalCode = Pincode;
                    participant.ResidentialAddress1 = Address1;
                    participant.ResidentialAddress2 = Address2;
                    participant.ResidentialAddress3 = Address3;
                    participant.OrgAddress1 = SAddress1;
                    participant.OrgAddress2 = SAddress2;
                    participant.OrgAddress3 = SAddress3;
                    participant.OrgCountry = SCountryList[SCountry].IsoCode;
                    participant.OrgMobile = SMobile;
                    participant.OrgEmail = SEmailID;
                    // Gender is optional. At -1 the property is skipped rather than indexing the
                    // array with -1.
                    if (Gender != -1)
                    {
                        participant.Gender = AppStrings.General.Gender[Gender];
                    }
                    if (MaritalStatus != -1)
                    {
                        participant.MaritalStatus = AppStrings.General.MaritalStatus[MaritalStatus].ToString();
                    }
                    // The anniversary date is always sent, whatever the marital status. When it
                    // was never changed it holds the date of today.
                    participant.DateofAnniversary = DateofAnniversary.ToString("dd/MM/yyyy", new CultureInfo("en-GB"));
                    participant.Email = EmailID.Trim();
                    // AadharNo is checked first. If both marker strings are set, the number goes
                    // to AadharNo. When neither marker matches, PANCard is sent as PanNo.
                    if (AadharNo == "Aadhar Card")
                    {
                        participant.AadharNo = PANCard;
                    }
                    else if (DrivingNo == "Driving License")
                    {
                        participant.DrivingNo = PANCard;
                    }
                    else
                    {
                        participant.PanNo = PANCard;
                    }
                    // FirmName cannot be null here, because AreInputsValid already called
                    // FirmName.Trim() and would have returned false through its catch.
                    participant.OrgName = FirmName.Trim();
                    participant.PrimaryOrganisationName = FirmName.Trim();
                    participant.OrgDistrictId = SDistrictList[SDistrict].DistrictID;
                    participant.OrgPincode = SPincode;
                    participant.OrgStateId = SStatesList[SState].StateID;

                    // This is awaited before the uniqueness check so the coordinates are on the
                    // participant. GetGeoLocations swallows every error, so registration continues
                    // without coordinates.
                    await GetGeoLocations(participant);

                    

                    // Only a 400 reply stops the flow. A null response or any other status falls
                    // through to RegisterAsync.
                    var response = await servicesClient.CheckUniqueDataAsync(participant.Email, participant.UserMobileNo, participant.PrimaryOrganisationId, participant.PanNo);

                    if(response != null)
                    {
                        // The error body is read as ModelState lists. The first non-null list in
                        // the fixed order user, mobile, PAN, email wins, and only its first
                        // message is shown.
                        if (response.StatusCode.Equals(HttpStatusCode.BadRequest))
                        {
                            try
                            {
                                var result = JsonConvert.DeserializeObject<ValidateErrorResponse>(response.Content);
                                string errors;
                                if (result.ModelState.participantRegistrationFormErrorUserExist != null)
                                {
                                    errors = result.ModelState.participantRegistrationFormErrorUserExist[0];
                                }
                                else if (result.ModelState.participantRegistrationFormErrorMobileExist != null)
                                {
                                    errors = result.ModelState.participantRegistrationFormErrorMobileExist[0];
                                }
                                else if (result.ModelState.participantRegistrationFormErrorPanExist != null)
                                {
                                    errors = result.ModelState.participantRegistrationFormErrorPanExist[0];
                                }
                                else if (result.ModelState.participantRegistrationFormErrorEmailExist != null)
                                {
                                    errors = result.ModelState.participantRegistrationFormErrorEmailExist[0];
                                }
                                else
                                {
                                    // Used when the body parses but none of the known lists is
                                    // present.
                                    errors = "Invalid Data";
                                }
                                IsRegistrationInProgress = false;
                                await CoreMethods.DisplayAlert("Error", errors, "OK");
                            }
                            catch (JsonException)
                            {
                                IsRegistrationInProgress = false;
                                await CoreMethods.DisplayAlert("Error", AppStrings.Registration.UserAlreadyExistsValidityMessage, "Ok");
                            }
                            // Returns after the alert so that no registration is posted for data
                            // the server rejected.
                            return;
                        }
                    }

                    // The response variable is reused. The 400 handling below matches the
                    // uniqueness check but also reads the SubDistrubutorNotExist list.
                    response = await servicesClient.RegisterAsync(participant);
                    
                    if(response != null)
                    {
                        if (response.StatusCode.Equals(HttpStatusCode.BadRequest))
                        {
                            try
                            {
                                var result = JsonConvert.DeserializeObject<ValidateErrorResponse>(response.Content);
                                string errors;
                                if (result.ModelState.participantRegistrationFormErrorUserExist != null)
                                {
                                    errors = result.ModelState.participantRegistrationFormErrorUserExist[0];
                                }
                                else if (result.ModelState.participantRegistrationFormErrorMobileExist != null)
                                {
                                    errors = result.ModelState.participantRegistrationFormErrorMobileExist[0];
                                }
                                else if (result.ModelState.participantRegistrationFormErrorPanExist != null)
                                {
                                    errors = result.ModelState.participantRegistrationFormErrorPanExist[0];
                                }
                                else if (result.ModelState.participantRegistrationFormErrorEmailExist != null)
                                {
                                    errors = result.ModelState.participantRegistrationFormErrorEmailExist[0];
                                }
                                else if (result.ModelState.participantRegistrationFormErrorSubDistrubutorNotExist != null)
                                {
                                    errors = result.ModelState.participantRegistrationFormErrorSubDistrubutorNotExist[0];
                                }
                                else
                                {
                                    errors = "Invalid Data";
                                }
                                IsRegistrationInProgress = false;
                                await CoreMethods.DisplayAlert("Error", errors, "OK");
                            }
                            catch (JsonException)
                            {
                                IsRegistrationInProgress = false;
                                await CoreMethods.DisplayAlert("Error", AppStrings.Registration.UserAlreadyExistsValidityMessage, "Ok");
                            }
                            return;
                        }
                    }
                    // Only 200 counts as success. A null response or any status other than 200 and
                    // 400 gets the generic alert in the else branch.
                    if (response != null && response.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        // Everything in SecureStorage is removed before the new user data is
                        // stored.
                        SecureStorage.RemoveAll();
                        // Clearing the form is safe at this point because every value has already
                        // been copied into participant.
                        clearAllControls();
                        // Global.userdata must be set before the upload step, which reads
                        // Global.userdata.id.
                        Global.userdata = JsonConvert.DeserializeObject<UserData>(response.Content);

                        #region Upload User Documents after Registration
                        if (IsPANProofUploaded)
                        {
                            try
                            {
                                // The upload has two steps. First the bytes are posted with the
                                // "PAN" tag whatever kind of identity number was entered. Then the
                                // fileName from the reply is passed to UpdatePanName.
                                response = await App.servicesClient.UpdateUserDocProofAsync(Global.userdata.id, PANByteData, UploadProofFileName, "PAN");
                                if (response != null)
                                {
                                    if (response.StatusCode.Equals(HttpStatusCode.OK))
                                    {
                                        dynamic result = JsonConvert.DeserializeObject<object>(response.Content);
                                        // If the reply has no "fileName" key, the indexer returns
                                        // null and ToString throws. The empty catch below absorbs
                                        // that.
                                        var filename = ((JObject)result)["fileName"].ToString();
                                        if (!string.IsNullOrEmpty(filename))
                                        {                                           
                                            response = await App.servicesClient.UpdatePanName(Global.userdata.id, filename);
                                            if (response != null)
                                            {
                                                if (response.StatusCode.Equals(HttpStatusCode.OK))
                                                {
                                                    Debug.WriteLine($"Pan card upload response : {Newtonsoft.Json.JsonConvert.SerializeObject(response)}");
                                                }
                                                else
                                                {
                                                    Debug.WriteLine($"Error occured while uploading Pan card");
                                                }
                                            }
                                            else
                                            {
                                                Debug.WriteLine($"Error occured while uploading Pan card");
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        #endregion

                        IsRegistrationInProgress = false;
                        await CoreMethods.DisplayAlert("Success", "User Registered Successfully. Please follow the instructions sent to your registered email/SMS to complete your registration.", "Ok");
                        // Navigation happens only after the success alert has been dismissed.
                        App.Current.AppLaunchPage();
                    }
                    else
                    {
                        IsRegistrationInProgress = false;
                        await CoreMethods.DisplayAlert(AppStrings.General.CatchAllAlertTitle, AppStrings.General.CatchAllAlertText, AppStrings.General.CatchAllAlertButtonText);
                    }

                }
                else
                {
                    // The alert is shown before the busy flag is cleared. The flag was never set
                    // on this path.
                    await CoreMethods.DisplayAlert("Error", "Please check the entered data.", "Ok");
                    IsRegistrationInProgress = false;
                }
            }
            catch (Exception)
            {
                IsRegistrationInProgress = false;
                await CoreMethods.DisplayAlert(AppStrings.General.CatchAllAlertTitle, AppStrings.General.CatchAllAlertText, AppStrings.General.CatchAllAlertButtonText);
            }
        }

        /// <summary>
        /// Every text field is set to string.Empty and every picker index to -1. Country and
        /// SCountry keep their values. Both dates return to now. The proof flags, byte arrays and
        /// file name are left as they are.
        /// </summary>
        private void clearAllControls()
        {
            FirstName                   = string.Empty;
            LastName                    = string.Empty;
            MobileNumber                = string.Empty;
            FirmName                    = string.Empty;
            Role                        = -1;
            MaritalStatus               = -1;
            Gender                      = -1;
            EmailID                     = string.Empty;
            IdentityType                = -1;
            PANCard                     = string.Empty;
            Address1                    = string.Empty;
            Address2                    = string.Empty;
            Address3                    = string.Empty;
            Pincode                     = string.Empty;
            State                       = -1;
            District                    = -1;
            City                        = -1;
            SAddress1                   = string.Empty;
            SAddress2                   = string.Empty;
            SAddress3                   = string.Empty;
            SState                      = -1;
            SDistrict                   = -1;
            SCity                       = -1;
            SPincode                    = string.Empty;
            SMobile                     = string.Empty; 
            SEmailID                    = string.Empty;
            DateofBirth                 = DateTime.Now;
            DateofAnniversary           = DateTime.Now;
        }

        /// <summary>
        /// Pops this page model off the FreshMvvm navigation stack.
        /// </summary>
        public void GotoLaunchPage()
        {
           CoreMethods.PopPageModel();
        }

        /// <summary>
        /// Asks Xamarin.Essentials for one reading at medium accuracy, which may trigger a
        /// permission prompt. Latitude and Logitude are written only for a non-null location. Every
        /// exception leaves them unset and lets the caller continue.
        /// </summary>
        private async Task GetGeoLocations(Participant participant)
        {
            try
            {
                var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                if (location != null)
                {
                    participant.Latitude = location.Latitude.ToString();
                    participant.Logitude = location.Longitude.ToString();
                }
            }
            catch (FeatureNotSupportedException)
            {
                // Handle not supported on device exception
            }
            catch (FeatureNotEnabledException)
            {
                // Handle not enabled on device exception
            }
            catch (PermissionException)
            {
                // Handle permission exception
            }
            catch (Exception)
            {
                // Unable to get location
            }
        }

        /// <summary>
        /// Checks only the residential fields. Address2 is required but Address3 is not, and
        /// Pincode only has to be non-empty. No validity message is changed.
        /// </summary>
        public bool ValidateUserdetails()
        {
            try
            {
                bool IsValid = false;
                if (Country != -1 && State != -1 && District != -1 && !String.IsNullOrEmpty(Pincode) && City != -1 && !String.IsNullOrEmpty(Address1) && !String.IsNullOrEmpty(Address2))
                    IsValid = true;

                return IsValid;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// The message refresh is started on the thread pool and not awaited, so messages can
        /// update after this returns. The result comes only from the synchronous checks below:
        /// isValid becomes true only when every nested check passes, and the identity block can
        /// turn it back to false.
        /// </summary>
        private bool AreInputsValid()
        {
            try
            {
                Task.Run(async () =>
                {
                    await ShowOrHideValidityMessagesAsync();
                });
                bool isValid = false;

                // First check: both names, an uploaded proof and a chosen job role.
                if (!String.IsNullOrEmpty(FirstName) && !String.IsNullOrEmpty(LastName) && IsPANProofUploaded && Role != -1)
                {
                    // The firm name needs IsValidFirmName, must not be all digits, and needs at
                    // least 10 characters after trimming. "Shop 12" has 7 characters and fails.
                    // The primary email and mobile are required and format-checked here.
                    if (!String.IsNullOrEmpty(DateofBirth.ToString()) && DateofBirth != DateTime.MinValue && Country != -1 && State != -1 && District != -1 && !String.IsNullOrEmpty(Pincode) && !String.IsNullOrEmpty(SPincode) && City != -1 && StringUtil.IsValidFirmName(FirmName) && !StringUtil.IsAllNumber(FirmName)
                        && FirmName.Trim().Length >= 10 && !String.IsNullOrEmpty(Address1) && !String.IsNullOrEmpty(Address2) && !String.IsNullOrEmpty(SAddress1) && !String.IsNullOrEmpty(SAddress2) && StringUtil.IsValidEmailID(EmailID) && !String.IsNullOrEmpty(PANCard) && !String.IsNullOrEmpty(MobileNumber) && StringUtil.IsValidMobileNumber(MobileNumber) )
                    {
                        // The S-prefixed mobile and email are optional. Each one passes when it is
                        // empty or when it matches its format.
                        if (String.IsNullOrEmpty(SMobile) || StringUtil.IsValidMobileNumber(SMobile))
                        {
                            if (String.IsNullOrEmpty(SEmailID) || StringUtil.IsValidEmailID(SEmailID))
                            {
                                // Both pincodes must be exactly six characters long, so "12345"
                                // fails either one. All four S-prefixed pickers must be chosen.
                                if (SCountry != -1 && SState != -1 && SDistrict != -1 && SCity != -1 && Pincode.Length==6 && SPincode.Length==6)
                                {
                                    // isValid is set to true here. The marital and identity checks
                                    // that follow can only set it back to false.
                                    isValid = true;
                                    if (MaritalStatus != -1)
                                    {
                                        if ((AppStrings.General.MaritalStatus[MaritalStatus]).ToString() == "Married")
                                        {
                                            if (String.IsNullOrEmpty(DateofAnniversary.ToString()) && DateofAnniversary != DateTime.MinValue)
                                            {
                                                isValid = false;
                                            }
                                        }
                                        // For a married user, a birth date of 1990-05-01 with an
                                        // anniversary of 1989-01-01 fails, and equal dates fail
                                        // too. Any anniversary after the birth date passes.
                                        if ((AppStrings.General.MaritalStatus[MaritalStatus]).ToString() == "Married" && DateofBirth >= DateofAnniversary)
                                        {
                                            isValid = false;
                                        }
                                    }

                                    // The branch order matches the mapping in
                                    // RegisterCommand_Execute, so the number is checked with the
                                    // same rule that decides where it is sent. On the Aadhar
                                    // branch the proof message clears, because IsPANProofUploaded
                                    // was already required to be true.
                                    if (AadharNo == "Aadhar Card")
                                    {
                                        PANProofValidityMessage = !IsPANProofUploaded ? "Please upload Aadhar" : string.Empty;
                                        if (!string.IsNullOrWhiteSpace(PANCard))
                                        {
                                            if (!StringUtil.IsValidAdharNumber(PANCard))
                                            {
                                                isValid = false;
                                                PANCardValidityMessage = "Please enter a valid Aadhar number";
                                            }
                                            else
                                            {
                                                PANCardValidityMessage = string.Empty;
                                            }
                                        }
                                        else
                                        {
                                            isValid = false;
                                            PANCardValidityMessage = "Please enter a valid Aadhar number";
                                        }
                                    }
                                    else if (DrivingNo == "Driving License")
                                    {
                                        if (!string.IsNullOrWhiteSpace(PANCard))
                                        {
                                            if (!StringUtil.IsValidDrivingLicenseNumber(PANCard))
                                            {
                                                isValid = false;
                                                PANCardValidityMessage = "Please enter a valid Driving License";
                                            }
                                            else
                                            {
                                                PANCardValidityMessage = string.Empty;
                                            }
                                        }
                                        else
                                        {
                                            PANCardValidityMessage = "Please enter a valid Driving License";
                                            isValid = false;
                                        }
                                    }
                                    else
                                    {
                                        // This is the default branch for any other marker value,
                                        // which validates PANCard as a PAN number.
                                        PANProofValidityMessage = !IsPANProofUploaded ? AppStrings.Registration.PANProofValidityMessage : string.Empty;
                                        if (!string.IsNullOrWhiteSpace(PANCard))
                                        {
                                            if (!StringUtil.IsValidPANCardNumber(PANCard))
                                            {
                                                PANCardValidityMessage = "Please enter a valid Pan Card Number";
                                                isValid = false;
                                            }
                                            else
                                            {
                                                PANCardValidityMessage = string.Empty;
                                            }
                                        }
                                        else
                                        {
                                            PANCardValidityMessage = "Please enter a valid Pan Card Number";
                                            isValid = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return isValid;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Clears the messages so the form opens without errors. The property setters raise
        /// PropertyChanged for each one, even when it was already empty.
        /// </summary>
        private void HideValidityMessages()
        {
            try
            {
                ProfileImageValidityMessage     =   string.Empty;
                FirstNameValidityMessage        =   string.Empty;
                LastNameValidityMessage         =   string.Empty;
                RoleValidityMessage             =   string.Empty;
                DOBValidityMessage              =   string.Empty;
                CountryValidityMessage          =   string.Empty;
                StateValidityMessage            =   string.Empty;
                DistrictValidityMessage         =   string.Empty;
                SDistrictValidityMessage        =   string.Empty;
                PincodeValidityMessage          =   string.Empty;
                SPincodeValidityMessage         =   string.Empty;
                CityValidityMessage             =   string.Empty;
                SCityValidityMessage            =   string.Empty;
                FirmNameValidityMessage         =   string.Empty;
                Address1ValidityMessage         =   string.Empty;
                Address2ValidityMessage         =   string.Empty;
                SAddress1ValidityMessage        =   string.Empty;
                SAddress2ValidityMessage        =   string.Empty;
                EmailIDValidityMessage          =   string.Empty;
                SEmailIDValidityMessage         =   string.Empty;
                PANCardValidityMessage          =   string.Empty;
                DOAValidityMessage              =   string.Empty;
                IdentityTypeValidityMessage     =   string.Empty;                     
                DOBValidityMessage              =   string.Empty;
                PANProofValidityMessage         =   string.Empty;
                MobileNumberValidityMessage     =   string.Empty;
                SCountryValidityMessage         =   string.Empty;
                SStateValidityMessage           =   string.Empty;            
                SameAsUserDetailsValidityMessage =   string.Empty;
            }
            catch (Exception) { }
        }

        //UI changes on Valididty messages
        private async Task ShowOrHideValidityMessagesAsync()
        {
            try
            {
                FirstNameValidityMessage = String.IsNullOrWhiteSpace(FirstName) ? AppStrings.Registration.FirstNameValidityMessage : string.Empty;
                LastNameValidityMessage = String.IsNullOrWhiteSpace(LastName) ? AppStrings.Registration.LastNameValidityMessage : string.Empty;
                RoleValidityMessage = Role == -1 ? AppStrings.Registration.JobRoleValidityMessage : string.Empty;
                DOBValidityMessage = String.IsNullOrWhiteSpace(DateofBirth.ToString()) || DateofBirth == DateTime.MinValue ?  AppStrings.Registration.DateofBirthValidityMessage : string.Empty;
                CountryValidityMessage = Country == -1 ?  AppStrings.Registration.CountryValidityMessage : string.Empty;
                StateValidityMessage = State == -1 ? AppStrings.Registration.StateValidityMessage : string.Empty;
                DistrictValidityMessage = District == -1 ? AppStrings.Registration.DistrictValidityMessage : string.Empty;
                SDistrictValidityMessage = SDistrict == -1 ?  AppStrings.Registration.DistrictValidityMessage : string.Empty;
                PincodeValidityMessage = String.IsNullOrWhiteSpace(Pincode) ? AppStrings.Registration.PincodeValidityMessage : string.Empty;
                SPincodeValidityMessage = String.IsNullOrWhiteSpace(SPincode) ? AppStrings.Registration.PincodeValidityMessage : string.Empty;
                CityValidityMessage = City == -1 ? AppStrings.Registration.CityValidityMessage : string.Empty;
                SCityValidityMessage = SCity == -1 ? AppStrings.Registration.CityValidityMessage : string.Empty;
                FirmNameValidityMessage = String.IsNullOrWhiteSpace(FirmName) ? AppStrings.Registration.FirmNameValidityMessage : string.Empty;
                Address1ValidityMessage = String.IsNullOrWhiteSpace(Address1) ? AppStrings.Registration.Address1ValidityMessage : string.Empty;
                Address2ValidityMessage = String.IsNullOrWhiteSpace(Address2) ? AppStrings.Registration.Address2ValidityMessage : string.Empty;
                SAddress1ValidityMessage = String.IsNullOrWhiteSpace(SAddress1) ? AppStrings.Registration.SAddress1ValidityMessage : string.Empty;
                SAddress2ValidityMessage = String.IsNullOrWhiteSpace(SAddress2) ? AppStrings.Registration.SAddress2ValidityMessage : string.Empty;
                PANCardValidityMessage = String.IsNullOrWhiteSpace(PANCard) ? AppStrings.Registration.PANCardValidityMessage : string.Empty;
                MobileNumberValidityMessage = String.IsNullOrWhiteSpace(MobileNumber) ? AppStrings.Registration.MobileNumberRequiredValidityMessage : string.Empty;
                
                // The profile picture flag only affects this message.
                ProfileImageValidityMessage = !IsProfilePicUploaded ? "Please upload profile picture" : string.Empty; //Profile image validity message    
                SCountryValidityMessage = SCountry == -1 ? AppStrings.Registration.CountryValidityMessage : string.Empty;
                SStateValidityMessage = SState == -1 ? AppStrings.Registration.StateValidityMessage : string.Empty;

              
                if (!string.IsNullOrWhiteSpace(EmailID))
                {
                    if (!StringUtil.IsValidEmailID(EmailID))
                    {
                        EmailIDValidityMessage = AppStrings.Registration.EmailIDValidityMessage;
                    }
                }
                else
                {
                    EmailIDValidityMessage = AppStrings.Registration.EmailIDRequiredValidityMessage;
                }
                // Sets the message only for a non-empty address that fails the format check. The
                // same check is repeated further down.
                if (!StringUtil.IsValidEmailID(SEmailID)&& !String.IsNullOrEmpty(SEmailID))
                {
                    SEmailIDValidityMessage = AppStrings.Registration.EmailIDValidityMessage;
                }

               
                // This runs after the generic PANCard message set above, so the text specific to
                // the identity type replaces it. The marker order matches AreInputsValid.
                if (AadharNo == "Aadhar Card")
                {
                    PANProofValidityMessage = !IsPANProofUploaded ? "Please upload Aadhar" : string.Empty;
                    if (!string.IsNullOrWhiteSpace(PANCard))
                    {
                        if (!StringUtil.IsValidAdharNumber(PANCard))
                        {
                            PANCardValidityMessage = AppStrings.Registration.AadharCardValidityMessage;
                        }
                    }
                    else
                    {
                        PANCardValidityMessage = AppStrings.Registration.AadharCardRequiredValidityMessage;
                    }
                }
                else if (DrivingNo == "Driving License")
                {
                    PANProofValidityMessage = !IsPANProofUploaded ? "Please upload Driving License" : string.Empty;
                    if (!string.IsNullOrWhiteSpace(PANCard))
                    {
                        if (!StringUtil.IsValidDrivingLicenseNumber(PANCard))
                        {
                            PANCardValidityMessage = AppStrings.Registration.DrivingValidityMessage;
                        }
                    }
                    else
                    {
                        PANCardValidityMessage = AppStrings.Registration.DrivingLicenseRequiredValidityMessage;
                    }
                }
                else 
                {
                    PANProofValidityMessage = !IsPANProofUploaded ? AppStrings.Registration.PANProofValidityMessage : string.Empty;
                    if (!string.IsNullOrWhiteSpace(PANCard))
                    {
                        if (!StringUtil.IsValidPANCardNumber(PANCard))
                        {
                            PANCardValidityMessage = AppStrings.Registration.PANCardValidityMessage;
                        }
                    }
                    else
                    {
                        PANCardValidityMessage = AppStrings.Registration.PANCardRequiredValidityMessage;
                    }
                }              

                // The server is asked about the mobile number only once its format passes. A 400
                // reply marks it as already in use. If the call returns null or throws, the
                // remaining messages are not set.
                if (!StringUtil.IsValidMobileNumber(MobileNumber))
                {
                    if (string.IsNullOrWhiteSpace(MobileNumber))
                    {
                        MobileNumberValidityMessage = AppStrings.Registration.MobileNumberRequiredValidityMessage;
                    }
                    else
                    {
                        MobileNumberValidityMessage = AppStrings.Registration.MobileNumberValidityMessage;
                    }
                }
                else
                {
                    var response = await servicesClient.CheckUniqueMobileNumberAsync(MobileNumber);
                    if (response.StatusCode == HttpStatusCode.BadRequest)
                    {
                        MobileNumberValidityMessage = "Mobile number is already exists.";
                    }
                }
                // Sets the S-prefixed mobile message only when the value is present and badly
                // formatted.
                if (!string.IsNullOrEmpty(SMobile))
                {
                    if (!StringUtil.IsValidMobileNumber(SMobile))
                    {
                        SMobileNumberValidityMessage = AppStrings.Registration.MobileNumberValidityMessage;

                    }
                }
                if (!string.IsNullOrEmpty(SEmailID))
                {
                    if (!StringUtil.IsValidEmailID(SEmailID))
                    {
                        SEmailIDValidityMessage = AppStrings.Registration.EmailIDValidityMessage;

                    }
                }
                if (MaritalStatus != -1)
                {
                    if ((AppStrings.General.MaritalStatus[MaritalStatus]).ToString() == "Married" && String.IsNullOrEmpty(DateofAnniversary.ToString()) || DateofAnniversary == DateTime.MinValue)
                    {
                        DOAValidityMessage = AppStrings.Registration.DateofAnnivarsaryValidityMessage;
                    }
                    // The same anniversary-after-birth rule as in AreInputsValid: equal or earlier
                    // dates show the anniversary message.
                    if((AppStrings.General.MaritalStatus[MaritalStatus]).ToString() == "Married" && DateofBirth >= DateofAnniversary)
                    {
                        DOAValidityMessage = AppStrings.Registration.DateofAnnivarsaryValidityMessage;
                    }
                }

                if (!IdentityTypeSelected)
                {
                    IdentityTypeValidityMessage = AppStrings.Registration.IdentityProofValidityMessage;
                }
                // Only non-empty pincodes are length-checked here, because empty ones already
                // received the required message above.
                if(!String.IsNullOrWhiteSpace(Pincode) && Pincode.Length != 6)
                {
                    PincodeValidityMessage = "Pincode is Invalid";
                }
                if (!String.IsNullOrWhiteSpace(SPincode) && SPincode.Length != 6)
                {
                    SPincodeValidityMessage = "Pincode is Invalid";
                }
                // The firm-name message is decided last, so it replaces the required-only message
                // set earlier in this method.
                DisplayingfirmnameErrorMessage(FirmName);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Trimming first means a name of only spaces counts as empty. A null argument throws
        /// NullReferenceException. An all-digit name is reported before length, so "12345" gets the
        /// combined message. For other names length is checked before IsValidFirmName, so a short
        /// name reports only the length problem.
        /// </summary>
        public void DisplayingfirmnameErrorMessage(string Name)
        {
            Name = Name.Trim();

            if (!String.IsNullOrEmpty(Name))
            {
                if (StringUtil.IsAllNumber(Name))
                {
                    if(Name.Length < 10)
                    {
                        FirmNameValidityMessage = "Shop name cannot be all digits. Atleast 10 characters required";
                    }
                    else if (Name.Length >= 10)
                    {
                        FirmNameValidityMessage = "Shop name cannot be all digits";
                    }
                    else
                    {
                        FirmNameValidityMessage = string.Empty;
                    }
                }
                else
                {
                    if (Name.Length < 10)
                    {
                        FirmNameValidityMessage = "Atleast 10 characters required";
                    }
                    else if (!StringUtil.IsValidFirmName(Name))
                    {
                        FirmNameValidityMessage = "Shop name should be Alphanumeric";
                    }
                    else
                    {
                        FirmNameValidityMessage = string.Empty;
                    }
                }
            }
            else
            {
                FirmNameValidityMessage = "Shop name is required.";
            }
        }
    }
}
