/*
 * Runs the start screen's three commands, each of which pushes another page model onto the
 * navigation stack. Before the activation page is pushed, the start page subscribes to an
 * ActivationDone message from ActivateAccountPageModel, and handling that message pops the page
 * again. Each command property returns a new Command on every read.
 */
using System;
using System.Diagnostics;
using FendaRex.Solmeza.Pages;
using FreshMvvm;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FendaRex.Solmeza.PageModels
{
    public class StartUpPageModel : FreshBasePageModel
    {
        public override void Init(object initData)
        {
            base.Init(initData);
        }

        public Command RegisterCommand { get { return new Command(() => { RegisterCommand_Execute(); }); } }
        private void RegisterCommand_Execute()
        {
            // PushPageModel returns a task that is not awaited, so the command returns before
            // navigation finishes.
            CoreMethods.PushPageModel<RegistrationPageModel>();
        }
        public Command SignInCommand { get { return new Command(() => { SignInCommand_Execute(); }); } }
        private void SignInCommand_Execute()
        {
            // Any exception that surfaces here is written to debug output only, and the user stays
            // on the start page.
            try
            {
                CoreMethods.PushPageModel<LoginPageModel>();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }
        public Command ActivateAccountCommand { get { return new Command(() => { ActivateAccountCommand_Execute(); }); } }
        private void ActivateAccountCommand_Execute()
        {
            // Removing the old subscription first means repeated taps never leave more than one
            // handler, so a single ActivationDone message triggers only one pop.
            Xamarin.Forms.MessagingCenter.Unsubscribe<ActivateAccountPageModel>(this, Constants.AppConstants.MessageType.ActivationDone);
            // The subscription is made before the push so that a message sent while the activation
            // page is open is not missed.
            Xamarin.Forms.MessagingCenter.Subscribe<ActivateAccountPageModel>(this,
                Constants.AppConstants.MessageType.ActivationDone, async (sender) =>
                {
                    await this.CoreMethods.PopPageModel(true, true);
                });
            CoreMethods.PushPageModel<ActivateAccountPageModel>();
        }
    }
}
