// Stand-in for Acr.UserDialogs: alerts go to the host's alert; toasts and the loading banner are printed.
using System;
using Xamarin.Forms.Internals;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public void Alert(string message, string title = null, string okText = null)
        {
            ShowAlert(title, message, okText, null);
        }

        public void Alert(AlertConfig config)
        {
            ShowAlert(null, config.Message, config.OkText, config.OnAction);
        }

        public void Toast(string title, TimeSpan? dismissTimer = null)
        {
            HostBridge.Print("toast: " + title);
        }

        public void Toast(ToastConfig config)
        {
            HostBridge.Print("toast: " + config.Message);
        }

        public void ShowLoading(string title, MaskType maskType)
        {
            HostBridge.Print("loading: " + title);
        }

        /// <summary>
        /// Does nothing in this stub, unlike the plugin, which closes the loading dialog.
        /// </summary>
        public void HideLoading()
        {
        }

        // Like the plugin, returns at once; OnAction runs when the user dismisses the alert.
        static async void ShowAlert(string title, string message, string okText, Action onAction)
        {
            okText = okText ?? "Ok";
            if (HostBridge.Alert == null)
            {
                HostBridge.Print("alert: " + (string.IsNullOrEmpty(title) ? "" : title + ": ") + message + " [" + okText + "]");
            }
            else
            {
                await HostBridge.Alert(title, message, okText, null);
            }
            onAction?.Invoke();
        }
    }

    public class AlertConfig
    {
        public string Message { get; set; }

        public string OkText { get; set; }

        public Action OnAction { get; set; }
    }

    public class ToastConfig
    {
        public static ToastPosition DefaultPosition { get; set; } = ToastPosition.Bottom;

        public static TimeSpan DefaultDuration { get; set; } = TimeSpan.FromSeconds(2.5);

        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; }

        public ToastPosition Position { get; set; }

        public TimeSpan Duration { get; set; }
    }

    public enum ToastPosition
    {
        Bottom,
        Top
    }

    public enum MaskType
    {
        Black,
        Gradient,
        Clear
    }
}
