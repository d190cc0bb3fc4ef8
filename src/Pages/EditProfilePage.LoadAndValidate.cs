/*
 * Fills the profile edit page from the signed-in user's cached data and from several service
 * calls, then validates the form and manages its error labels. OnAppearing reads the stored bearer
 * token and runs LoadAsync. LoadAsync loads the country list first, then languages, the user's
 * detail record and, for some roles, the profile picture. Each step writes into the page's
 * controls and fields. The participant record kept from that load is later compared against by the
 * PAN and GST text handlers. AreInputsValid gates the form: it clears the labels, tests the
 * required fields, and only on failure calls ShowOrHideValidityMessages to mark each problem
 * field.
 */
using System;
using System.IO;
using System.Net;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System.Collections.Generic;
using ImageCircle.Forms.Plugin.Abstractions;
using Newtonsoft.Json.Serialization;

namespace FendaRex.Solmeza.Pages
{
    public partial class EditProfilePage : ContentPage
    {
        /// <summary>
        /// Starts as an empty record and is replaced by the server's ParticipantDetail in
        /// LoadAsync. The PAN and GST text handlers compare against this record, so before a load
        /// finishes they compare against the empty one.
        /// </summary>
        Participant participant = new Participant();
        Networking.IServicesClient servicesClient = App.servicesClient;
        /// <summary>
        /// userCountry and the other location fields hold the server's residential values, with ""
        /// standing in for null or empty. userCountry is later matched against Country.IsoCode to
        /// preselect the country.
        /// </summary>
        string bearerToken, userCountry, userState, userDistrict, userCity;
        LanguageResponse languageResponse;
        bool isProfilePictureUpdated, isPANProofUploaded, isGSTProofUploaded;
        byte[] imgByteData, panByteData, gstByteData;

        /// <summary>
        /// Runs on every appearance, so each return to the page refills all controls from the
        /// server and overwrites any unsaved edits. The token is read before LoadAsync starts.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            bearerToken = Data.userBearerToken;
            await LoadAsync();
        }

        private void Loading(bool isLoading)
        {
            ShowHideActivityIndicator(isLoading);
        }

