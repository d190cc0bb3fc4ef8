/*
 * Drives the security settings page, where any non-null init data hides the security question and
 * a missing one shows it. After Init, the page model hands itself to the page by casting
 * CurrentPage to SecuritySettingsPage, so this model must only be paired with that page type or
 * the cast will throw. Both bindable properties raise PropertyChanged when set.
 */
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Networking;
using FendaRex.Solmeza.Pages;
using FreshMvvm;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FendaRex.Solmeza.PageModels
{
    public class SecuritySettingsPageModel : FreshBasePageModel
    {
        #region fields
        private string _pageTitle;
        private bool _isSecurityQuestionVisible;
        #endregion

        #region init
        public override void Init(object initData)
        {
            base.Init(initData);

            // The content of initData is never read. Only whether it is null matters: for example,
            // passing any object hides the question, and passing null shows it.
            if (initData != null)
            {
                this.IsSecurityQuestionVisible = false;
            }
            else
            {
                this.IsSecurityQuestionVisible = true;
            }

            ((SecuritySettingsPage)this.CurrentPage).pageModel = this;
        }
        #endregion

        #region Binded Properties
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

        /// <summary>
        /// Set during Init from the presence of init data, and raised through PropertyChanged so
        /// that a bound view updates its visibility.
        /// </summary>
        public bool IsSecurityQuestionVisible
        {
            get
            {
                return _isSecurityQuestionVisible;
            }
            set
            {
                _isSecurityQuestionVisible = value;
                RaisePropertyChanged(nameof(IsSecurityQuestionVisible));
            }
        }
        #endregion

    }
}
