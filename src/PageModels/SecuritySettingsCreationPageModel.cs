/*
 * Holds the state for a page with two password entries, their validity messages and a
 * security-question picker, and exposes each value as a bindable property that raises
 * PropertyChanged whenever it is set. Init fills the picker title, the question list and the
 * button text from AppStrings, and clears the in-progress flag. PageTitle, the passwords, the
 * validity messages and the selected question are not set here, so they stay null until a binding
 * or other code assigns them. ActivateCommand passes ActivateAccountAsync to the thread pool and
 * returns at once.
 */
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Pages;
using FreshMvvm;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FendaRex.Solmeza.PageModels
{
    public class SecuritySettingsCreationPageModel : FreshBasePageModel
    {
        #region fields
        private string _pageTitle;
        private string _password1;
        private string _password1ValidityMessage;
        private string _password2;
        private string _password2ValidityMessage;
        private string _secQuestionPickerTitle;
        private ObservableCollection<string> _secQuestions;
        private string _selectedSecQuestion;
        private string _activateButtonText;
        private bool _isActivationInProgress;
        #endregion

        #region lifecycle events
        public override void Init(object initData)
        {
            // The base Init runs first so that the framework's own setup is done before the bound
            // values below are filled in.
            base.Init(initData);
            SecQuestionPickerTitle = AppStrings.SecuritySettingsCreation.SecQuestionPickerTitle;
            // The constructor copies the questions into a new observable collection, so adding or
            // removing items here leaves the AppStrings list unchanged.
            SecQuestions = new ObservableCollection<string>(AppStrings.SecuritySettingsCreation.Questions);
            ActivateButtonText = AppStrings.SecuritySettingsCreation.ActivateButtonText; 
            // Setting the flag through the property raises a change notification, so a view that
            // is already bound also sees false on each Init.
            IsActivationInProgress = false;
        }
        #endregion

        #region Bindable Properties
        public string PageTitle
        {
            get
            {
                return _pageTitle;
            }
            set
            {
                _pageTitle = value;
                RaisePropertyChanged(nameof(PageTitle));
            }
        }
        public string Password1
        {
            get
            {
                return _password1;
            }
            set
            {
                _password1 = value;
                RaisePropertyChanged(nameof(Password1));
            }
        }
        public string Password1ValidityMessage
        {
            get
            {
                return _password1ValidityMessage;
            }
            set
            {
                _password1ValidityMessage = value;
                RaisePropertyChanged(nameof(Password1ValidityMessage));
            }
        }
        public string Password2
        {
            get
            {
                return _password2;
            }
            set
            {
                _password2 = value;
                RaisePropertyChanged(nameof(Password2));
            }
        }
        public string Password2ValidityMessage
        {
            get
            {
                return _password2ValidityMessage;
            }
            set
            {
                _password2ValidityMessage = value;
                RaisePropertyChanged(nameof(Password2ValidityMessage));
            }
        }
        public string SecQuestionPickerTitle
        {
            get
            {
                return _secQuestionPickerTitle;
            }
            set
            {
                _secQuestionPickerTitle = value;
                RaisePropertyChanged(nameof(SecQuestionPickerTitle));
            }
        }
        /// <summary>
        /// Replacing the whole collection raises PropertyChanged for SecQuestions. Adding or
        /// removing items in place is reported by the collection's own change events.
        /// </summary>
        public ObservableCollection<string> SecQuestions
        {
            get
            {
                return _secQuestions;
            }
            set
            {
                _secQuestions = value;
                RaisePropertyChanged(nameof(SecQuestions));
            }
        }
        /// <summary>
        /// Holds the string chosen in the picker. It is expected to be one of the SecQuestions
        /// entries, but the setter does not check this.
        /// </summary>
        public string SelectedSecQuestion
        {
            get
            {
                return _selectedSecQuestion;
            }
            set
            {
                _selectedSecQuestion = value;
                RaisePropertyChanged(nameof(SelectedSecQuestion));
            }
        }
        public string ActivateButtonText
        {
            get
            {
                return _activateButtonText;
            }
            set
            {
                _activateButtonText = value;
                RaisePropertyChanged(nameof(ActivateButtonText));
            }
        }
        public bool IsActivationInProgress
        {
            get
            {
                return _isActivationInProgress;
            }
            set
            {
                _isActivationInProgress = value;
                RaisePropertyChanged(nameof(IsActivationInProgress));
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// The getter builds a new Command on every read, so each binding that reads it gets its
        /// own instance wrapping the same handler.
        /// </summary>
        public Command ActivateCommand { get { return new Command(() => { ActivateCommand_Execute(); }); } }
        #endregion
        #region Command Handlers
        private void ActivateCommand_Execute()
        {
            // The returned task is not awaited, so the command finishes right away and the
            // activation work runs on a thread-pool thread rather than the UI thread.
            Task.Run(() => ActivateAccountAsync());
        }
        #endregion
        #region Custom Methods
        private async Task ActivateAccountAsync()
        {
            
        }
        #endregion
    }
}