        /// <summary>
        /// The order matters: the country list must be in CountryPicker.ItemsSource before the
        /// detail record tries to preselect a country from it. The outer catch hides the activity
        /// indicator, so a thrown exception never leaves the spinner running.
        /// </summary>
        public async Task LoadAsync()
        {
            try
            {
                // Null values from Global.userdata become "". For the firm name only a null
                // primaryOrganisation is guarded; an organisation with a null name passes that
                // null through.
                UserNameEntry.Text = (Global.userdata.username == null) ? "" : Global.userdata.username;
                FirstNameEntry.Text = (Global.userdata.firstName == null) ? "" : Global.userdata.firstName;
                LastNameEntry.Text = (Global.userdata.lastName == null) ? "" : Global.userdata.lastName;
                FirmNameEntry.Text = (Global.userdata.primaryOrganisation == null) ? "" : Global.userdata.primaryOrganisation.name;
                EmailIdEntry.Text = (Global.userdata.email == null) ? "" : Global.userdata.email;
                MobileNumberEntry.Text = (Global.userdata.mobileNumber == null) ? "" : Global.userdata.mobileNumber;
                RoleEntry.Text = (Global.userdata.primaryJobRoleDescription == null) ? "" : Global.userdata.primaryJobRoleDescription;

                ShowHideActivityIndicator(true);

                // If this call fails, CountryPicker.ItemsSource keeps its previous value, which is
                // null on a first load.
                await LoadCountriesAsync();
                var serviceResponse = await servicesClient.GetLanguagesAsync();
                // On a non-OK status, languageResponse keeps its earlier value and the language
                // pickers keep their old items.
                if (serviceResponse.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    languageResponse = JsonConvert.DeserializeObject<LanguageResponse>(serviceResponse.Content);
                    PreferredLang2Picker.ItemsSource = languageResponse.platformLanguages;
                    PreferredLang3Picker.ItemsSource = languageResponse.platformLanguages;

                }
                // The same variable is reused for each call, so the checks below refer only to the
                // user-details response.
                serviceResponse = await servicesClient.GetUserDetailsByIDAsync();
  

                if (serviceResponse != null)
                {
                    if (serviceResponse.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var participantApiResponse = JsonConvert.DeserializeObject<ParticipantApiResponse>(serviceResponse.Content);
                        // This inner try keeps a failure while filling the fields from reaching
                        // the profile-picture step. Fields set before the failure keep their new
                        // values; the rest are skipped.
                        try { 
                        participant = participantApiResponse.ParticipantDetail;
                        // Null and empty values are normalised to "", which is what the
                        // userCountry != string.Empty check below relies on.
                        userCountry = (!string.IsNullOrEmpty(participant.ResidentialCountry)) ? participant.ResidentialCountry : "";
                        userState = (!string.IsNullOrEmpty(participant.ResidentialState)) ? participant.ResidentialState : "";
                        userDistrict = (!string.IsNullOrEmpty(participant.ResidentialDistrict)) ? participant.ResidentialDistrict : "";
                        PincodeEntry.Text = (!string.IsNullOrEmpty(participant.ResidentialPostalCode)) ? participant.ResidentialPostalCode : "";
                        userCity = (!string.IsNullOrEmpty(participant.ResidentialCity)) ? participant.ResidentialCity : "";
                        Address1Entry.Text = participant.ResidentialAddress1;
                        Address2Entry.Text = participant.ResidentialAddress2;
                        Address3Entry.Text = participant.ResidentialAddress3;
                        PANCardEntry.Text = participant.PanNo;
                        PANCardProofEntry.Text = participant.PanProof;
                        SpouseNameEntry.Text = participant.SpouseName;
                        SpouseMobileEntry.Text = participant.SpouseMobileNo;
                        SpouseEmailEntry.Text = participant.SpouseEmailId;
                        
                        // Set after PANCardEntry.Text, so this overrides any state
                        // PANCardEntry_TextChanged chose when that text changed. The proof icon is
                        // enabled only when no PAN proof is stored.
                        if (string.IsNullOrEmpty(participant.PanProof))
                        {
                            PANProofIcon.IsEnabled = true;
                        }
                        else
                        {
                            PANProofIcon.IsEnabled = false;
                        }

                        // If GSTNoEntry_TextChanged is wired to this entry, it runs here with the
                        // text equal to participant.OrgGST and disables GSTProofIcon.
                        GSTNoEntry.Text = participant.OrgGST;
                        GenderPicker.SelectedItem = participant.Gender;
                        MaritalStatusPicker.SelectedItem = participant.MaritalStatus;
                        if (userCountry != string.Empty)
                        {
                            // Casts ItemsSource to List<Country>; Find returns null when no
                            // country has that IsoCode, which leaves the picker unselected. If
                            // ItemsSource is null, the call throws and the inner catch skips the
                            // language and date steps below.
                            CountryPicker.SelectedItem = ((List<Country>)CountryPicker.ItemsSource).Find(e => e.IsoCode == userCountry);
                        }
                            
                        // Matches on languageName. If both preferences name the same language,
                        // both pickers select the same item.
                        if (languageResponse != null)
                        foreach (var item in languageResponse.platformLanguages)
                        {
                            if (!string.IsNullOrEmpty(participant.PreferredLanguage2) && participant.PreferredLanguage2.Equals(item.languageName))
                            {
                                PreferredLang2Picker.SelectedItem = item;
                            }
                            if (!string.IsNullOrEmpty(participant.PreferredLanguage3) && participant.PreferredLanguage3.Equals(item.languageName))
                            {
                                PreferredLang3Picker.SelectedItem = item;
                            }
                        }
                            
                        // Parses with the en-GB culture, so the day comes first: "03/04/1990"
                        // becomes 3 April 1990. Any unparsable or null value falls back to today's
                        // date.
                        if (DateTime.TryParse(participant.DateofBirth, new System.Globalization.CultureInfo("en-GB"), System.Globalization.DateTimeStyles.AssumeLocal, out DateTime dobDate))
                            DOBEntry.Date = dobDate;
                        else
                            DOBEntry.Date = DateTime.Today;

                        // Same day-first parsing and today fallback as the date of birth, here for
                        // the spouse's date of birth.
                        if (DateTime.TryParse(participant.SpouseDob, new System.Globalization.CultureInfo("en-GB"), System.Globalization.DateTimeStyles.AssumeLocal, out DateTime sDobDate))
                            SDOBEntry.Date = sDobDate;
                        else
                            SDOBEntry.Date = DateTime.Today;

                        // Same parsing for the anniversary date. A today fallback here can later
                        // fail the married-status check in AreInputsValid, because it requires the
                        // anniversary to come after the date of birth.
                        if (DateTime.TryParse(participant.DateofAnniversary, new System.Globalization.CultureInfo("en-GB"), System.Globalization.DateTimeStyles.AssumeLocal, out DateTime doaDate))
                            DOAEntry.Date = doaDate;
                        else
                            DOAEntry.Date = DateTime.Today;

                        }
                        catch (Exception ex)
                        {
                        
                        }
                    }
                }

                // The profile picture is fetched only for the Retailer and Mechanic roles; other
                // roles keep whatever image the page already shows.
                if (Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.Retailer || Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.Mechanic)
                {
                    serviceResponse = await servicesClient.GetProfilePictureAsync();
                    if (serviceResponse != null)
                    {
                        if (serviceResponse.StatusCode == System.Net.HttpStatusCode.OK)
                        {

                            try
                            {
                                var profilePictureResponse = JsonConvert.DeserializeObject<ProfilePictureApiResponse>(serviceResponse.Content);
                                if (profilePictureResponse != null)
                                {
                                    // The path is expected to hold a data URI whose image bytes
                                    // follow a "base64," marker.
                                    var profilePicturePath = profilePictureResponse.ProfilePicturePath;
                                    if (!string.IsNullOrEmpty(profilePictureResponse.ProfilePicturePath))
                                    {
                                        // Example: "data:image/png;base64,AAAA" gives an index of
                                        // 15, and Substring(22) leaves "AAAA".
                                        int indexOfBase64 = profilePicturePath.IndexOf("base64,");
                                        profilePicturePath = profilePicturePath.Substring(indexOfBase64 + 7);

                                        if (!string.IsNullOrEmpty(profilePicturePath))
                                        {
                                            // A malformed payload makes FromBase64String throw;
                                            // the surrounding catch then leaves the image
                                            // unchanged. The factory creates a new MemoryStream
                                            // over the same bytes each time the image source is
                                            // read.
                                            byte[] profilePictureBytes = Convert.FromBase64String(profilePicturePath);
                                            ProfilePicImage.Source = ImageSource.FromStream(() => new MemoryStream(profilePictureBytes));
                                        }
                                        else
                                            ProfilePicImage.Source = ImageSource.FromFile("default_profile.png");
                                    }
                                    else
                                        ProfilePicImage.Source = ImageSource.FromFile("default_profile.png");
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }

                // Reached only when nothing above threw past the inner catches; otherwise the
                // outer catch hides the indicator.
                ShowHideActivityIndicator(false);

            }
            catch (Exception ex)
            {
              

                ShowHideActivityIndicator(false);
            }
        }

        /// <summary>
        /// Fills CountryPicker with only the countries whose IsoCode equals "IND". Any failure,
        /// including a non-OK status, leaves ItemsSource as it was.
        /// </summary>
        private async Task LoadCountriesAsync()
        {
            try
            {
                var serviceResponse = await servicesClient.GetCountriesAsync();
                if (serviceResponse != null)
                {
                    if (serviceResponse.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                    {
                        List<Country> countries = JsonConvert.DeserializeObject<List<Country>>(serviceResponse.Content);
                        CountryPicker.ItemsSource = countries.FindAll(e => e.IsoCode == "IND");
                    }
                }
            }
            catch (Exception ex)
            {
              
            }
        }

        /// <summary>
        /// Replaces both the page's bearerToken and Data.bearerToken, but only when the returned
        /// token type matches the bearer constant, compared ignoring case. Only JsonException is
        /// caught, so other exceptions, such as a null deserialised response, reach the caller.
        /// </summary>
        public async Task GetBearerTokenAsync()
        {
            var serviceResponse = await App.servicesClient.GetUserBearerTokenAsync();
            if (serviceResponse != null)
            {
                if (serviceResponse.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    try
                    {
                        var bearerTokenResponse = JsonConvert.DeserializeObject<BearerTokenResponse>(serviceResponse.Content);
                        if (bearerTokenResponse.TokenType.Equals(AppConstants.ApiConstants.TokenTypeBearer,
                            StringComparison.OrdinalIgnoreCase))
                        {
                            bearerToken = bearerTokenResponse.AccessToken;
                            Data.bearerToken = bearerTokenResponse;
                        }
                    }
                    catch (JsonException ex)
                    {
                    }
                }
            }
        }


        /// <summary>
        /// Returns true only when the first name, country, state, district, city, pincode, the
        /// first two address lines and a well-formed email are all present. For a married status it
        /// also needs an anniversary after the date of birth. Last name, PAN, GST and the spouse
        /// fields do not affect the result.
        /// </summary>
        private bool AreInputsValid()
        {
            var isValidated = false;


            // Clears the labels first so that messages from an earlier attempt do not linger after
            // a passing validation.
            HideValidityMessages();

            if (!string.IsNullOrEmpty(FirstNameEntry.Text))
            {
                    if (!string.IsNullOrEmpty(DOBEntry.Date.ToString()) && CountryPicker.SelectedIndex != -1 &&
                        StatesPicker.SelectedIndex != -1 && DistrictPicker.SelectedIndex != -1 &&
                        !string.IsNullOrEmpty(PincodeEntry.Text) && CityPicker.SelectedIndex != -1 &&
                        !string.IsNullOrEmpty(Address1Entry.Text) &&
                        !string.IsNullOrEmpty(Address2Entry.Text) && !string.IsNullOrEmpty(EmailIdEntry.Text) && Util.StringUtil.IsValidEmailID(EmailIdEntry.Text))
                    {
                    isValidated = true;

                // Indexes AppStrings.General.MaritalStatus with the picker's index, which assumes
                // the picker lists the same values in the same order.
                if (MaritalStatusPicker.SelectedIndex != -1 && AppStrings.General.MaritalStatus[MaritalStatusPicker.SelectedIndex].ToString() == "Married")
                {
                    if (string.IsNullOrEmpty(DOAEntry.Date.ToString()))
                    {
                        isValidated = false;
                    }
                }

                if (MaritalStatusPicker.SelectedIndex != -1 && AppStrings.General.MaritalStatus[MaritalStatusPicker.SelectedIndex].ToString() == "Married")
                {
                    // The comparison is >=, so an anniversary on the same day as the birth date
                    // fails: 1990-01-01 against 1990-01-01 is rejected.
                    if (DOBEntry.Date >= DOAEntry.Date)
                    {
                        isValidated = false;
                    }
                }
                    }
            }

            // Messages are shown only on failure; a passing validation leaves every label cleared
            // by HideValidityMessages.
            if (!isValidated)
            {
                ShowOrHideValidityMessages();
            }

            return isValidated;
        }


        /// <summary>
        /// Sets each field's message independently, so one call can flag several fields. It also
        /// flags cases AreInputsValid ignores: an empty or malformed PAN, a malformed spouse email
        /// and a spouse mobile that fails IsValidMobileNumber. Any exception ends the method with
        /// the labels already set kept as they are.
        /// </summary>
        private void ShowOrHideValidityMessages()
        {
            try
            {

                FirstNameValidityLabel.Text = string.IsNullOrWhiteSpace(FirstNameEntry.Text) ?
                AppStrings.MyProfile.FirstNameValidityMessage : string.Empty;

                DateofBirthValidityLabel.Text = string.IsNullOrWhiteSpace(DOAEntry.Date.ToString()) ?
                AppStrings.MyProfile.DateofBirthValidityMessage : string.Empty;

                CountryValidityLabel.Text = CountryPicker.SelectedIndex == -1 ?
                AppStrings.MyProfile.CountryValidityMessage : string.Empty;




                StateValidityLabel.Text = StatesPicker.SelectedIndex == -1 ?
                AppStrings.MyProfile.StateValidityMessage : string.Empty;

                DistrictValidityLabel.Text = DistrictPicker.SelectedIndex == -1 ?
                AppStrings.MyProfile.DistrictValidityMessage : string.Empty;

                PincodeValidityLabel.Text = string.IsNullOrWhiteSpace(PincodeEntry.Text) ?
                AppStrings.MyProfile.PincodeValidityMessage : string.Empty;

                CityValidityLabel.Text = CityPicker.SelectedIndex == -1 ?
                AppStrings.MyProfile.CityValidityMessage : string.Empty;

                Address1ValidityLabel.Text = string.IsNullOrWhiteSpace(Address1Entry.Text) ?
                AppStrings.MyProfile.Address1ValidityMessage : string.Empty;

                Address2ValidityLabel.Text = string.IsNullOrWhiteSpace(Address2Entry.Text) ?
                AppStrings.MyProfile.Address2ValidityMessage : string.Empty;

                // This first sets the email message only for empty text; the check below then
                // overwrites it for text that is present but malformed.
                EmailIdValidityLabel.Text = string.IsNullOrWhiteSpace(EmailIdEntry.Text) ?
                AppStrings.MyProfile.EmailIDValidityMessage : string.Empty;

                PANCardValidityLabel.Text = string.IsNullOrWhiteSpace(PANCardEntry.Text) ?
                AppStrings.MyProfile.PANCardValidityMessage : string.Empty;

                if (!string.IsNullOrWhiteSpace(EmailIdEntry.Text))
                {
                    if (!Util.StringUtil.IsValidEmailID(EmailIdEntry.Text))
                        EmailIdValidityLabel.Text = AppStrings.MyProfile.EmailIDValidityMessage;
                }

                if (!string.IsNullOrWhiteSpace(SpouseEmailEntry.Text))
                {
                    if (!Util.StringUtil.IsValidEmailID(SpouseEmailEntry.Text))
                        SpouseEmailValidityLabel.Text = AppStrings.MyProfile.EmailIDValidityMessage;
                }
                if (!Util.StringUtil.IsValidMobileNumber(SpouseMobileEntry.Text))
                    SpouseMobileValidityLabel.Text = "Mobile is invalid.";

                // An empty PAN was already flagged above; this adds the format check for a PAN
                // that has text.
                if (!string.IsNullOrWhiteSpace(PANCardEntry.Text))
                {
                    if (!Util.StringUtil.IsValidPANCardNumber(PANCardEntry.Text))
                        PANCardValidityLabel.Text = AppStrings.MyProfile.PANCardValidityMessage;
                }


                // The two married-status blocks repeat AreInputsValid's anniversary rules and
                // write to the same DOAValidityLabel.
                if (AppStrings.General.MaritalStatus[MaritalStatusPicker.SelectedIndex].ToString() == "Married")
                {
                    if (string.IsNullOrEmpty(DOAEntry.Date.ToString()))
                    {
                        DOAValidityLabel.Text = AppStrings.MyProfile.DateofAnnivarsaryValidityMessage;
                    }
                }

                if (AppStrings.General.MaritalStatus[MaritalStatusPicker.SelectedIndex].ToString() == "Married")
                {
                    if (DOBEntry.Date >= DOAEntry.Date)
                    {
                        DOAValidityLabel.Text = AppStrings.MyProfile.DateofAnnivarsaryValidityMessage;
                    }
                }




            }
            catch (Exception ex)
            {
              
            }
        }

        /// <summary>
        /// Clears the labels that AreInputsValid can cause to be shown. The spouse, GST and third
        /// address labels are not cleared here; they change only through their own handlers or
        /// through ShowOrHideValidityMessages.
        /// </summary>
        private void HideValidityMessages()
        {
            try
            {
                FirstNameValidityLabel.Text = string.Empty;
                LastNameValidityLabel.Text = string.Empty;
                DateofBirthValidityLabel.Text = string.Empty;
                CountryValidityLabel.Text = string.Empty;
                StateValidityLabel.Text = string.Empty;
                DistrictValidityLabel.Text = string.Empty;
                PincodeValidityLabel.Text = string.Empty;
                CityValidityLabel.Text = string.Empty;
                FirmNameValidityLabel.Text = string.Empty;
                Address1ValidityLabel.Text = string.Empty;
                Address2ValidityLabel.Text = string.Empty;
                EmailIdValidityLabel.Text = string.Empty;
                PANCardValidityLabel.Text = string.Empty;
                DOAValidityLabel.Text = string.Empty;
            }
            catch (Exception ex)
            {
               
            }
        }

        /// <summary>
        /// Drives the container's visibility and the spinner's visibility and animation from one
        /// flag, so all three always agree.
        /// </summary>
        private void ShowHideActivityIndicator(bool IsActivityIndicatorVisible)
        {
            try
            {
                indicatorLayout.IsVisible = IsActivityIndicatorVisible;
                indicator.IsVisible = IsActivityIndicatorVisible;
                indicator.IsRunning = IsActivityIndicatorVisible;
            }
            catch (Exception ex)
            {
              
            }
        }

        /// <summary>
        /// Clears this field's message as soon as the user edits it, without re-checking the new
        /// value.
        /// </summary>
        private void PincodeEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            PincodeValidityLabel.Text = string.Empty;
        }

        private void Address1Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            Address1ValidityLabel.Text = string.Empty;
        }

        private void Address2Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            Address2ValidityLabel.Text = string.Empty;
        }

        private void Address3Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            Address3ValidityLabel.Text = string.Empty;
        }

        /// <summary>
        /// Enables the PAN proof upload only while the entered PAN differs from the stored one, so
        /// a changed PAN asks for new proof and restoring the stored value disables the upload
        /// again.
        /// </summary>
        private void PANCardEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            PANCardValidityLabel.Text = string.Empty;

            if(PANCardEntry.Text != participant.PanNo)
            {
                PANProofIcon.IsEnabled = true;
            }
            else
            {
                PANProofIcon.IsEnabled = false;
            }
        }

