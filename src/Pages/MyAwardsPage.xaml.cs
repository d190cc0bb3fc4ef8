/*
 * Shows a list of MyAwardsSale items fetched through App.servicesClient, with the page acting as
 * its own binding source and raising change notifications for the visibility flags. The
 * constructor either shows the passed-in model at once or, when only a guid is given, shows a
 * fetching message over an empty model; in both cases it then starts a filtered fetch on a
 * background task. A MessagingCenter subscription refetches whenever a MyAwardsFilterPage sends
 * the filters-updated message. Fetch results replace model.ListData, and the UI changes are
 * marshalled to the main thread, where Sales is rebuilt from the model. Scrolling to the last row
 * requests a larger page, using the counts kept in Global.
 */
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Models;
using FreshMvvm;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    [XamlFilePath("Pages\\MyAwardsPage.xaml")]
    public partial class MyAwardsPage : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Identifier that becomes model.Id when the page is opened without a model, so the server
        /// request still has an id.
        /// </summary>
        private string guid;
        /// <summary>
        /// Source of the Id sent to the server and of the items shown; each successful fetch
        /// overwrites its ListData.
        /// </summary>
        private MyAwardsListDisplayModel model;

        private Grid ProgressUI;
        private Grid ErrorUI;
        private Grid DataUI;
        private ListView SalesListView;
        private Grid indicatorLayout;
        private ActivityIndicator indicator;

        public MyAwardsPage(string _guid, MyAwardsListDisplayModel _myAwardsListModel)
        {
            InitializeComponent();
            Title = AppStrings.MyAwards.PageTitle;
            guid = _guid;
            model = _myAwardsListModel;

            // Bindings in the XAML resolve against this page's own properties, which is why the
            // page implements INotifyPropertyChanged.
            BindingContext = this;

            // Any filter change refetches using the saved preferences in Data.MyAwardsFilterPrefs,
            // not values carried by the sender.
            MessagingCenter.Subscribe<MyAwardsFilterPage>(this, AppConstants.MessageType.MyAwardsFiltersUpdated, async (MyAwardsFilterPage sender) =>
            {
                await TryGetFilteredDataAsync(Data.MyAwardsFilterPrefs);
            });

            // if network op is pending on this view, show data fetch message with new filtered search data
            if (!string.IsNullOrWhiteSpace(guid) && (model == null))
            {
                // A guid without a model means there is nothing to show yet, so the fetching
                // message is shown over an empty list.
                ShowDataFetchMessageAndTryGetFilteredData();
            }
            else
            {
                // PopulateData reads model.ListData.Items, so this branch needs a non-null model
                // with a non-null ListData and Items.
                ShowDataUIAndPopulateData();
                // try to get the filtered data from the server based off of the user's saved filter preferences
                Task.Run(async () => { await TryGetFilteredDataAsync(Data.MyAwardsFilterPrefs); });
            }
        }

        protected override async void OnAppearing()
        {
        }

        /// <summary>
        /// Also used by Retry, so it discards any earlier list and builds an empty model whose
        /// Items list exists before the fetch, because the empty-result branch of
        /// GetFilteredDataAsync assigns to model.ListData.Items.
        /// </summary>
        private void ShowDataFetchMessageAndTryGetFilteredData()
        {
            ShowEmptyDatasetMessage = false;
            ShowData = false;
            ShowDataFetchMessage = true;
            ShowDataUI();

            model = new MyAwardsListDisplayModel();
            model.ListData = new MyAwardsListData();
            model.ListData.Items = new List<MyAwardsSale>();

            if (string.IsNullOrEmpty(model.Id))
            {
                model.Id = guid;
            }
            Task.Run(async () => { await TryGetFilteredDataAsync(Data.MyAwardsFilterPrefs); });
        }

        private void ShowDataUIAndPopulateData()
        {
            ShowDataUI();
            PopulateData();
        }

        /// <summary>
        /// Leaves the success flag as the only true network flag, so the data section is the one
        /// the bindings show.
        /// </summary>
        private void ShowDataUI()
        {
            IsNetworkOpInProgress = false;
            IsNetworkOpFailed = false;
            IsNetworkOpSuccessful = true;
        }

        /// <summary>
        /// Assigning a new collection raises a change for Sales so the ListView rebinds; exactly
        /// one of ShowData and ShowEmptyDatasetMessage ends up true, for example zero items shows
        /// the empty message.
        /// </summary>
        private void PopulateData()
        {
            Sales = new ObservableCollection<MyAwardsSale>(model.ListData.Items);
            if (Sales.Count > 0)
            {
                ShowData = true;
                ShowEmptyDatasetMessage = false;
            }
            else
            {
                ShowData = false;
                ShowEmptyDatasetMessage = true;
            }
        }

        /// <summary>
        /// Returning true stops the default back navigation after going to the home page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            App.Current.HomePage();
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Each setter raises PropertyChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        private bool _isNetworkOpInProgress;
        public bool IsNetworkOpInProgress
        {
            get => _isNetworkOpInProgress;
            set
            {
                _isNetworkOpInProgress = value;
                RaisePropertyChanged(nameof(IsNetworkOpInProgress));
            }
        }

        private bool _isNetworkOpFailed;
        public bool IsNetworkOpFailed
        {
            get => _isNetworkOpFailed;
            set
            {
                _isNetworkOpFailed = value;
                RaisePropertyChanged(nameof(IsNetworkOpFailed));
            }
        }

        private bool _isNetworkOpSuccessful;
        public bool IsNetworkOpSuccessful
        {
            get => _isNetworkOpSuccessful;
            set
            {
                _isNetworkOpSuccessful = value;
                RaisePropertyChanged(nameof(IsNetworkOpSuccessful));
            }
        }

        private ObservableCollection<MyAwardsSale> _sales;
        public ObservableCollection<MyAwardsSale> Sales
        {
            get => _sales;
            set
            {
                _sales = value;
                RaisePropertyChanged(nameof(Sales));
            }
        }

        private bool _showData;
        public bool ShowData
        {
            get => _showData;
            set
            {
                _showData = value;
                RaisePropertyChanged(nameof(ShowData));
            }
        }

        private bool _showEmptyDatasetMessage;
        public bool ShowEmptyDatasetMessage
        {
            get => _showEmptyDatasetMessage;
            set
            {
                _showEmptyDatasetMessage = value;
                RaisePropertyChanged(nameof(ShowEmptyDatasetMessage));
            }
        }

        private bool _isDataFetchInProgress;
        public bool IsDataFetchInProgress
        {
            get => _isDataFetchInProgress;
            set
            {
                _isDataFetchInProgress = value;
                RaisePropertyChanged(nameof(IsDataFetchInProgress));
            }
        }

        private bool _showDataFetchMessage;
        public bool ShowDataFetchMessage
        {
            get => _showDataFetchMessage;
            set
            {
                _showDataFetchMessage = value;
                RaisePropertyChanged(nameof(ShowDataFetchMessage));
            }
        }

        /// <summary>
        /// Fetches can run on a background task from Task.Run, so the flag and collection updates
        /// are posted to the main thread.
        /// </summary>
        private void QuitDataFetchOpAndRefreshUi()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                QuitDataFetch();
                PopulateData();
            });
        }


        /// <summary>
        /// The fetching state is cleared before the alert, and the list already shown is left as it
        /// was.
        /// </summary>
        private void QuitDataFetchAndDisplayGeneralErrorMessage()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                QuitDataFetch();
                await DisplayGeneralErrorMessageAsync();
            });
        }

        private void QuitDataFetch()
        {
            IsDataFetchInProgress = false;
            ShowDataFetchMessage = false;
        }

        private async Task DisplayGeneralErrorMessageAsync()
        {
            await DisplayAlert(AppStrings.General.CatchAllAlertTitle, AppStrings.General.CatchAllAlertText, AppStrings.General.CatchAllAlertButtonText);
        }

        private void DisplayOfflineAlert()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await DisplayAlert(AppStrings.General.NotConnectedAlertTitle, AppStrings.General.NotConnectedAlertText, AppStrings.General.NotConnectedAlertButtonText);
            });
        }

        /// <summary>
        /// The filter page is pushed without awaiting the navigation.
        /// </summary>
        private void ToolbarItem_Activated(object sender, EventArgs e)
        {
            Navigation.PushAsync(new MyAwardsFilterPage());
        }

        /// <summary>
        /// When offline, only an alert is shown: no request is made and IsDataFetchInProgress is
        /// left unchanged. When online, the page size is reset to 10 so a refetch always starts
        /// from the first page.
        /// </summary>
        private async Task TryGetFilteredDataAsync(MyAwardsFilterSettings myAwardsPrefs)
        {
            // check for internet connectivity
            bool isConnected = CrossConnectivity.Current.IsConnected;

            if (isConnected)
            {
                Global.MyAwardsTotalNumberOfItemsPerPage = 10;
                await GetFilteredDataAsync(myAwardsPrefs, Global.MyAwardsTotalNumberOfItemsPerPage);
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert(AppStrings.General.NotConnectedAlertTitle, AppStrings.General.NotConnectedAlertText, AppStrings.General.NotConnectedAlertButtonText);
                });
            }
        }
        /// <summary>
        /// The page size is sent as a string, and the response replaces the list rather than
        /// appending to it, so a larger size re-reads earlier items too. A null response, a non-OK
        /// status, or a JsonException all end the fetch with the general alert.
        /// </summary>
        private async Task GetFilteredDataAsync(MyAwardsFilterSettings prefs, int TotalItemsPerPage)
        {
            // Cleared again only in QuitDataFetch, which runs on the main thread once the request
            // ends.
            IsDataFetchInProgress = true;
           var response = await App.servicesClient.GetFilteredMyAwardsDataAsync(model.Id, Global.userdata.id, prefs, TotalItemsPerPage.ToString());
            if (response != null)
            {
                if (response.StatusCode.Equals(HttpStatusCode.OK))
                {
                    try
                    {
                        MyAwardsApiResponse result = JsonConvert.DeserializeObject<MyAwardsApiResponse>(response.Content);
                        // The page size becomes the number of items actually returned, for example
                        // 10 when 10 arrive and 0 when Items is null; scrolling adds this to the
                        // last index to size the next request.
                        Global.MyAwardsTotalNumberOfItemsPerPage = result.Items != null ? result.Items.Length : 0;
                        // Stored as a string, which the scroll handler compares with "0" and
                        // converts back to a number.
                        Global.MyAwardsTotalNumberOfItems = result.TotalNumberOfItems.ToString();
                        if (result.TotalNumberOfItems > 0 && result.Items !=null)
                        {
                            MyAwardsListData myAwardsListData = ModelConverter.GetMyAwardsListData(result.Items);
                            model.ListData = myAwardsListData;
                        }
                        else
                        {
                            // A zero total or null Items leaves an empty list, so PopulateData
                            // shows the empty-dataset message.
                            model.ListData.Items = new List<MyAwardsSale>();
                        }
                        
                        QuitDataFetchOpAndRefreshUi();
                    }
                    catch (JsonException) { QuitDataFetchAndDisplayGeneralErrorMessage(); }
                }
                else if (response.StatusCode.Equals(HttpStatusCode.BadRequest)) { QuitDataFetchAndDisplayGeneralErrorMessage(); }
                else { QuitDataFetchAndDisplayGeneralErrorMessage(); }
            }
            else { QuitDataFetchAndDisplayGeneralErrorMessage(); }
        }

        /// <summary>
        /// Retry shows the fetching message again and refetches with the saved preferences.
        /// </summary>
        private void RetryButtonClicked(object sender, EventArgs e)
        {
            ShowDataFetchMessageAndTryGetFilteredData();
        }

        /// <summary>
        /// Resetting SelectedItem stops a tapped row from staying highlighted.
        /// </summary>
        private void ClearListItemSelection(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
        /// <summary>
        /// Loads more rows when the last row appears. Example: with a total of 25 and 10 rows
        /// loaded, row index 9 appearing requests 9 + 10 = 19 items. This path calls
        /// GetFilteredDataAsync directly, so it does not check connectivity.
        /// </summary>
        private async void MyAwardsListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            //if there are no items in the last API call, don't make a call
            if (Global.MyAwardsTotalNumberOfItems == "0") { return; }
            var sale = (MyAwardsSale)e.Item;
            if (sale == null) { return; }
            var items = SalesListView.ItemsSource as System.Collections.IList;
            var itemsLastIndex = items.Count - 1;

            //checking to see if end of list is reached
            if (sale == items[itemsLastIndex] && System.Convert.ToInt32(Global.MyAwardsTotalNumberOfItems) > items.Count)
            {
                // Uses the page size from the last response, not the fixed 10 set in
                // TryGetFilteredDataAsync.
                await GetFilteredDataAsync(Data.MyAwardsFilterPrefs, itemsLastIndex + Global.MyAwardsTotalNumberOfItemsPerPage);
            }

            return;
        }
    }
}
