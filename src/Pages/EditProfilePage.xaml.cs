/*
 * Fills a location hierarchy of country, state, district and city pickers on a profile editing
 * page from a web service. Each Get method builds a URL from Config, calls WebserviceUrl.CallUrl,
 * reads the whole body as JSON, and fills its list field and picker only when the array is present
 * and its count parses above zero. Each level is sorted by name and preselected with the item
 * whose ID equals the stored RID preference. Exceptions are written to debug output and swallowed.
 * CopyValues copies same-named properties from one object to another by reflection.
 */
using FendaRex.Solmeza.Helpers;
using FendaRex.Solmeza.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using ImageCircle.Forms.Plugin.Abstractions;

using Plugin.Media;
using Plugin.Media.Abstractions;


using Plugin.Permissions.Abstractions;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Multilingual;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using System.Net;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfilePage : ContentPage
    {
        bool isFormValid;



        string _idProofImageName, _gstProofImageName, _panProofImageName;



        public EditProfilePage()
        {
            // InitializeComponent has to run first because it creates GenderPicker and
            // MaritalStatusPicker from the XAML; setting ItemsSource before it would dereference
            // null fields.
            InitializeComponent();
            GenderPicker.ItemsSource = Constants.AppStrings.General.Gender;
            MaritalStatusPicker.ItemsSource = Constants.AppStrings.General.MaritalStatus;
        }

        /// <summary>
        /// Each list holds the last loaded set for its level and stays null until a response with a
        /// positive count arrives; it is then replaced by a name-sorted copy.
        /// </summary>
        IList<Country> allCountries;
        IList<States> allStates;
        /// <summary>
        /// Filled only by GetStates, in the server's order rather than the sorted order given to
        /// StatesPicker.
        /// </summary>
        ObservableCollection<String> stateNames;
        IList<Districts> allDistrict;
        IList<Cities> allCities;

        /// <summary>
        /// Despite async void there is no await, so the HTTP call and the parsing run synchronously
        /// on the caller's thread.
        /// </summary>
        private async void GetCountries()
        {
            HttpWebResponse response;
            StreamReader streamReader;
            string responseString;

            String url = Models.Config.URL + Models.Config.getCountries;

            try
            {
                // CallUrl runs before Loading(true), so the indicator covers only reading and
                // parsing; finally still hides it if CallUrl throws.
                response = WebserviceUrl.CallUrl(url);

                Loading(true);
                streamReader = new StreamReader(response.GetResponseStream());
                responseString = streamReader.ReadToEnd();
                JObject json = JObject.Parse(responseString);
                String success = json["Success"].ToObject<string>();
                String total_count = json["Countries_Count"].ToObject<string>();

                JArray jarrCountries = (JArray)json["Countries"];

                // A missing count key makes the indexer above return null and ToObject throw, and
                // a non-numeric count makes Int32.Parse throw; both land in the catch. With
                // Countries_Count "0" nothing changes, while "12" plus an array loads the list.
                if ((jarrCountries != null) && (!String.IsNullOrEmpty(total_count)) && Int32.Parse(total_count) > 0)
                {



                    // allCountries briefly holds the server order; if the array turns out empty it
                    // keeps that empty list and the picker is left untouched.
                    IList<Country> obCountries = ((JArray)json["Countries"]).ToObject<IList<Country>>();
                    allCountries = obCountries;
                    if (obCountries.Count > 0)
                    {
                        List<Country> newAllCountries = new List<Country>();

                        for (int i = 0; i < obCountries.Count; i++)
                        {
                            newAllCountries.Add(obCountries[i]);
                        }

                        // The copy exists because Sort is on List<T>, not IList<T>. String.Compare
                        // uses the current culture, so the order can differ between device
                        // languages.
                        newAllCountries.Sort((a, b) => String.Compare(a.Name_EN, b.Name_EN));

                        allCountries = newAllCountries;

                        // Preferences.Get returns 0 when RIDKey was never stored; unless some
                        // country has ID 0, FirstOrDefault yields null and the picker shows no
                        // selection.
                        var RID = Preferences.Get(Constants.AppConstants.RIDKey, default(int));
                        var userCountry = allCountries.Where(s => s.ID == RID).FirstOrDefault();

                        // ItemsSource is set before SelectedItem so that the chosen item belongs
                        // to the new source.
                        CountryPicker.ItemsSource = newAllCountries;
                        CountryPicker.SelectedItem = userCountry;
                    }

                }


            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message);

            }
            finally
            {
                // Runs on success and on failure alike, including an early throw from CallUrl.
                Loading(false);
            }

        }



        /// <summary>
        /// Uses the same request, parse and sort steps as GetCountries, but with no Loading
        /// bracket, and it also fills stateNames.
        /// </summary>
        private void GetStates(int iCountryId)
        {
            HttpWebResponse response;
            StreamReader streamReader;
            string responseString;

            // iCountryId is appended as a plain query value, so an id of 5 yields the getStates
            // path followed by ?countryID=5.
            String url = Models.Config.URL + Models.Config.getStates + "?countryID=" + iCountryId;



            try
            {
                response = WebserviceUrl.CallUrl(url);


                streamReader = new StreamReader(response.GetResponseStream());
                responseString = streamReader.ReadToEnd();
                JObject json = JObject.Parse(responseString);
                String success = json["Success"].ToObject<string>();
                String total_count = json["States_Count"].ToObject<string>();

                JArray jarrstates = (JArray)json["States"];

                if ((jarrstates != null) && (!String.IsNullOrEmpty(total_count)) && Int32.Parse(total_count) > 0)
                {



                    IList<States> obStates = ((JArray)json["States"]).ToObject<IList<States>>();
                    allStates = obStates;
                    if (obStates.Count > 0)
                    {
                        List<States> newAllStates = new List<States>();
                        stateNames = new ObservableCollection<string>();

                        for (int i = 0; i < obStates.Count; i++)
                        {
                            newAllStates.Add(obStates[i]);
                            stateNames.Add(obStates[i].Name);
                        }

                        newAllStates.Sort((a, b) => String.Compare(a.Name, b.Name));
                        allStates = newAllStates;

                        // The same RID preference value is matched against state IDs here as
                        // against country IDs in GetCountries.
                        var RID = Preferences.Get(Constants.AppConstants.RIDKey, default(int));
                        var userState = allStates.Where(s => s.ID == RID).FirstOrDefault();

                        StatesPicker.ItemsSource = newAllStates;
                        StatesPicker.SelectedItem = userState;
                    }

                }


            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message);

            }

        }

        /// <summary>
        /// Like GetCountries, it shows the loading indicator only after the response arrives and
        /// hides it in finally, whatever the outcome.
        /// </summary>
        private void GetDistricts(int iStateId)
        {
            HttpWebResponse response;
            StreamReader streamReader;
            string responseString;

            String url = Models.Config.URL + Models.Config.getDistricts + "?stateID=" + iStateId;



            try
            {
                response = WebserviceUrl.CallUrl(url);
                Loading(true);
                streamReader = new StreamReader(response.GetResponseStream());
                responseString = streamReader.ReadToEnd();
                JObject json = JObject.Parse(responseString);
                String success = json["Success"].ToObject<string>();
                String total_count = json["Districts_Count"].ToObject<string>();

                JArray jarrDistricts = (JArray)json["Districts"];

                if ((jarrDistricts != null) && (!String.IsNullOrEmpty(total_count)) && Int32.Parse(total_count) > 0)
                {



                    IList<Districts> obDistricts = ((JArray)json["Districts"]).ToObject<IList<Districts>>();
                    allDistrict = obDistricts;
                    if (obDistricts.Count > 0)
                    {
                        List<Districts> newAllDistricts = new List<Districts>();

                        for (int i = 0; i < obDistricts.Count; i++)
                        {
                            newAllDistricts.Add(obDistricts[i]);
                        }

                        newAllDistricts.Sort((a, b) => String.Compare(a.Name, b.Name));
                        allDistrict = newAllDistricts;


                        // Here ItemsSource is assigned before the RID lookup, but the selection is
                        // still applied after the source, as in the other levels.
                        DistrictPicker.ItemsSource = newAllDistricts;
                        var RID = Preferences.Get(Constants.AppConstants.RIDKey, default(int));
                        var selectedDistrict = allDistrict.Where(s => s.ID == RID).FirstOrDefault();
                        DistrictPicker.SelectedItem = selectedDistrict;
                    }

                }


            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message);

            }
            finally
            {
                Loading(false);
            }


        }

        /// <summary>
        /// Same flow as GetStates without stateNames, sorting by CityName and selecting by the RID
        /// preference.
        /// </summary>
        private void GetCities(int iDistrictId)
        {

            HttpWebResponse response;
            StreamReader streamReader;
            string responseString;

            String url = Models.Config.URL + Models.Config.getCities + "?districtID=" + iDistrictId;



            try
            {
                response = WebserviceUrl.CallUrl(url);


                streamReader = new StreamReader(response.GetResponseStream());
                responseString = streamReader.ReadToEnd();
                JObject json = JObject.Parse(responseString);
                String success = json["Success"].ToObject<string>();
                String total_count = json["Cities_Count"].ToObject<string>();

                JArray jarrCities = (JArray)json["Cities"];

                if ((jarrCities != null) && (!String.IsNullOrEmpty(total_count)) && Int32.Parse(total_count) > 0)
                {



                    IList<Cities> obCities = ((JArray)json["Cities"]).ToObject<IList<Cities>>();
                    allCities = obCities;
                    if (obCities.Count > 0)
                    {
                        List<Cities> newAllCities = new List<Cities>();

                        for (int i = 0; i < obCities.Count; i++)
                        {
                            newAllCities.Add(obCities[i]);
                        }

                        newAllCities.Sort((a, b) => String.Compare(a.CityName, b.CityName));
                        allCities = newAllCities;

                        var RID = Preferences.Get(Constants.AppConstants.RIDKey, default(int));
                        var selectedCity = allCities.Where(s => s.ID == RID).FirstOrDefault();
                        CityPicker.ItemsSource = newAllCities;
                        CityPicker.SelectedItem = selectedCity;
                    }

                }


            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message);

            }

        }

        User CurrentUser;

        Picker c2languages;
        Picker c3languages;
        /// <summary>
        /// For every public property of source, scans target's properties for the first with the
        /// same name, copies the value and stops scanning. Types are taken from the runtime
        /// objects, so the two can be unrelated classes.
        /// </summary>
        public static void CopyValues(object target, object source)
        {
            var tType = target.GetType();
            var vType = source.GetType();

            foreach (var srcProp in vType.GetProperties())
            {
                foreach (var targetProp in tType.GetProperties())
                {
                    // Matching is by name only. For example, a source with Name and Age and a
                    // target with only Name copies Name and skips Age.
                    if (srcProp.Name == targetProp.Name)
                    {
                        // A same-named property with an incompatible type, without a setter, or
                        // indexed makes this throw. Values copied before that point stay on
                        // target.
                        targetProp.SetValue(target,
                            srcProp.GetValue(source, null),
                            null);
                        break;
                    }
                }
            }
        }
    }
}