        /// <summary>
        /// Same rule as the PAN handler, comparing the entered GST number with participant.OrgGST
        /// to enable or disable GSTProofIcon.
        /// </summary>
        private void GSTNoEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            GSTNoValidityLabel.Text = string.Empty;

            if(GSTNoEntry.Text != participant.OrgGST)
            {
                GSTProofIcon.IsEnabled = true;
            }
            else
            {
                GSTProofIcon.IsEnabled = false;
            }
        }

        private void FirstNameEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            FirstNameValidityLabel.Text = "";
        }

        private void LastNameEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            LastNameValidityLabel.Text = "";
        }

        private void SpouseNameEntry_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Re-checks the spouse mobile on every keystroke, showing the message while the text is
        /// invalid and clearing it once the text passes.
        /// </summary>
        private void SpouseMobileEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Util.StringUtil.IsValidMobileNumber(SpouseMobileEntry.Text))
                SpouseMobileValidityLabel.Text = "Mobile is invalid.";
            else
                SpouseMobileValidityLabel.Text = string.Empty;
        }

        /// <summary>
        /// Re-checks the spouse email on every change and sets the shared email validity message
        /// whenever IsValidEmailID rejects the text.
        /// </summary>
        private void SpouseEmailEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Util.StringUtil.IsValidEmailID(SpouseEmailEntry.Text))
                SpouseEmailValidityLabel.Text = AppStrings.MyProfile.EmailIDValidityMessage;
        }

        /// <summary>
        /// Picking a new anniversary date clears its message; the date rules are checked again only
        /// by the next AreInputsValid call.
        /// </summary>
        private void DOAEntry_DateSelected(object sender, DateChangedEventArgs e)
        {
            DOAValidityLabel.Text = string.Empty;
        }

        private void EmailIdEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            EmailIdValidityLabel.Text = string.Empty;
        }
    }
}
