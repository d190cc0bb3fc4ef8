/*
 * Code-behind of the registration form. The constructor fills the fixed gender, marital status and
 * identity type pickers, and OnAppearing loads job roles and countries and then restores the saved
 * draft, in that order. Handlers clear each field's validity message as the user edits, store
 * picker indices in SecureStorage under the keys the draft loader reads, ask the server whether a
 * mobile number or email is already registered, and capture an identity proof photo into the page
 * model. A custom checkbox copies the personal address and its lookup lists into the shop address
 * section. While the copied shop selection still matches the personal one, the shop pickers skip
 * their server lookups.
 */
using Acr.UserDialogs;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.PageModels;
using FendaRex.Solmeza.Util;
using FreshMvvm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Multilingual;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    public partial class RegistrationPage : ContentPage
    {
        /// <summary>
        /// Shared with the draft and lookup code of the class. It must be assigned before the page
        /// appears, because the handlers dereference it without a null check.
        /// </summary>
        public RegistrationPageModel pageModel;
        /// <summary>
        /// Application-wide client used for every lookup and uniqueness request on this page.
        /// </summary>
        Networking.IServicesClient servicesClient = App.servicesClient;
        /// <summary>
        /// IsFirstLoad lets the first firm-name text change after loading only clear its message.
        /// The four IsLoadFromUnsubmittedData flags are set by LoadUnsubmittedData, and each is
        /// consumed once by the picker handler that applies a stored district or city index.
        /// CheckBoxClickedStatus tracks the custom same-as-user-details checkbox.
        /// </summary>
        bool IsFirstLoad = true, IsLoadFromUnsubmittedDataCity, IsLoadFromUnsubmittedDataDistrict, IsLoadFromUnsubmittedDataShopCity, IsLoadFromUnsubmittedDataShopDistrict, CheckBoxClickedStatus;

        public RegistrationPage()
        {
            InitializeComponent();
            // These pickers list fixed strings, so the marital status and identity type handlers
            // compare against display text that must match these entries exactly.
            GenderPicker.ItemsSource = AppStrings.General.Gender;
            MaritalStatusPicker.ItemsSource = AppStrings.General.MaritalStatus;
            IdentityTypePicker.ItemsSource = AppStrings.General.IdentityType;
        }

        /// <summary>
        /// The two loaders are awaited before LoadUnsubmittedData, so the job role and country
        /// lists are requested before the restored Role and State indices are applied. The states
        /// themselves arrive through the country picker's handler, which is not awaited here.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await LoadJobRolesAsync();
            await LoadCountriesAsync();
            await LoadUnsubmittedData();
        }

        /// <summary>
        /// Clears the role message and stores the index under "Role", the same key as
        /// nameof(pageModel.Role) that LoadUnsubmittedData reads. -1 (no selection) is not stored.
        /// </summary>
        private async void JobRolePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            pageModel.RoleValidityMessage = string.Empty;

            if (pageModel.Role != -1)
            {
                await SecureStorage.SetAsync("Role", pageModel.Role.ToString()); 
            }
        }

        private void FirstNameEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            pageModel.FirstNameValidityMessage = string.Empty;
        }

        private void LastNameEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            pageModel.LastNameValidityMessage = string.Empty;
        }

        /// <summary>
        /// Checks uniqueness only when exactly 10 characters are entered, so each edit that lands
        /// on length 10 sends one request. A BadRequest status marks the number as taken, and any
        /// other status leaves the message cleared. A null response is treated as no connection,
        /// and the alert is posted to the main thread.
        /// </summary>
        private async void MobileNumberEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            pageModel.MobileNumberValidityMessage = string.Empty;

            if (MobileNumberEntry.Text != null && MobileNumberEntry.Text.Length == 10)
            {
                ServiceResponse responseService = await servicesClient.CheckUniqueMobileNumberAsync(MobileNumberEntry.Text);

                if (responseService != null)
                {
                    if (responseService.StatusCode == HttpStatusCode.BadRequest)
                    {
                        pageModel.MobileNumberValidityMessage = "Mobile number is already exists.";
                    }
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlert(AppStrings.General.NotConnectedAlertTitle, AppStrings.General.NotConnectedAlertText, AppStrings.General.NotConnectedAlertButtonText);
                    });
                }
            }
        }

        private void Address1Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            pageModel.Address1ValidityMessage = string.Empty;
        }

        private void Address2Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            pageModel.Address2ValidityMessage = string.Empty;
        }

        private void EmailIDEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            pageModel.EmailIDValidityMessage = string.Empty;
            
        }
        
        /// <summary>
        /// Enables the proof upload icon once the field holds non-blank text; this handler never
        /// disables it again.
        /// </summary>
        private void PANCardEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            pageModel.PANCardValidityMessage = string.Empty;

            if (PANCardEntry.Text != null && PANCardEntry.Text.Trim().Length > 0)
            {
                PANProofIcon.IsEnabled = true;
            }
        }

        /// <summary>
        /// Captures an identity proof image. Camera permission is checked before storage
        /// permission, and a storage refusal also opens the app settings. The camera, take-photo
        /// and pick-photo capabilities are all required, even when the user will pick from the
        /// library. The tap gesture's parameter names the document, and only "PAN" stores the
        /// image; in either case the validity message is cleared and the media file disposed.
        /// </summary>
        private async void UploadPANCardProof_Tapped(object sender, EventArgs e)
        {

            try
            {
                TappedEventArgs evnt = (TappedEventArgs)e;
                
                string DocumentType = evnt.Parameter.ToString();

                
                if (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera) != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
                    // The request result is keyed by permission; anything other than Granted stops
                    // here without showing the action sheet.
                    if (results[Permission.Camera] != PermissionStatus.Granted)
                    {
                        await DisplayAlert("Permissions Denied", "Unable to take photos.", "OK");
                        return;
                    }
                }

                if (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage) != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                    if (results[Permission.Storage] != PermissionStatus.Granted)
                    {
                        await DisplayAlert("Permissions Denied", "Unable to store files.", "OK");

                        //Permission Denied, So open Settings
                        CrossPermissions.Current.OpenAppSettings();

                        return;
                    }
                }

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported || !CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayAlert("No Camera", "No camera avaialble.", "OK");
                    return;
                }

                var action = await DisplayActionSheet("Upload Identity Proof", "Cancel", null, "Take Photo", "Choose from Library");
                MediaFile file = null;
                // Cancel, or dismissing the sheet, matches neither branch and leaves file null, so
                // nothing below runs.
                if (action == "Take Photo")
                {

                    // Both sources use PhotoSize.Small with quality 75, so the stored bytes are
                    // the reduced image rather than the full-size original.
                    file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {                        
                        PhotoSize = PhotoSize.Small,
                        CompressionQuality = 75,
                    });




                }
                else if (action == "Choose from Library")
                {
                    file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                    {
                        PhotoSize = PhotoSize.Small,
                        CompressionQuality = 75,
                    });
                }

                if (file != null)
                {
                    // The whole image is copied into memory so its bytes stay on the model after
                    // the media file is disposed.
                    MemoryStream ms = new MemoryStream();
                    file.GetStream().CopyTo(ms);

                    if(DocumentType == "PAN")
                    {
                        // Keeps the text after the last slash, so "/storage/Pictures/IMG_1.jpg"
                        // gives "IMG_1.jpg". A path with no slash gives LastIndexOf -1 and the
                        // whole path.
                        string PANFileName = file.Path.Substring(file.Path.LastIndexOf("/") + 1);

                        PANProofValidityLabel.Text = "";

                        PANCardProofEntry.Text = PANFileName;

                        pageModel.PANByteData = ms.ToArray();
                        pageModel.IsPANProofUploaded = true;                    
                    }

                    pageModel.PANProofValidityMessage = string.Empty;
                    file.Dispose();
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// "City" matches nameof(pageModel.City) read by the draft code. -1 is not written, so a
        /// city reset by a state or district change leaves the last stored index.
        /// </summary>
        private async void CityPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            pageModel.CityValidityMessage = string.Empty;

            if (pageModel.City != -1)
            {
                await SecureStorage.SetAsync("City", pageModel.City.ToString()); 
            }
        }

        private void FirmnamePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            pageModel.FirmNameValidityMessage = string.Empty;
        }

        private void PincodeEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            pageModel.PincodeValidityMessage = string.Empty;
        }



        private void IdentityTypePickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            IdentityTypePicker.Focus();
        }

        /// <summary>
        /// Switches the form to the chosen identity type. The attachment section is shown and the
        /// model marked as having a type before the selection is checked. The selected index is
        /// stored under "IdentityType", which LoadUnsubmittedData parses back into
        /// pageModel.IdentityType. Display text that matches none of the three branches changes
        /// only the flags above.
        /// </summary>
        private async void IdentityTypePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            stkAttachmentProof.IsVisible = true;
            pageModel.IdentityTypeSelected = true;
                    pageModel.IdentityTypeValidityMessage = string.Empty;


            var picker = sender as Picker;
            if (picker.SelectedItem != null)
            {
                string selectedItem = picker.SelectedItem.ToString();


                await SecureStorage.SetAsync("IdentityType", picker.SelectedIndex.ToString());
                // The PANCard field holds the number for whichever identity type is chosen. Each
                // branch therefore relabels it, sets the proof file name, blanks the number fields
                // of the other types, and shows a required message if the shared number is still
                // empty.
                if (selectedItem == "Aadhar Card")
                {
                    PANCardPromptLabel.Text = "Aadhar Card";
                    lblIdentityTypeExample.Text = "Eg. 123456781234";
                    PANProofPromptLabel.Text = "Aadhar Proof";
                                        pageModel.AadharNo = "Aadhar Card";
                    pageModel.UploadProofFileName = "aadhaar";
                    pageModel.DrivingNo = string.Empty;


                    if (string.IsNullOrEmpty(pageModel.PANCard))
                    {
                        pageModel.PANCardValidityMessage = "Aadhar card number is required.";
                    }
                    else
                    {
                        pageModel.PANCardValidityMessage = string.Empty;
                    }
                }
                else if (selectedItem == "Driving License")
                {
                    PANCardPromptLabel.Text = "Driving License";
                    lblIdentityTypeExample.Text = "Eg. MH1234567890123";
                    PANProofPromptLabel.Text = "Driving License Proof";

                                        pageModel.DrivingNo = "Driving License";
                    pageModel.UploadProofFileName = "drivingLiecence";

                    pageModel.AadharNo = string.Empty;


                    if (string.IsNullOrEmpty(pageModel.PANCard))
                    {
                        pageModel.PANCardValidityMessage = "Driving License number is required.";
                    }
                    else
                    {
                        pageModel.PANCardValidityMessage = string.Empty;
                    }
                }
                else if (selectedItem == "PAN Number")
                {
                    PANCardPromptLabel.Text = "PAN Number";
                    lblIdentityTypeExample.Text = "Eg. CWTPD2323Q";
                    PANProofPromptLabel.Text = "PAN Proof";

                                        pageModel.UploadProofFileName = "pan";

                    pageModel.DrivingNo = string.Empty;
                    pageModel.AadharNo = string.Empty;



                    if (string.IsNullOrEmpty(pageModel.PANCard))
                    {
                        pageModel.PANCardValidityMessage = "PAN number is required.";
                    }
                    else
                    {
                        pageModel.PANCardValidityMessage = string.Empty;
                    }
                }
            }

        }
        /// <summary>
        /// Opens the registration information popup. PushAsync is not awaited, so the handler
        /// returns before the popup finishes appearing.
        /// </summary>
        private void Help_Activated(object sender, EventArgs e)   {
            RegistrationInfoPage regInfo = new RegistrationInfoPage();
            PopupNavigation.Instance.PushAsync(regInfo);
        }


        #region Shop Address


        private void SAddress1Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            pageModel.SAddress1ValidityMessage = string.Empty;
        }

        private void SAddress2Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            pageModel.SAddress2ValidityMessage = string.Empty;
        }

        /// <summary>
        /// Rebuilds the shop state list for a newly selected shop country, clearing the shop state,
        /// district and city items first. Like the personal handler, it requests states for "IND"
        /// by country.
        /// </summary>
        private async void SCountryPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Country selectedCountry = (Country)((Picker)sender).SelectedItem;
                if (selectedCountry != null)
                {
                    ShowHideActivityIndicator(true);

                    // Clear the other Pickers
                    if (SStatesPicker.ItemsSource != null)
                    {
                        SStatesPicker.ItemsSource.Clear();
                    }

                    if (SDistrictPicker.ItemsSource != null)
                    {
                        SDistrictPicker.ItemsSource.Clear();
                    }

                    if (SCityPicker.ItemsSource != null)
                    {
                        SCityPicker.ItemsSource.Clear();
                    }           


                    // Only SStatesList is replaced here, so the personal state list is left as it
                    // was.
                    ServiceResponse responseService = await servicesClient.GetAllStatesByCountryOrRegion("IND", "Country");
                    if (responseService != null)
                    {
                        if (responseService.StatusCode.Equals(HttpStatusCode.OK))
                        {
                            dynamic responseObject = JsonConvert.DeserializeObject(responseService.Content);

                            pageModel.SStatesList = ((JArray)responseObject.stateList).ToObject<List<State>>();
                            SStatesPicker.ItemsSource = pageModel.SStatesList;
                        }
                    }

                    // Hide Loading
                    ShowHideActivityIndicator(false);
                                    pageModel.CountryValidityMessage = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Hide Loading
                ShowHideActivityIndicator(false);
            }
        }

        private void SCountryPickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            SCountryPicker.Focus();
        }

        /// <summary>
        /// A shop state change normally clears the shop district and city, saves the index and
        /// loads that state's districts. When same-as-user-details is on and the chosen shop state
        /// has the same name as the personal one, it only saves the index and returns. This keeps
        /// the district and city copied by ValidateUserdetails from being cleared by a reload.
        /// </summary>
        private async void SStatesPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (pageModel.SState != -1)
                {
                    //For Returning State if Same as User Details is Checked and SelectedIndex is same
                    if (pageModel.IsSameAsUserDetails && pageModel.SStatesList[pageModel.SState].StateName == pageModel.StatesList[pageModel.State].StateName)
                    {
                        pageModel.SStateValidityMessage = string.Empty;
                        if (pageModel.SState != -1)
                        {
                            await SecureStorage.SetAsync("SState", pageModel.SState.ToString()); 
                        }

                        return;
                    }

                    Picker picker = (Picker)sender;


                    State selectedState = (State)picker.SelectedItem;
                    if (selectedState != null)
                    {
                        ShowHideActivityIndicator(true); // Show Loading

                        // Clear the other Pickers
                        if (SDistrictPicker.ItemsSource != null)
                        {
                            SDistrictPicker.ItemsSource.Clear();
                            pageModel.SDistrict = -1;
                        }

                        if (SCityPicker.ItemsSource != null)
                        {
                            SCityPicker.ItemsSource.Clear();
                            pageModel.SCity = -1;
                        }

                        if (pageModel.SState != -1)
                        {
                            await SecureStorage.SetAsync("SState", pageModel.SState.ToString()); 
                        }

                        ServiceResponse responseService = await servicesClient.GetAllDistrictByState(selectedState.StateID);
                        if (responseService != null)
                        {
                            if (responseService.StatusCode.Equals(HttpStatusCode.OK))
                            {
                                dynamic responseObject = JsonConvert.DeserializeObject(responseService.Content);

                                pageModel.SDistrictList = ((JArray)responseObject.districtList).ToObject<List<District>>();
                                SDistrictPicker.ItemsSource = pageModel.SDistrictList;
 
                                SCityPicker.IsEnabled = false;

                                // One-time draft restore of the shop district: the stored index
                                // applies only while IsLoadFromUnsubmittedDataShopDistrict is set,
                                // and the flag is then cleared.
                                if (await SecureStorage.GetAsync("SDistrict") != null)
                                {
                                    string sDistrict = await SecureStorage.GetAsync("SDistrict");

                                    if (IsLoadFromUnsubmittedDataShopDistrict)
                                    { 
                                        pageModel.SDistrict = Convert.ToInt32(sDistrict);
                                        IsLoadFromUnsubmittedDataShopDistrict = false;
                                    }
                                }
                            }
                        }

                        ShowHideActivityIndicator(false); // Hide Loading
                        pageModel.SStateValidityMessage = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowHideActivityIndicator(false);
            }
        }

        private void SStatesPickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            SStatesPicker.Focus();
        }

        /// <summary>
        /// Mirrors SStatesPicker_SelectedIndexChanged one level down. A copied district whose name
        /// matches the personal one is only saved. Otherwise the shop city is cleared, the district
        /// saved, its cities loaded, and the city picker enabled.
        /// </summary>
        private async void SDistrictPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (pageModel.SDistrict != -1)
                {
                    //For Returning District if same as User Details is Checked and SelectedIndex is same
                    if (pageModel.IsSameAsUserDetails && pageModel.SDistrictList[pageModel.SDistrict].DistrictName == pageModel.DistrictList[pageModel.District].DistrictName)
                    {
                        pageModel.SDistrictValidityMessage = string.Empty;
                        if (pageModel.SDistrict != -1)
                        {
                            await SecureStorage.SetAsync("SDistrict", pageModel.SDistrict.ToString()); 
                        }

                        return;
                    }

                    Picker picker = (Picker)sender;


                    District selectedDistrict = (District)picker.SelectedItem;
                    if (selectedDistrict != null)
                    {
                        ShowHideActivityIndicator(true); // Show Loading

                        // Clear the another Pickers
                        if (SCityPicker.ItemsSource != null)
                        {
                            SCityPicker.ItemsSource.Clear();
                            pageModel.SCity = -1;
                        }
                        if (pageModel.SDistrict != -1)
                        {
                            await SecureStorage.SetAsync("SDistrict", pageModel.SDistrict.ToString()); 
                        }
                        ServiceResponse responseService = await servicesClient.GetAllCitiesByDistrict(selectedDistrict.DistrictID);
                        if (responseService != null)
                        {
                            if (responseService.StatusCode.Equals(HttpStatusCode.OK))
                            {
                                dynamic responseObject = JsonConvert.DeserializeObject(responseService.Content);
                                pageModel.SCityList = ((JArray)responseObject.cityList).ToObject<List<City>>();
                                SCityPicker.ItemsSource = pageModel.SCityList;
                                SCityPicker.IsEnabled = true;
                                // One-time draft restore of the shop city under
                                // IsLoadFromUnsubmittedDataShopCity, as for the personal city.
                                if (await SecureStorage.GetAsync("SCity") != null)
                                {
                                    string sCity = await SecureStorage.GetAsync("SCity");

                                    if (IsLoadFromUnsubmittedDataShopCity)
                                    {
                                        pageModel.SCity = Convert.ToInt32(sCity);
                                        IsLoadFromUnsubmittedDataShopCity = false;
                                    }
                                }
                            }
                        }

                        ShowHideActivityIndicator(false); // Hide Loading
                        pageModel.SDistrictValidityMessage = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowHideActivityIndicator(false);
            }
        }

        private void SDistrictPickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            SDistrictPicker.Focus();
        }

        /// <summary>
        /// "SCity" is the key LoadUnsubmittedData tests and SDistrictPicker_SelectedIndexChanged
        /// reads back; -1 is not written.
        /// </summary>
        private async void SCityPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            pageModel.SCityValidityMessage = string.Empty;

            if (pageModel.SCity != -1)
            {
                await SecureStorage.SetAsync("SCity", pageModel.SCity.ToString()); 
            }
        }

        private void SCityPickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Opens only after a shop district is chosen, matching the shop city picker staying
            // disabled until its cities load.
            if (pageModel.SDistrict != -1)
            {
                SCityPicker.Focus();
            }
        }

        private void SPincodeEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            pageModel.SPincodeValidityMessage = string.Empty;
        }


        private void SEmailIDEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            pageModel.SEmailIDValidityMessage = string.Empty;
        }

        private void SMobileNumberEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            pageModel.SMobileNumberValidityMessage = string.Empty;
        }
        #endregion

        /// <summary>
        /// The first text change after a draft load only clears the message, and every later change
        /// runs the page model's firm-name validation. In both cases the shop name label mirrors
        /// the current FirmName.
        /// </summary>
        private void EntryFirmname_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (IsFirstLoad)
            {
                IsFirstLoad = false;
                pageModel.FirmNameValidityMessage = string.Empty;
            }
            else
            {
                pageModel.DisplayingfirmnameErrorMessage(pageModel.FirmName);
            }
            ShopNamevalueLabel.Text = pageModel.FirmName;
        }

        private void JobRoleTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            JobRolePicker.Focus();
        }

        /// <summary>
        /// Flips the checkbox state. Turning it on goes through ValidateUserdetails, which may turn
        /// it straight back off. Turning it off clears the message and the whole shop address.
        /// </summary>
        private void CheckBoxTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            CheckBoxClickedStatus = !CheckBoxClickedStatus;

            if (CheckBoxClickedStatus)
            {
                ValidateUserdetails();
                return;
            }
            else
            {
                CheckBoxClickedStatus = false;
                pageModel.SameAsUserDetailsValidityMessage = string.Empty;

                pageModel.IsSameAsUserDetails = false;
                imgCheckBox.Source = "unchecked.png";
                ClearShopAddress();
            }
        }

        /// <summary>
        /// Copies the personal address into the shop section when the page model accepts the user
        /// details. Otherwise it shows the message, unchecks the box and clears the shop address.
        /// </summary>
        private void ValidateUserdetails()
        {
            if (pageModel.ValidateUserdetails())
            {
                CheckBoxClickedStatus = true;
                pageModel.IsSameAsUserDetails = true;
                imgCheckBox.Source = "checked.png";
                pageModel.SameAsUserDetailsValidityMessage = string.Empty;

                // New lists are built so that clearing a shop picker's ItemsSource later empties
                // only the copy, not the personal lists that the pickers share with pageModel.
                pageModel.SStatesList= new List<State>(pageModel.StatesList);
                pageModel.SDistrictList = new List<District>(pageModel.DistrictList);
                pageModel.SCityList = new List<City>(pageModel.CityList);
                SStatesPicker.ItemsSource = pageModel.SStatesList;
                SDistrictPicker.ItemsSource = pageModel.SDistrictList;
                SCityPicker.ItemsSource = pageModel.SCityList;
                // The indices are set after the copied lists are in place, so each index points to
                // the same entry as in the personal list. The shop handlers then see matching
                // names and return early instead of reloading.
                pageModel.SState = pageModel.State;
                pageModel.SDistrict = pageModel.District;
                pageModel.SCity = pageModel.City;
                pageModel.SPincode = pageModel.Pincode;
                pageModel.SAddress1 = pageModel.Address1;
                pageModel.SAddress2 = pageModel.Address2;
                pageModel.SAddress3 = pageModel.Address3;
            }
            else
            {
                CheckBoxClickedStatus = false;
                pageModel.SameAsUserDetailsValidityMessage = "Please Enter valid User Details.";

                pageModel.IsSameAsUserDetails = false;
                imgCheckBox.Source = "unchecked.png";
                ClearShopAddress();
            }
        }

        /// <summary>
        /// -1 is the no-selection index used throughout. Shop mobile and email are cleared too,
        /// even though ValidateUserdetails does not copy them.
        /// </summary>
        private void ClearShopAddress()
        {
            pageModel.SState = -1;
            pageModel.SDistrict = -1;
            pageModel.SCity = -1;
            pageModel.SPincode = string.Empty;
            pageModel.SMobile = string.Empty;
            pageModel.SEmailID = string.Empty;
            pageModel.SAddress1 = string.Empty;
            pageModel.SAddress2 = string.Empty;
            pageModel.SAddress3 = string.Empty;
        }

        /// <summary>
        /// Checks the email format locally first and asks the server only when the format is valid;
        /// the uniqueness request passes the email with the other three values empty. A BadRequest
        /// body is read as ValidateErrorResponse, and the taken-email message is set only when its
        /// email-exists entry is present. Any other status leaves the message unchanged.
        /// </summary>
        private async void Email_Unfocused(object sender, FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(pageModel.EmailID))
            {
                if (!StringUtil.IsValidEmailID(pageModel.EmailID))
                {
                    pageModel.EmailIDValidityMessage = AppResources.InvalidEmailID;
                }
                else
                {
                    ServiceResponse responseService = await App.servicesClient.CheckUniqueDataAsync(pageModel.EmailID, "", "", "");

                    if (responseService != null)
                    {
                        if (responseService != null)
                        {
                            if (responseService.StatusCode.Equals(HttpStatusCode.BadRequest))
                            {
                                ValidateErrorResponse errorResponse = JsonConvert.DeserializeObject<ValidateErrorResponse>(responseService.Content);
                                if (errorResponse.ModelState.participantRegistrationFormErrorEmailExist != null)
                                {
                                    pageModel.EmailIDValidityMessage = "Email is already exists.";
                                }
                            }
                        }
                    }
                }                
            }
        }

        /// <summary>
        /// Checks the shop email format only; no server uniqueness request is made for it.
        /// </summary>
        private void SEmail_Unfocused(object sender, FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(pageModel.SEmailID))
            {
                if (!StringUtil.IsValidEmailID(pageModel.SEmailID))
                {
                    pageModel.SEmailIDValidityMessage = AppResources.InvalidEmailID;
                }
            }
        }

    }
}
