/*
 * Keeps an unfinished registration form as a draft in SecureStorage and drives the cascading
 * country, state, district and city pickers from server lookups. OnDisappearing writes the page
 * model's fields under keys equal to their property names, and LoadUnsubmittedData reads them back
 * with the same keys; picker handlers in both parts of the class also write their own keys as the
 * user chooses. State, district and city are stored as list indices, so a saved district or city
 * can only be applied after its list has arrived. The loader therefore sets one-shot flags, and
 * the state and district handlers apply the stored index when their lookup completes and then
 * clear the flag. All of this shares the page's pageModel instance and servicesClient.
 */
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.PageModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    public partial class RegistrationPage : ContentPage
    {
        /// <summary>
        /// Saves the draft each time the page leaves the screen. Text fields are written only when
        /// non-null, so a field that is now null keeps its previously stored value. Gender is
        /// skipped at -1, while the picker indices and dates are always written, including -1 for
        /// no selection. Role, MaritalStatus and IdentityType are not written here; their picker
        /// handlers store them when they change. Any exception ends the sequence silently, so every
        /// key after the failing one keeps its older value.
        /// </summary>
        protected override async void OnDisappearing()
        {
            try
            {
                if (pageModel.FirstName != null)
                    await SecureStorage.SetAsync(nameof(pageModel.FirstName), pageModel.FirstName);

                if (pageModel.LastName != null)
                    await SecureStorage.SetAsync(nameof(pageModel.LastName), pageModel.LastName);

                if (pageModel.MobileNumber != null)
                    await SecureStorage.SetAsync(nameof(pageModel.MobileNumber), pageModel.MobileNumber);

                if (pageModel.FirmName != null)
                    await SecureStorage.SetAsync(nameof(pageModel.FirmName), pageModel.FirmName);

                if (pageModel.EmailID != null)
                    await SecureStorage.SetAsync(nameof(pageModel.EmailID), pageModel.EmailID);

                if (pageModel.Address1 != null)
                    await SecureStorage.SetAsync(nameof(pageModel.Address1), pageModel.Address1);

                if (pageModel.Address2 != null)
                    await SecureStorage.SetAsync(nameof(pageModel.Address2), pageModel.Address2);

                if (pageModel.Address3 != null)
                    await SecureStorage.SetAsync(nameof(pageModel.Address3), pageModel.Address3);

                if (pageModel.Pincode != null)
                    await SecureStorage.SetAsync(nameof(pageModel.Pincode), pageModel.Pincode);

                if (pageModel.SAddress1 != null)
                    await SecureStorage.SetAsync(nameof(pageModel.SAddress1), pageModel.SAddress1);

                if (pageModel.SAddress2 != null)
                    await SecureStorage.SetAsync(nameof(pageModel.SAddress2), pageModel.SAddress2);

                if (pageModel.SAddress3 != null)
                    await SecureStorage.SetAsync(nameof(pageModel.SAddress3), pageModel.SAddress3);

                if (pageModel.SPincode != null)
                    await SecureStorage.SetAsync(nameof(pageModel.SPincode), pageModel.SPincode);

                if (pageModel.SMobile != null)
                    await SecureStorage.SetAsync(nameof(pageModel.SMobile), pageModel.SMobile);

                if (pageModel.SEmailID != null)
                    await SecureStorage.SetAsync(nameof(pageModel.SEmailID), pageModel.SEmailID);

                if (pageModel.PANCard != null)
                    await SecureStorage.SetAsync(nameof(pageModel.PANCard), pageModel.PANCard);

                // -1 is the no-selection value, so an unchosen gender leaves any earlier stored
                // gender in place.
                if (pageModel.Gender != -1)
                    await SecureStorage.SetAsync(nameof(pageModel.Gender), pageModel.Gender.ToString());

                // Written even when it is -1; LoadUnsubmittedData then restores -1, meaning no
                // state is selected.
                await SecureStorage.SetAsync(nameof(pageModel.State), pageModel.State.ToString());

                await SecureStorage.SetAsync(nameof(pageModel.District), pageModel.District.ToString());

                await SecureStorage.SetAsync(nameof(pageModel.City), pageModel.City.ToString());

                await SecureStorage.SetAsync(nameof(pageModel.SState), pageModel.SState.ToString());

                await SecureStorage.SetAsync(nameof(pageModel.SDistrict), pageModel.SDistrict.ToString());

                await SecureStorage.SetAsync(nameof(pageModel.SCity), pageModel.SCity.ToString());

                // ToString here and Convert.ToDateTime in LoadUnsubmittedData both use the current
                // culture, so the stored text parses back as long as the culture is the same at
                // save and load.
                await SecureStorage.SetAsync(nameof(pageModel.DateofBirth), pageModel.DateofBirth.ToString());

                await SecureStorage.SetAsync(nameof(pageModel.DateofAnniversary), pageModel.DateofAnniversary.ToString());

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Restores the draft into pageModel. Each key is read once to test for null and again to
        /// take the value; a missing key leaves the model's current value untouched. Numbers are
        /// parsed with Convert.ToInt32 and dates with Convert.ToDateTime, so text that does not
        /// parse throws, the catch swallows it, and every field after that point stays unrestored.
        /// </summary>
        private async System.Threading.Tasks.Task LoadUnsubmittedData()
        {
            try
            {
                // Makes the next firm-name text change only clear its validity message instead of
                // running firm-name validation; see EntryFirmname_TextChanged.
                IsFirstLoad = true;

                if (await SecureStorage.GetAsync(nameof(pageModel.FirstName)) != null)
                    pageModel.FirstName = await SecureStorage.GetAsync(nameof(pageModel.FirstName));

                if (await SecureStorage.GetAsync(nameof(pageModel.LastName)) != null)
                    pageModel.LastName = await SecureStorage.GetAsync(nameof(pageModel.LastName));

                if (await SecureStorage.GetAsync(nameof(pageModel.MobileNumber)) != null)
                    pageModel.MobileNumber = await SecureStorage.GetAsync(nameof(pageModel.MobileNumber));

                if (await SecureStorage.GetAsync(nameof(pageModel.FirmName)) != null)
                    pageModel.FirmName = await SecureStorage.GetAsync(nameof(pageModel.FirmName));

                if (await SecureStorage.GetAsync(nameof(pageModel.EmailID)) != null)
                    pageModel.EmailID = await SecureStorage.GetAsync(nameof(pageModel.EmailID));

                if (await SecureStorage.GetAsync(nameof(pageModel.Address1)) != null)
                    pageModel.Address1 = await SecureStorage.GetAsync(nameof(pageModel.Address1));

                if (await SecureStorage.GetAsync(nameof(pageModel.Address2)) != null)
                    pageModel.Address2 = await SecureStorage.GetAsync(nameof(pageModel.Address2));

                if (await SecureStorage.GetAsync(nameof(pageModel.Address3)) != null)
                    pageModel.Address3 = await SecureStorage.GetAsync(nameof(pageModel.Address3));

                if (await SecureStorage.GetAsync(nameof(pageModel.Pincode)) != null)
                    pageModel.Pincode = await SecureStorage.GetAsync(nameof(pageModel.Pincode));

                if (await SecureStorage.GetAsync(nameof(pageModel.SAddress1)) != null)
                    pageModel.SAddress1 = await SecureStorage.GetAsync(nameof(pageModel.SAddress1));

                if (await SecureStorage.GetAsync(nameof(pageModel.SAddress2)) != null)
                    pageModel.SAddress2 = await SecureStorage.GetAsync(nameof(pageModel.SAddress2));

                if (await SecureStorage.GetAsync(nameof(pageModel.SAddress3)) != null)
                    pageModel.SAddress3 = await SecureStorage.GetAsync(nameof(pageModel.SAddress3));

                if (await SecureStorage.GetAsync(nameof(pageModel.SPincode)) != null)
                    pageModel.SPincode = await SecureStorage.GetAsync(nameof(pageModel.SPincode));

                if (await SecureStorage.GetAsync(nameof(pageModel.SMobile)) != null)
                    pageModel.SMobile = await SecureStorage.GetAsync(nameof(pageModel.SMobile));

                if (await SecureStorage.GetAsync(nameof(pageModel.SEmailID)) != null)
                    pageModel.SEmailID = await SecureStorage.GetAsync(nameof(pageModel.SEmailID));

                if (await SecureStorage.GetAsync(nameof(pageModel.PANCard)) != null)
                    pageModel.PANCard = await SecureStorage.GetAsync(nameof(pageModel.PANCard));

                // Role is stored by JobRolePicker_SelectedIndexChanged as the picker index, so the
                // restored number selects the same position in the job role list.
                if (await SecureStorage.GetAsync(nameof(pageModel.Role)) != null)
                {
                    string RoleID = await SecureStorage.GetAsync(nameof(pageModel.Role));
                    pageModel.Role = Convert.ToInt32(RoleID);
                }

                if (await SecureStorage.GetAsync(nameof(pageModel.MaritalStatus)) != null)
                {
                    string MStatus = await SecureStorage.GetAsync(nameof(pageModel.MaritalStatus));
                    pageModel.MaritalStatus = Convert.ToInt32(MStatus);
                }

                if (await SecureStorage.GetAsync(nameof(pageModel.Gender)) != null)
                {
                    string GenderId = await SecureStorage.GetAsync(nameof(pageModel.Gender));
                    pageModel.Gender = Convert.ToInt32(GenderId);
                }

                if (await SecureStorage.GetAsync(nameof(pageModel.DateofBirth)) != null)
                {
                    string DOB = await SecureStorage.GetAsync(nameof(pageModel.DateofBirth));
                    pageModel.DateofBirth = Convert.ToDateTime(DOB);
                }

                if (await SecureStorage.GetAsync(nameof(pageModel.DateofAnniversary)) != null)
                {
                    string DOA = await SecureStorage.GetAsync(nameof(pageModel.DateofAnniversary));
                    pageModel.DateofAnniversary = Convert.ToDateTime(DOA);
                }

                // The state index is restored directly, unlike district and city below, because
                // the state list is the top of the cascade.
                if (await SecureStorage.GetAsync(nameof(pageModel.State)) != null)
                {
                    string StateID = await SecureStorage.GetAsync(nameof(pageModel.State));
                    pageModel.State = Convert.ToInt32(StateID);
                }


                // District and City are indices into lists that do not exist yet, so only flags
                // are set here. StatesPicker_SelectedIndexChanged and
                // DistrictPicker_SelectedIndexChanged read the stored values after their lists
                // load and clear the flags, so each restore happens once.
                if (await SecureStorage.GetAsync(nameof(pageModel.District)) != null)
                    IsLoadFromUnsubmittedDataDistrict = true;

                if (await SecureStorage.GetAsync(nameof(pageModel.City)) != null)
                {
                    IsLoadFromUnsubmittedDataCity = true;
                }


                if (await SecureStorage.GetAsync(nameof(pageModel.SState)) != null)
                {
                    string SStateID = await SecureStorage.GetAsync(nameof(pageModel.SState));
                    pageModel.SState = Convert.ToInt32(SStateID);
                }

                // The same deferral for the shop address; the flags are consumed by
                // SStatesPicker_SelectedIndexChanged and SDistrictPicker_SelectedIndexChanged.
                if (await SecureStorage.GetAsync(nameof(pageModel.SDistrict)) != null)
                    IsLoadFromUnsubmittedDataShopDistrict = true;

                if (await SecureStorage.GetAsync(nameof(pageModel.SCity)) != null)
                {
                    IsLoadFromUnsubmittedDataShopCity = true;
                }

                // The stored text is the picker's SelectedIndex written by
                // IdentityTypePicker_SelectedIndexChanged, parsed back to the same index.
                if (await SecureStorage.GetAsync(nameof(pageModel.IdentityType)) != null)
                {
                    string Identitytype = await SecureStorage.GetAsync(nameof(pageModel.IdentityType));
                    pageModel.IdentityType = Convert.ToInt32(Identitytype);
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Drives the page model's busy flag. The lookup handlers set it true before a request and
        /// false afterwards, and also reset it in their catch blocks so a failed request does not
        /// leave it on.
        /// </summary>
        private void ShowHideActivityIndicator(Boolean IsActivityIndicatorVisible)
        {
            try
            {
                pageModel.IsRegistrationInProgress = IsActivityIndicatorVisible;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Fetches job roles only while the list is still null, so appearing again after a
        /// successful load reuses it. A null response or a non-OK status leaves the list null, and
        /// the next OnAppearing tries again.
        /// </summary>
        private async System.Threading.Tasks.Task LoadJobRolesAsync()
        {
            try
            {
                if (pageModel.JobRolesList == null)
                {
                    ServiceResponse responseJobRoles = await servicesClient.GetAllJobRolesAsync();

                    if (responseJobRoles != null)
                    {
                        if (responseJobRoles.StatusCode.Equals(HttpStatusCode.OK))
                        {
                            // The response body is deserialized as a list of JobRole, and that
                            // same list instance becomes the picker's items.
                            pageModel.JobRolesList = JsonConvert.DeserializeObject<List<JobRole>>(responseJobRoles.Content);

                            //Adding to Picker
                            JobRolePicker.ItemsSource = pageModel.JobRolesList;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Requests organisations on every call without checking for an existing list, and replaces
        /// FirmnameList only on an OK response.
        /// </summary>
        private async System.Threading.Tasks.Task LoadOrganisationAsync()
        {
            try
            {

                ServiceResponse responseFirmnames = await servicesClient.GetOnlineOrganizations();


                if (responseFirmnames != null)
                {
                    if(responseFirmnames.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        pageModel.FirmnameList = JsonConvert.DeserializeObject<List<Organisation>>(responseFirmnames.Content);

                    }
                }


            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// Loads countries once and narrows both the personal and shop country lists to the entry
        /// whose IsoCode is "IND". Setting SelectedItem on each picker raises its
        /// SelectedIndexChanged handler, which fetches the states. If no "IND" entry exists, Find
        /// returns null, the pickers stay empty and the handlers return without requesting states.
        /// </summary>
        private async System.Threading.Tasks.Task LoadCountriesAsync()
        {
            try
            {
                if (pageModel.CountryList == null)
                {

                    ServiceResponse responseCountries = await servicesClient.GetCountriesAsync();


                    if (responseCountries != null)
                    {
                        if (responseCountries.StatusCode.Equals(HttpStatusCode.OK))
                        {
                            pageModel.CountryList = JsonConvert.DeserializeObject<List<Country>>(responseCountries.Content);

                            //Getting India to Picker
                            CountryPicker.ItemsSource = pageModel.CountryList.FindAll(e => e.IsoCode == "IND");
                            CountryPicker.SelectedItem = pageModel.CountryList.Find(e => e.IsoCode == "IND");
                            // The model list is narrowed after the picker was given its own
                            // filtered result, so pageModel.CountryList and
                            // CountryPicker.ItemsSource are separate lists holding the same
                            // entries.
                            pageModel.CountryList = pageModel.CountryList.FindAll(e => e.IsoCode == "IND");

                            // Deserialized a second time so the shop country list is a separate
                            // object from the personal one.
                            pageModel.SCountryList = JsonConvert.DeserializeObject<List<Country>>(responseCountries.Content);

                            //Getting India to Picker
                            pageModel.SCountryList = pageModel.SCountryList.FindAll(e => e.IsoCode == "IND");
                            SCountryPicker.ItemsSource = pageModel.SCountryList.FindAll(e => e.IsoCode == "IND");
                            SCountryPicker.SelectedItem = pageModel.SCountryList.Find(e => e.IsoCode == "IND");
                        }
                    }
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Reloads the state lists whenever a country is selected. Clearing each ItemsSource also
        /// empties the list held in pageModel, because the pickers were given those same instances.
        /// The states request is made with "IND" and "Country" whatever entry was selected. One
        /// response fills two separate lists, one for the personal state picker and one for the
        /// shop state picker.
        /// </summary>
        private async void CountryPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Picker picker = (Picker)sender;

                Country selectedCountry = (Country)picker.SelectedItem;

                if (selectedCountry != null)
                {
                    ShowHideActivityIndicator(true);

                    //Clear States, District and City Picker
                    if (StatesPicker.ItemsSource != null)
                        StatesPicker.ItemsSource.Clear();

                    if (DistrictPicker.ItemsSource != null)
                        DistrictPicker.ItemsSource.Clear();

                    if (CityPicker.ItemsSource != null)
                        CityPicker.ItemsSource.Clear();


                    ServiceResponse responseStates = await servicesClient.GetAllStatesByCountryOrRegion("IND", "Country");


                    if (responseStates != null)
                    {
                        if (responseStates.StatusCode.Equals(HttpStatusCode.OK))
                        {
                            // The body is an object whose stateList array holds the states.
                            // ToObject is called twice so the two pickers get independent lists.
                            dynamic dynObj = JsonConvert.DeserializeObject(responseStates.Content);
                            pageModel.StatesList = ((JArray)dynObj.stateList).ToObject<List<State>>();

                            pageModel.SStatesList = ((JArray)dynObj.stateList).ToObject<List<State>>();

                            StatesPicker.ItemsSource = pageModel.StatesList;
                            SStatesPicker.ItemsSource = pageModel.SStatesList;

                            // Mirrors the personal state picker's current selection onto the shop
                            // state picker.
                            SStatesPicker.SelectedItem = StatesPicker.SelectedItem;
                        }
                    }

                    //This Activity indicator in page
                    ShowHideActivityIndicator(false);
                    pageModel.CountryValidityMessage = string.Empty;

                }
            }
            catch (Exception)
            {
                ShowHideActivityIndicator(false);
            }
        }

        /// <summary>
        /// Reloads districts for the chosen state. District and City are reset to -1 only when
        /// their pickers already had items. The state index is saved so the draft follows the
        /// user's choice, and the city picker stays disabled until a district is chosen.
        /// </summary>
        private async void StatesPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Picker picker = (Picker)sender;

                State selectedState = (State)picker.SelectedItem;

                if (selectedState != null)
                {
                    ShowHideActivityIndicator(true);

                    //Clear District and City Picker
                    if (DistrictPicker.ItemsSource != null)
                    {
                        DistrictPicker.ItemsSource.Clear();

                        pageModel.District = -1;
                    }

                    if (CityPicker.ItemsSource != null)
                    {

                        CityPicker.ItemsSource.Clear();

                        pageModel.City = -1;
                    }

                    // Keeps the stored State key in step with the selection; -1 is not written
                    // here.
                    if (pageModel.State != -1)
                        await SecureStorage.SetAsync(nameof(pageModel.State), pageModel.State.ToString());

                    ServiceResponse responseDistricts = await servicesClient.GetAllDistrictByState(selectedState.StateID);


                    if (responseDistricts != null)
                    {
                        if (responseDistricts.StatusCode.Equals(HttpStatusCode.OK))
                        {
                            // The body is an object whose districtList array holds the districts
                            // for selectedState.StateID.
                            dynamic dynObj = JsonConvert.DeserializeObject(responseDistricts.Content);
                            pageModel.DistrictList = ((JArray)dynObj.districtList).ToObject<List<District>>();

                            DistrictPicker.ItemsSource = pageModel.DistrictList;

                            //Disable City
                            CityPicker.IsEnabled = false;

                            // Draft restore: the stored district index is applied to the fresh
                            // list only while IsLoadFromUnsubmittedDataDistrict is set, and the
                            // flag is then cleared. For example, a stored "2" sets District to 2,
                            // the third district of this state. Later state changes find the flag
                            // false and leave District at -1.
                            if (await SecureStorage.GetAsync(nameof(pageModel.District)) != null)
                            {
                                string districtIndex = await SecureStorage.GetAsync(nameof(pageModel.District));

                                if (IsLoadFromUnsubmittedDataDistrict)
                                {
                                    pageModel.District = Convert.ToInt32(districtIndex);
                                    IsLoadFromUnsubmittedDataDistrict = false;
                                }
                            }
                        }
                    }

                    //This Activity indicator in page
                    ShowHideActivityIndicator(false);
                    pageModel.StateValidityMessage = string.Empty;

                }
            }
            catch (Exception)
            {
                ShowHideActivityIndicator(false);
            }
        }

        /// <summary>
        /// Reloads cities for the chosen district. City is reset to -1 only when its picker already
        /// had items, and the district index is saved. The city picker is enabled again once the
        /// list arrives. A stored city index is applied once while IsLoadFromUnsubmittedDataCity is
        /// set.
        /// </summary>
        private async void DistrictPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Picker picker = (Picker)sender;

                District selectedDistrict = (District)picker.SelectedItem;

                if (selectedDistrict != null)
                {
                    ShowHideActivityIndicator(true);

                    //Clear City Picker
                    if (CityPicker.ItemsSource != null)
                    {
                        CityPicker.ItemsSource.Clear();

                        pageModel.City = -1;
                    }
                    if (pageModel.District != -1)
                        await SecureStorage.SetAsync(nameof(pageModel.District), pageModel.District.ToString());



                    ServiceResponse responseCities = await servicesClient.GetAllCitiesByDistrict(selectedDistrict.DistrictID);


                    if (responseCities != null)
                    {
                        if (responseCities.StatusCode.Equals(HttpStatusCode.OK))
                        {
                            // The body is an object whose cityList array holds the cities for
                            // selectedDistrict.DistrictID.
                            dynamic dynObj = JsonConvert.DeserializeObject(responseCities.Content);
                            pageModel.CityList = ((JArray)dynObj.cityList).ToObject<List<City>>();
                            CityPicker.ItemsSource = pageModel.CityList;

                            //Enable City
                            CityPicker.IsEnabled = true;
                            if (await SecureStorage.GetAsync(nameof(pageModel.City)) != null)
                            {
                                string cityIndex = await SecureStorage.GetAsync(nameof(pageModel.City));
                                if (IsLoadFromUnsubmittedDataCity)
                                {
                                    pageModel.City = Convert.ToInt32(cityIndex);
                                    IsLoadFromUnsubmittedDataCity = false;
                                }
                            }
                        }
                    }

                    //This Activity indicator in page
                    ShowHideActivityIndicator(false);
                    pageModel.DistrictValidityMessage = string.Empty;

                }
            }
            catch (Exception)
            {
                ShowHideActivityIndicator(false);
            }
        }
        /// <summary>
        /// Stores the model's current marital status index, except -1, before inspecting the
        /// picker. The anniversary entry and its layout are shown only when the selected text is
        /// exactly "Married", which must match an entry of AppStrings.General.MaritalStatus.
        /// </summary>
        private async void MaritalStatusPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pageModel.MaritalStatus != -1)
                await SecureStorage.SetAsync(nameof(pageModel.MaritalStatus), pageModel.MaritalStatus.ToString());

            Picker picker = (Picker)sender;
            if (picker.SelectedItem != null)
            {
                if (picker.SelectedItem.ToString() == "Married")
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
        }

        /// <summary>
        /// Each tap gesture forwards to Focus so tapping the surrounding layout opens its picker.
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

        /// <summary>
        /// Opens only once a district is chosen, matching the city picker staying disabled until
        /// that district's cities load.
        /// </summary>
        private void CityPickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (pageModel.District != -1)
                CityPicker.Focus();
        }

        private void GenderPickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            GenderPicker.Focus();
        }
        private void MaritalStatusTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            MaritalStatusPicker.Focus();
        }

        private void FirmnamePickerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }
    }
}
