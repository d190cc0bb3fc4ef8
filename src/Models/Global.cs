/*
 * Holds app-wide static state that pages share: user data, points, display lists, paging counts,
 * languages and the chosen culture. Translate looks up a resource string by key in the embedded
 * AppResources set. It uses ChangedCulture when that is set and the plugin's current culture
 * otherwise, and falls back to the key itself. Two small classes sit beside it: default claim
 * filter settings covering the past year, and a claim status name and display pair.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Text;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Helpers;
using Microcharts;
using Microcharts.Forms;
using Newtonsoft.Json;
using Plugin.Multilingual;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FendaRex.Solmeza.Models
{
    public class ClaimFormFilterSettings
    {
        public DateTime StartDate;
        public DateTime EndDate;
        public string ClaimStatus;
        public string ValueFilter;

        /// <summary>
        /// Defaults to the year ending today, with both ends at midnight, status "any" and no text
        /// filter. AddYears(-1) on 29 February gives 28 February of the year before.
        /// </summary>
        public ClaimFormFilterSettings()
        {
            DateTime today = DateTime.Today;
            DateTime yearBefore = today.AddYears(-1);
            StartDate = yearBefore;
            EndDate = today;
            ClaimStatus = AppStrings.ClaimForm.ClaimStatusAny_ForDisplay;
            ValueFilter = string.Empty;
        }
    }

    public class ClaimStatus
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Index is text, and neither constructor sets it.
        /// </summary>
        public string Index { get; set; }

        public ClaimStatus()
        {
        }

        /// <summary>
        /// Index is left null.
        /// </summary>
        public ClaimStatus(string name, string dispName)
        {
            this.Name = name;
            this.DisplayName = dispName;
        }
    }


    public class Global
    {
        public static string password { get; set; }
        public static string ClaimFormsTotalNumberOfItems { get; set; }
        public static int ClaimFormsTotalNumberOfItemsPerPage { get; set; }
        public static int MyAwardsTotalNumberOfItemsPerPage { get; set; }
        public static string MyAwardsTotalNumberOfItems { get; set; }
        public static UserData userdata = new UserData();
        public static ObservableCollection<LeagueItem> leagueDisplayModel { get; set; }
        public static ObservableCollection<Models.Sale> claimFormsDisplayModel { get; set; }
        public static IList<MyAwardsSale> myAwardsDisplayModel { get; set; }
        public static Points points { get; set; } = new Points();

        public static ObservableCollection<Platformlanguage> AppLanguages { get; set; }

        public static string defaultPlatformLanguage { get; set; }

        public static string ChangedCulture { get; set; }

        public Global()
        {

        }

        private const string ResourceId = "FendaRex.Solmeza.AppResources";
        /// <summary>
        /// Lazy builds the ResourceManager only on the first Translate call. It reads the
        /// AppResources set from the assembly that holds TranslateExtension.
        /// </summary>
        static readonly Lazy<System.Resources.ResourceManager> resmgr = new Lazy<System.Resources.ResourceManager>(
            () => new System.Resources.ResourceManager(ResourceId, IntrospectionExtensions.GetTypeInfo(typeof(TranslateExtension)).Assembly));

        public static String Translate(string sourceText)
        {
            string localString;

            // An empty string counts as unset here, the same as null.
            if (string.IsNullOrEmpty(Global.ChangedCulture))
            {
                CultureInfo curCulture = CrossMultilingual.Current.CurrentCultureInfo;
                localString = resmgr.Value.GetString(sourceText, curCulture);
            }
            else
            {
                // new CultureInfo throws CultureNotFoundException for a name .NET does not
                // recognise, and nothing here catches it.
                CultureInfo curCulture = new CultureInfo(Global.ChangedCulture);
                localString = resmgr.Value.GetString(sourceText, curCulture);
            }

            // GetString returns null for a missing key, so the key itself comes back. For example,
            // Translate("Hello") gives "Hello" when no entry exists.
            if (string.IsNullOrEmpty(localString))
                localString = sourceText;

            return localString;
        }
    }
}
