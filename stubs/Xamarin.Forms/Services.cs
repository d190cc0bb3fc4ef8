// Stand-in for Xamarin.Forms (no renderer): Device, MessagingCenter and Command.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    /// <summary>
    /// In this stub, subscriber references are held strongly, where Xamarin.Forms MessagingCenter
    /// holds them weakly.
    /// </summary>
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";

        public static string RuntimePlatform
        {
            // Always Android in this stub, where Xamarin.Forms reports the platform the app is
            // actually running on.
            get { return Android; }
        }

        public static TargetPlatform OS
        {
            get { return TargetPlatform.Android; }
        }

        public static void BeginInvokeOnMainThread(Action action)
        {
            var context = HostBridge.MainThread;
            // With no main-thread context, the action runs at once on the calling thread, where
            // Xamarin.Forms queues it for the UI thread.
            if (context == null)
            {
                action();
                return;
            }
            context.Post(state => action(), null);
        }

        public static void OpenUri(Uri uri)
        {
            // Only prints the address, where Xamarin.Forms hands it to the device to open.
            HostBridge.Print("browser: " + uri);
        }

        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            // Fixed sizes whatever the target type, unlike Xamarin.Forms, which gets them from the
            // platform.
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                default:
                    return 14;
            }
        }

        public static double GetNamedSize(NamedSize size, Element targetElement)
        {
            return GetNamedSize(size, targetElement == null ? typeof(Label) : targetElement.GetType());
        }
    }

    public static class MessagingCenter
    {
        sealed class Subscription
        {
            public object Subscriber;
            public string Message;
            public Type SenderType;
            public Type ArgsType;
            public object Source;
            public Action<object, object> Callback;
        }

        static readonly List<Subscription> subscriptions = new List<Subscription>();

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            Deliver(typeof(TSender), null, sender, message, null);
        }

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            Deliver(typeof(TSender), typeof(TArgs), sender, message, args);
        }

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
        {
            Add(subscriber, message, typeof(TSender), null, source, (s, a) => callback((TSender)s));
        }

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
        {
            Add(subscriber, message, typeof(TSender), typeof(TArgs), source, (s, a) => callback((TSender)s, (TArgs)a));
        }

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
        {
            subscriptions.RemoveAll(s => s.Subscriber == subscriber && s.Message == message && s.SenderType == typeof(TSender) && s.ArgsType == null);
        }

        static void Add(object subscriber, string message, Type senderType, Type argsType, object source, Action<object, object> callback)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException("subscriber");
            }
            subscriptions.Add(new Subscription { Subscriber = subscriber, Message = message, SenderType = senderType, ArgsType = argsType, Source = source, Callback = callback });
        }

        static void Deliver(Type senderType, Type argsType, object sender, string message, object args)
        {
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }
            foreach (var subscription in subscriptions.ToArray())
            {
                if (subscription.Message == message && subscription.SenderType == senderType && subscription.ArgsType == argsType && (subscription.Source == null || subscription.Source == sender) && subscriptions.Contains(subscription))
                {
                    subscription.Callback(sender, args);
                }
            }
        }
    }

    public class Command : ICommand
    {
        readonly Action<object> execute;
        readonly Func<object, bool> canExecute;

        public Command(Action<object> execute)
        {
            this.execute = execute ?? throw new ArgumentNullException("execute");
        }

        public Command(Action execute) : this(o => execute())
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
        }

        public Command(Action<object> execute, Func<object, bool> canExecute) : this(execute)
        {
            this.canExecute = canExecute;
        }

        public Command(Action execute, Func<bool> canExecute) : this(o => execute(), o => canExecute())
        {
        }

        /// <summary>
        /// Never raised in this stub, and it has no ChangeCanExecute as Xamarin.Forms Command has.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }

    public sealed class Command<T> : Command
    {
        public Command(Action<T> execute) : base(o => execute((T)o))
        {
        }

        public Command(Action<T> execute, Func<T, bool> canExecute) : base(o => execute((T)o), o => canExecute((T)o))
        {
        }
    }
}
