/*
 * Handles the profile edit page's actions: saving the form, filling the cascading address pickers,
 * changing the profile picture and choosing proof documents. A proof picked in
 * UploadDocProof_Tapped is only held in memory with a flag, and UpdateButton_Clicked sends it
 * after the profile itself has been saved. The country, state and district handlers form a chain:
 * each clears the pickers below it, loads the next list from servicesClient and reselects the
 * saved name, and that selection starts the next link. The profile picture is uploaded as soon as
 * it is chosen, separately from the Update button. Activity is shown with
 * ShowHideActivityIndicator around each server call, and failures end in an alert or a message
 * label.
 */
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    public partial class EditProfilePage : ContentPage
    {
        /// <summary>
        /// Copies every input into participant, sends it with bearerToken and, on an OK reply,
        /// stores any pending PAN and GST proofs, refreshes Global.userdata and pops the page. When
        /// AreInputsValid returns false, nothing else runs and the activity indicator is never
        /// shown.
        /// </summary>
        private async void UpdateButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (AreInputsValid())
                {
                    ShowHideActivityIndicator(true);
                    participant.FirstName = FirstNameEntry.Text.Trim();
                    participant.LastName = LastNameEntry.Text.Trim();
                    participant.Email = EmailIdEntry.Text.Trim();
                    // The picker selections are cast and dereferenced without null checks. If no
                    // country, state, district or city is selected, the exception lands in the
                    // outer catch, which hides the indicator and shows the generic alert, and the
                    // profile is not sent.
                    participant.ResidentialCountry = ((Country)CountryPicker.SelectedItem).IsoCode;
                    participant.ResidentialState = ((State)StatesPicker.SelectedItem).StateName;
                    participant.StateId = ((State)StatesPicker.SelectedItem).StateID;
                    participant.ResidentialDistrict = ((District)DistrictPicker.SelectedItem).DistrictName;
                    participant.DistrictId = ((District)DistrictPicker.SelectedItem).DistrictID;
                    participant.ResidentialCity = ((City)CityPicker.SelectedItem).CityName;
                    participant.CityId = ((City)CityPicker.SelectedItem).CityID;
                    participant.ResidentialPostalCode = PincodeEntry.Text;
                    participant.ResidentialAddress1 = Address1Entry.Text;
                    participant.ResidentialAddress2 = Address2Entry.Text;
                    participant.ResidentialAddress3 = Address3Entry.Text;
                    // Dates are sent as padded day/month/year, so 5 March 1990 becomes
                    // "05/03/1990". The en-GB culture fixes the "/" separator and the Gregorian
                    // calendar whatever culture the device uses.
                    participant.DateofBirth = DOBEntry.Date.ToString("dd/MM/yyyy", new CultureInfo("en-GB"));
                    // The value sent is the AppStrings entry at the picker's index, so it matches
                    // the choice shown only while both lists share the same order. An index of -1
                    // (nothing selected) throws and reaches the outer catch.
                    participant.Gender = AppStrings.General.Gender[GenderPicker.SelectedIndex].ToString();
                    participant.MaritalStatus = AppStrings.General.MaritalStatus[MaritalStatusPicker.SelectedIndex].ToString();
                    // The anniversary date is always sent, even when DOAEntry is disabled and
                    // hidden because the marital status is not "Married".
                    participant.DateofAnniversary = DOAEntry.Date.ToString("dd/MM/yyyy", new CultureInfo("en-GB"));
                    participant.PanNo = PANCardEntry.Text;
                    participant.OrgGST = GSTNoEntry.Text;
                    participant.SpouseName = SpouseNameEntry.Text;
                    participant.SpouseDob = SDOBEntry.Date.ToString("dd/MM/yyyy", new CultureInfo("en-GB"));
                    participant.SpouseMobileNo = SpouseMobileEntry.Text;
                    participant.SpouseEmailId = SpouseEmailEntry.Text;
                    // When no second or third language is picked, participant keeps whatever value
                    // it already held for that field; the field is not cleared.
                    if (PreferredLang2Picker.SelectedItem != null)
                    {
                        participant.PreferredLanguage2 = ((Platformlanguage)PreferredLang2Picker.SelectedItem).languageName;
                    }
                    if (PreferredLang3Picker.SelectedItem != null)
                    {
                        participant.PreferredLanguage3 = ((Platformlanguage)PreferredLang3Picker.SelectedItem).languageName;
                    }
                    // serviceResponse is reused for every later call, so after the proof uploads
                    // it holds the last reply, not the reply to this update.
                    ServiceResponse serviceResponse = await servicesClient.UpdateProfile(participant, bearerToken);
                    if (serviceResponse.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        #region Upload PAN and GST Proof image

                        // Proofs are handled only once the profile update has returned OK, using
                        // the bytes and flags set by UploadDocProof_Tapped. Each proof takes two
                        // steps: first the bytes are sent and the stored fileName is read from the
                        // JSON reply, then that name is recorded.
                        if (isPANProofUploaded)
                        {
                            // proofStored becomes true only when both calls return OK and a
                            // non-empty fileName came back. A null reply, another status, or any
                            // exception leaves it false; a reply without fileName makes ToString
                            // throw, and the empty catch absorbs that.
                            bool proofStored = false;
                            try
                            {
                                serviceResponse = await App.servicesClient.UpdateUserDocProofAsync(Global.userdata.id, panByteData, "", "PAN");
                                if (serviceResponse != null)
                                {
                                    if (serviceResponse.StatusCode.Equals(HttpStatusCode.OK))
                                    {
                                        var data = JsonConvert.DeserializeObject<dynamic>(serviceResponse.Content);
                                        string fileName = data["fileName"].ToString();
                                        if (!string.IsNullOrEmpty(fileName))
                                        {
                                            serviceResponse = await App.servicesClient.UpdatePanName(Global.userdata.id, fileName);
                                            if (serviceResponse != null)
                                            {
                                                if (serviceResponse.StatusCode.Equals(HttpStatusCode.OK))
                                                {
                                                    proofStored = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                            // A failed proof shows the generic alert but does not stop the flow:
                            // the GST proof is still tried, and the success message still appears
                            // because the profile itself was saved.
                            if (!proofStored)
                            {
                                await DisplayAlert(AppStrings.General.CatchAllAlertTitle, AppStrings.General.CatchAllAlertText, AppStrings.General.CatchAllAlertButtonText);
                            }
                        }
                        if (isGSTProofUploaded)
                        {
                            bool proofStored = false;
                            try
                            {
                                serviceResponse = await App.servicesClient.UpdateUserDocProofAsync(Global.userdata.id, gstByteData, "", "GST");
                                if (serviceResponse != null)
                                {
                                    if (serviceResponse.StatusCode.Equals(HttpStatusCode.OK))
                                    {
                                        var data = JsonConvert.DeserializeObject<dynamic>(serviceResponse.Content);
                                        string fileName = data["fileName"].ToString();
                                        if (!string.IsNullOrEmpty(fileName))
                                        {
                                            // The GST name is recorded against the primary
                                            // organisation's id rather than the user id, together
                                            // with the GST number as it currently stands in
                                            // GSTNoEntry.
                                            serviceResponse = await App.servicesClient.UpdateOrgGSTName(Global.userdata.primaryOrganisation.id, GSTNoEntry.Text, fileName);
                                            if (serviceResponse != null)
                                            {
                                                if (serviceResponse.StatusCode.Equals(HttpStatusCode.OK))
                                                {
                                                    proofStored = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                            if (!proofStored)
                            {
                                await DisplayAlert(AppStrings.General.CatchAllAlertTitle, AppStrings.General.CatchAllAlertText, AppStrings.General.CatchAllAlertButtonText);
                            }
                        }
                        #endregion

                        // The success alert is awaited before the refresh, so it appears while
                        // this page is still open. Global.userdata is replaced with the server's
                        // current profile before PopAsync, so anything that reads it after the pop
                        // sees the saved data.
                        await DisplayAlert("Success", "Profile Updated Successfully", "Ok");
                        // If this fetch or its deserialisation throws, the outer catch shows the
                        // generic alert and the page stays open, even though the profile was
                        // already saved.
                        Global.userdata = JsonConvert.DeserializeObject<UserData>((await servicesClient.FetchProfileInfoAsync(bearerToken)).Content);
                        await Navigation.PopAsync();

                    }
                    else
                    {
                        await DisplayAlert(AppStrings.General.CatchAllAlertTitle, AppStrings.General.CatchAllAlertText, AppStrings.General.CatchAllAlertButtonText);
                    }
                    // Reached after both the OK and non-OK branches; in the OK case the page has
                    // already been popped by this point.
                    ShowHideActivityIndicator(false);
                }


            }
            catch (Exception ex)
            {
                ShowHideActivityIndicator(false);
                await DisplayAlert(AppStrings.General.CatchAllAlertTitle, AppStrings.General.CatchAllAlertText, AppStrings.General.CatchAllAlertButtonText);
            }
        }
        /// <summary>
        /// First link of the address chain: a country loads its states, a state loads its districts
        /// and a district loads its cities. Each handler empties every picker below it before
        /// fetching, so children of the earlier parent are no longer offered.
        /// </summary>
        private async void CountryPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Country selecteditem = (Country)((Picker)sender).SelectedItem;
                if (selecteditem != null)
                {
                    ShowHideActivityIndicator(true);
                    if (StatesPicker.ItemsSource != null)
                    {
                        StatesPicker.ItemsSource.Clear();
                    }
                    if (DistrictPicker.ItemsSource != null)
                    {
                        DistrictPicker.ItemsSource.Clear();
                    }
                    if (CityPicker.ItemsSource != null)
                    {
                        CityPicker.ItemsSource.Clear();
                    }
                    // States are requested by the country's IsoCode with the "Country" mode. A
                    // null reply or a non-OK status leaves the states picker empty without any
                    // message, and exceptions only hide the indicator.
                    ServiceResponse statesResponse = await servicesClient.GetAllStatesByCountryOrRegion(selecteditem.IsoCode, "Country");
                    if (statesResponse != null)
                    {
                        if (statesResponse.StatusCode.Equals(HttpStatusCode.OK))
                        {
                            var data = JsonConvert.DeserializeObject<dynamic>(statesResponse.Content);
                            var statelist = ((JArray)data.stateList).ToObject<List<State>>();
                            StatesPicker.ItemsSource = statelist;
                            // userState holds the saved state name. Find returns the first entry
                            // with the same StateName, or null when nothing matches, in which case
                            // nothing is selected. A match raises
                            // StatesPicker_SelectedIndexChanged, which loads the districts, so a
                            // saved address can restore all four pickers in turn.
                            if (userState != string.Empty)
                            {
                                StatesPicker.SelectedItem = statelist.Find(x => x.StateName == userState);
                            }
                        }
                    }
                    ShowHideActivityIndicator(false);
                }
            }
            catch (Exception ex)
            {
                ShowHideActivityIndicator(false);
            }
        }
        private async void StatesPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Same pattern as the country handler, one level down: it is keyed by StateID and
                // clears only the district and city pickers.
                State selecteditem = (State)((Picker)sender).SelectedItem;
                if (selecteditem != null)
                {
                    ShowHideActivityIndicator(true);
                    if (DistrictPicker.ItemsSource != null)
                    {
                        DistrictPicker.ItemsSource.Clear();
                    }
                    if (CityPicker.ItemsSource != null)
                    {
                        CityPicker.ItemsSource.Clear();
                    }
                    ServiceResponse districtsResponse = await servicesClient.GetAllDistrictByState(selecteditem.StateID);
                    if (districtsResponse != null)
                    {
                        if (districtsResponse.StatusCode.Equals(HttpStatusCode.OK))
                        {
                            var data = JsonConvert.DeserializeObject<dynamic>(districtsResponse.Content);
                            var districtlist = ((JArray)data.districtList).ToObject<List<District>>();
                            DistrictPicker.ItemsSource = districtlist;
                            // A match here raises DistrictPicker_SelectedIndexChanged, which in
                            // turn loads and reselects the city.
                            if (userDistrict != string.Empty)
                            {
                                DistrictPicker.SelectedItem = districtlist.Find(x => x.DistrictName == userDistrict);
                            }
                        }
                    }
                    ShowHideActivityIndicator(false);
                }
            }
            catch (Exception ex)
            {
                ShowHideActivityIndicator(false);
            }
        }
        private async void DistrictPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Last link of the chain, keyed by DistrictID; it clears and refills only the city
                // picker.
                District selecteditem = (District)((Picker)sender).SelectedItem;
                if (selecteditem != null)
                {
                    ShowHideActivityIndicator(true);
                    if (CityPicker.ItemsSource != null)
                    {
                        CityPicker.ItemsSource.Clear();
                    }
                    ServiceResponse response = await servicesClient.GetAllCitiesByDistrict(selecteditem.DistrictID);
                    if (response != null)
                    {
                        if (response.StatusCode.Equals(HttpStatusCode.OK))
                        {
                            var data = JsonConvert.DeserializeObject<dynamic>(response.Content);
                            var citylist = ((JArray)data.cityList).ToObject<List<City>>();
                            CityPicker.ItemsSource = citylist;
                            // userCity is tested against null rather than string.Empty, so an
                            // empty name still runs Find, which then matches only a city whose
                            // name is empty.
                            if (userCity != null)
                            {
                                CityPicker.SelectedItem = citylist.Find(x => x.CityName == userCity);
                            }
                        }
                    }
                    ShowHideActivityIndicator(false);
                }
            }
            catch (Exception ex)
            {
                ShowHideActivityIndicator(false);
            }
        }
        /// <summary>
        /// Enables and shows the anniversary date only for the item whose text is exactly
        /// "Married"; every other choice hides it. The handler expects a selected item, because
        /// ToString is called on SelectedItem directly.
        /// </summary>
        private void MaritalStatusPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selectedmaritalstatus = ((Picker)sender).SelectedItem.ToString();
            if (selectedmaritalstatus == "Married")
            {
                DOAEntry.IsEnabled = true;
                DOALayout.IsVisible = true;
            }
            else
            {
                DOAEntry.IsEnabled = false;
                DOALayout.IsVisible = false;
            }
        }
        /// <summary>
        /// Changes the profile picture at once, without waiting for the Update button. After the
        /// permission and capability checks, the user can take, choose or remove a picture; the new
        /// bytes (or null, to remove) are uploaded and the result is shown in an alert.
        /// </summary>
        private async void AddProfilePicButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Reset so that a true value left from an earlier tap cannot send this tap into
                // the removal branch when nothing is picked.
                isProfilePictureUpdated = false;
                #region Check Permissions

                if ((await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera)) != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera });
                    if (results[Permission.Camera] != PermissionStatus.Granted)
                    {
                        await DisplayAlert("Permissions Denied", "Unable to take photos.", "OK");
                        return;
                    }
                }
                // Unlike a camera denial, a photos denial also opens the app's settings page.
                if ((await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos)) != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Photos });
                    if (results[Permission.Photos] != PermissionStatus.Granted)
                    {
                        await DisplayAlert("Permissions Denied", "Unable to store photos.", "OK");
                        CrossPermissions.Current.OpenAppSettings();
                        return;
                    }
                }

                #endregion
                // All three capabilities are required, even when the user only wants to pick from
                // the library.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported || !CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayAlert("No Camera", "No camera avaialble.", "OK");
                    return;
                }
                // Choosing Cancel, dismissing the sheet, or backing out of the camera or the
                // gallery leaves photo null and the flag false, so neither branch below runs.
                var action = await DisplayActionSheet("Add/Update Profile Picture", "Cancel", null, "Take Photo", "Choose from Library", "Remove Profile Picture");
                MediaFile photo = null;

                if (action == "Take Photo")
                {
                    // PhotoSize.Small asks the plugin to shrink the image and CompressionQuality
                    // sets the JPEG quality to 75. The library path uses the same two settings.
                    photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        PhotoSize = PhotoSize.Small,
                        CompressionQuality = 75,
                    });
                }
                else if (action == "Choose from Library")
                {
                    photo = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                    {
                        PhotoSize = PhotoSize.Small,
                        CompressionQuality = 75

                    });
                }
                else if (action == "Remove Profile Picture")
                {
                    photo = null;
                    isProfilePictureUpdated = true;
                    
                }
                if (photo != null)
                {
                    isProfilePictureUpdated = true; // the lambda below runs only when the image is drawn, after the check
                    // The image control reads its own stream through this factory; the upload
                    // below opens a second stream with another GetStream call.
                    ProfilePicImage.Source = ImageSource.FromStream(() =>
                    {
                        isProfilePictureUpdated = true;
                        return photo.GetStream();
                    });
                    ProfilePicImage.Aspect = Aspect.AspectFit;
                    if (isProfilePictureUpdated)
                    {
                        try
                        {
                            ShowHideActivityIndicator(true);
                            // The whole photo is copied into memory, and imgByteData keeps those
                            // bytes in the field after the handler returns.
                            MemoryStream ms = new MemoryStream();
                            photo.GetStream().CopyTo(ms);
                            imgByteData = ms.ToArray();
                            // The indicator is hidden straight after the call, so the alerts below
                            // appear without it.
                            ServiceResponse response = await App.servicesClient.UpdateProfilePictureAsync(participant.UserId, imgByteData, bearerToken);
                            
                            ShowHideActivityIndicator(false);
                            if (response != null)
                            {
                                if (response.StatusCode.Equals(HttpStatusCode.OK))
                                {
                                    await DisplayAlert("Success", "Profile Picture Updated successfully", "OK");
                                }
                                else
                                {
                                    await DisplayAlert("Failure", "Profile Picture updation failed", "OK");
                                }
                            }
                            else
                            {
                                await DisplayAlert("Failure", "Profile Picture updation failed", "OK");
                            }
                            photo.Dispose();
                        }
                        catch (Exception ex)
                        {
                            ShowHideActivityIndicator(false);
                            await DisplayAlert("Failure", "Profile Picture updation failed", "OK");
                        }
                    }
                }
                else if (photo == null && isProfilePictureUpdated)
                {
                    try
                    {
                        ShowHideActivityIndicator(true);
                        
                        ServiceResponse response = await App.servicesClient.UpdateProfilePictureAsync(participant.UserId, null, bearerToken);
                        ShowHideActivityIndicator(false);
                        if (response != null)
                        {
                            if (response.StatusCode.Equals(HttpStatusCode.OK))
                            {
                                ProfilePicImage.Source = ImageSource.FromFile("default_profile.png");
                                await DisplayAlert("Success", "Profile Picture Updated successfully", "OK");
                            }
                            else
                            {
                                await DisplayAlert("Failure", "Profile Picture updation failed", "OK");
                            }
                        }
                        else
                        {
                            await DisplayAlert("Failure", "Profile Picture updation failed", "OK");
                        }
                    }
                    catch (Exception ex)
                    {
                        ShowHideActivityIndicator(false);
                        await DisplayAlert("Failure", "Profile Picture updation failed", "OK");
                    }
                }

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Intentionally empty: the chosen languages are read only when saving, in
        /// UpdateButton_Clicked.
        /// </summary>
        private void PreferredLang2Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        private void PreferredLang3Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Calling Focus on a picker opens its selection list, so tapping the surrounding layout
        /// works like tapping the picker. The tap handlers below follow the same pattern.
        /// </summary>
        private void CountryPickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            CountryPicker.Focus();
        }
        private void StatesPickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            StatesPicker.Focus();
        }
        private void DistrictPickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            DistrictPicker.Focus();
        }
        private void CityPickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            CityPicker.Focus();
        }
        private void GenderPickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            GenderPicker.Focus();
        }
        private void MaritalStatusPickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            MaritalStatusPicker.Focus();
        }
        private void PreferredLang2PickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            PreferredLang2Picker.Focus();
        }
        private void PreferredLang3PickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            PreferredLang3Picker.Focus();
        }
        /// <summary>
        /// Focus moves input to the pincode entry and brings up the keyboard.
        /// </summary>
        private void PincodeTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            PincodeEntry.Focus();
        }

        /// <summary>
        /// Lets the user choose a proof file for "PAN" or "GST", taken from the tap's
        /// CommandParameter, and checks its type and size. An accepted file's bytes go into
        /// panByteData or gstByteData and its flag is set; nothing is sent until
        /// UpdateButton_Clicked saves the profile.
        /// </summary>
        private async void UploadDocProof_Tapped(object sender, EventArgs e)
        {
            try
            {
                var tappedevent = ((TappedEventArgs)e);
                string DocumentType = tappedevent.Parameter.ToString();
                // Only the photos permission is checked; a denial opens the app's settings page
                // and stops the handler.
                if ((await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos)) != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Photos });
                    if (results[Permission.Photos] != PermissionStatus.Granted)
                    {
                        await DisplayAlert("Permissions Denied", "Unable to store files.", "OK");
                        CrossPermissions.Current.OpenAppSettings();
                        return;
                    }
                }

                // A null file means the picker was cancelled, and nothing changes.
                var file = await CrossFilePicker.Current.PickFile();
                if (file != null)
                {
                    string fileNameEXT, fileNameEXT_2, fileNameEXT_3, fileNameEXT4;

                    fileNameEXT = "jpg";
                    fileNameEXT_2 = "png";
                    fileNameEXT_3 = "pdf";
                    fileNameEXT4 = "jpeg";
                    // Extensions are matched as case-insensitive suffixes without a dot:
                    // "Scan.PDF" and "photo.jpeg" pass, while "card.gif" falls to the type message
                    // below.
                    if (file.FileName.EndsWith(fileNameEXT, StringComparison.OrdinalIgnoreCase) || file.FileName.EndsWith(fileNameEXT_2, StringComparison.OrdinalIgnoreCase) || file.FileName.EndsWith(fileNameEXT_3, StringComparison.OrdinalIgnoreCase) || file.FileName.EndsWith(fileNameEXT4, StringComparison.OrdinalIgnoreCase))
                    {
                        MemoryStream ms = new MemoryStream();
                        file.GetStream().CopyTo(ms);
                        // The whole file is copied before it is measured. Up to 2,000,000 bytes is
                        // accepted, so 2,000,000 passes and 2,000,001 gets the size message.
                        if ((ms.Length <= 2000000))
                        {
                            // Clearing the label removes an earlier size or type message, and the
                            // entry shows the chosen file name. A later pick of the same type
                            // replaces the held bytes.
                            if (DocumentType == "PAN")
                            {
                                PANProofValidityLabel.Text = "";
                                PANCardProofEntry.Text = file.FileName;
                                panByteData = ms.ToArray();
                                isPANProofUploaded = true;
                            }
                            else if (DocumentType == "GST")
                            {
                                GSTProofValidityLabel.Text = "";
                                GSTProofEntry.Text = file.FileName;
                                gstByteData = ms.ToArray();
                                isGSTProofUploaded = true;

                            }
                            file.Dispose();
                        }
                        else
                        {
                            // Any type other than "GST" gets the size message on the PAN label.
                            // The type branch below does the opposite: anything other than "PAN"
                            // gets the message on the GST label.
                            if (DocumentType == "GST")
                            {
                                GSTProofValidityLabel.Text = "Proof size should be less than 2mb";
                            }
                            else
                            {
                                PANProofValidityLabel.Text = "Proof size should be less than 2mb";
                            }
                        }
                    }
                    else
                    {
                        if (DocumentType == "PAN")
                        {
                            PANProofValidityLabel.Text = "Proof can be either a pdf file or jpg image";
                        }
                        else
                        {
                            GSTProofValidityLabel.Text = "GST proof can be either a pdf file or jpg image";
                        }

                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns the accepted file types in each platform's format: MIME types on Android, the
        /// generic image identifier on iOS, and null on any other platform, where fileTypes keeps
        /// its initial value.
        /// </summary>
        private string[] GetFileTypes()
        {
            try
            {
                string[] fileTypes = null;
                if (Device.RuntimePlatform == Device.Android)
                {
                    // Only PNG and JPEG MIME types are listed for Android; PDF is not among them.
                    fileTypes = new string[] { "image/png", "image/jpeg" };
                }
                if (Device.RuntimePlatform == Device.iOS)
                {
                    fileTypes = new string[] { "public.image" };
                }
                return fileTypes;
            }
            catch (Exception ex)
            {
              
            }
            return null;
        }
    }
}
