// Stand-in for ZXing.Net.Mobile.Forms: a scanner view; when it scans on screen, the host is asked for the code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(global::ZXing.Result result);

        public static readonly BindableProperty IsScanningProperty =
            BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false,
                propertyChanged: (bindable, oldValue, newValue) => ((ZXingScannerView)bindable).Update());

        // This view and its ancestors, watched for IsVisible and Parent changes.
        readonly List<Element> watched = new List<Element>();
        Page page;
        bool pageShown;
        bool cameraOn;

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning
        {
            get { return (bool)GetValue(IsScanningProperty); }
            set { SetValue(IsScanningProperty, value); }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            Update();
        }

        // The camera is on while IsScanning and the view is on screen (visible up to a page that has appeared).
        // Each time it comes on, the host is asked once for the scanned text.
        void Update()
        {
            foreach (Element element in watched)
            {
                element.PropertyChanged -= TreeChanged;
            }
            watched.Clear();

            bool visible = true;
            Page found = null;
            for (Element element = this; element != null; element = element.Parent)
            {
                element.PropertyChanged += TreeChanged;
                watched.Add(element);
                if (element is VisualElement visual && !visual.IsVisible)
                {
                    visible = false;
                }
                if (element is Page p)
                {
                    found = p;
                    break;
                }
            }
            if (found != page)
            {
                if (page != null)
                {
                    page.Appearing -= PageAppearing;
                    page.Disappearing -= PageDisappearing;
                }
                page = found;
                pageShown = false;
                if (page != null)
                {
                    page.Appearing += PageAppearing;
                    page.Disappearing += PageDisappearing;
                }
            }

            bool on = IsScanning && visible && page != null && pageShown;
            bool turnedOn = on && !cameraOn;
            cameraOn = on;
            if (turnedOn)
            {
                Scan();
            }
        }

        void TreeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == VisualElement.IsVisibleProperty.PropertyName || e.PropertyName == "Parent")
            {
                Update();
            }
        }

        void PageAppearing(object sender, EventArgs e)
        {
            pageShown = true;
            Update();
        }

        void PageDisappearing(object sender, EventArgs e)
        {
            pageShown = false;
            Update();
        }

        /// <summary>
        /// This stands in for the camera. ZXing.Net.Mobile decodes frames and raises OnScanResult
        /// for each barcode it sees while scanning. This stub instead asks the host once each time
        /// the camera turns on, and it raises the event only for a reply that is not empty.
        /// </summary>
        async void Scan()
        {
            string text = await HostBridge.Ask("scan code");
            if (!string.IsNullOrEmpty(text))
            {
                OnScanResult?.Invoke(new global::ZXing.Result(text));
            }
        }
    }
}
