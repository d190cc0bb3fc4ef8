/*
 * Drives the home screen's login gate and data-ready flags. On each appearance it reads the login
 * state from DataLayer.Data and, when the user is logged out, pushes the login page.
 * IsPresentingLoginScreen stops repeated appearances from stacking login pages. Init subscribes to
 * the "UserLoggedIn" message from LoginPageModel, which refreshes the login state and resets that
 * guard.
 */
using FreshMvvm;
using System;
using Xamarin.Forms;

namespace FendaRex.Solmeza.PageModels
{
    public class HomePageModel : FreshBasePageModel
    {
        private string _pageTitle;
        public string PageTitle { get { return _pageTitle; } set { _pageTitle = value; RaisePropertyChanged("PageTitle"); } }
        private bool _isUserLoggedIn;
        public bool IsUserLoggedIn { get { return _isUserLoggedIn; } set { _isUserLoggedIn = value; RaisePropertyChanged("IsUserLoggedIn"); } }
        /// <summary>
        /// Set when the login page is pushed and cleared only by the UserLoggedIn message handler.
        /// </summary>
        public bool IsPresentingLoginScreen { get; set; }
        private bool isFirstVisitToScreenAfterLaunch = true;
        private bool _isDataReady;
        public bool IsDataReady { get { return _isDataReady; } set { _isDataReady = value; RaisePropertyChanged("IsDataReady"); } }
        /// <summary>
        /// Kept as the inverse of IsDataReady for bindings; Init and RefreshCommand_Execute always
        /// set both together.
        /// </summary>
        private bool _isDataNotReady;
        public bool IsDataNotReady { get { return _isDataNotReady; } set { _isDataNotReady = value; RaisePropertyChanged("IsDataNotReady"); } }

        public override void Init(object initData)
        {
            PageTitle = "Home";
            IsPresentingLoginScreen = false;
            IsDataReady = false;
            IsDataNotReady = true;

            // The subscription is tied to this instance and fires only for messages sent by a
            // LoginPageModel.
            MessagingCenter.Subscribe<LoginPageModel>(this, "UserLoggedIn", (sender) =>
            {
                HandleUserLoggedIn();
            });
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Read again on every appearance, so coming back from the login page picks up the
            // changed state.
            IsUserLoggedIn = DataLayer.Data.isUserLoggedIn;

            if (IsUserLoggedIn)
                TryFetchData();
            else
                TryPresentLoginScreen();


            var EarnedPointsLabel = CurrentPage.FindByName<Label>("EarnedPointsLabel");
        }

        private void TryPresentLoginScreen()
        {
            if (!IsPresentingLoginScreen)
            {
                PresentLoginScreen();
                // PresentLoginScreen is async void, so the flag is set as soon as the push starts,
                // not after it finishes.
                IsPresentingLoginScreen = true;
            }
        }

        private async void PresentLoginScreen()
        {
            await this.CoreMethods.PushPageModel<LoginPageModel>();
        }

        private void TryFetchData()
        {
        }

        private void HandleUserLoggedIn()
        {
            IsUserLoggedIn = DataLayer.Data.isUserLoggedIn;
            IsPresentingLoginScreen = false;
        }

        public Command RefreshCommand
        {
            get
            {
                return new Command(() => RefreshCommand_Execute());
            }
        }

        private void RefreshCommand_Execute()
        {
            TryFetchData();
            // Both flags flip once TryFetchData returns.
            IsDataReady = true;
            IsDataNotReady = false;
        }
    }
}
