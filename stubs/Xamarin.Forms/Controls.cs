// Stand-in for Xamarin.Forms (no renderer): the controls (labels, buttons, entries, pickers, images, web views, toolbar items).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    /// <summary>
    /// Defines controls whose values are mostly stored through BindableProperty, with no renderer
    /// behind them. A host drives the controls by calling the Send methods, which raise the events
    /// a tap, a return key or a followed link would. Property-changed callbacks keep linked values
    /// in step: a Picker's SelectedIndex, SelectedItem and Items; a DatePicker's Date within its
    /// range; and a Button's IsEnabled following its Command's CanExecute. FontProperties builds
    /// the shared font and text-colour properties, and each control registers them under its own
    /// type.
    /// </summary>
    static class FontProperties
    {
        public static BindableProperty Size(Type owner)
        {
            return BindableProperty.Create("FontSize", typeof(double), owner, -1d);
        }

        public static BindableProperty Attributes(Type owner)
        {
            return BindableProperty.Create("FontAttributes", typeof(FontAttributes), owner, FontAttributes.None);
        }

        public static BindableProperty Family(Type owner)
        {
            return BindableProperty.Create("FontFamily", typeof(string), owner, null);
        }

        public static BindableProperty TextColor(Type owner)
        {
            return BindableProperty.Create("TextColor", typeof(Color), owner, Color.Default);
        }
    }

    [ContentProperty("Text")]
    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(Label), null);
        public static readonly BindableProperty FormattedTextProperty = BindableProperty.Create("FormattedText", typeof(FormattedString), typeof(Label), null, propertyChanged: (b, o, n) => ContentView.ContentChanged((Element)b, o, n));
        public static readonly BindableProperty TextColorProperty = FontProperties.TextColor(typeof(Label));
        public static readonly BindableProperty FontSizeProperty = FontProperties.Size(typeof(Label));
        public static readonly BindableProperty FontAttributesProperty = FontProperties.Attributes(typeof(Label));
        public static readonly BindableProperty FontFamilyProperty = FontProperties.Family(typeof(Label));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create("HorizontalTextAlignment", typeof(TextAlignment), typeof(Label), TextAlignment.Start);
        public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.Create("VerticalTextAlignment", typeof(TextAlignment), typeof(Label), TextAlignment.Start);
        public static readonly BindableProperty LineBreakModeProperty = BindableProperty.Create("LineBreakMode", typeof(LineBreakMode), typeof(Label), LineBreakMode.WordWrap);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public FormattedString FormattedText
        {
            get { return (FormattedString)GetValue(FormattedTextProperty); }
            set { SetValue(FormattedTextProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        public TextAlignment HorizontalTextAlignment
        {
            get { return (TextAlignment)GetValue(HorizontalTextAlignmentProperty); }
            set { SetValue(HorizontalTextAlignmentProperty, value); }
        }

        public TextAlignment VerticalTextAlignment
        {
            get { return (TextAlignment)GetValue(VerticalTextAlignmentProperty); }
            set { SetValue(VerticalTextAlignmentProperty, value); }
        }

        public LineBreakMode LineBreakMode
        {
            get { return (LineBreakMode)GetValue(LineBreakModeProperty); }
            set { SetValue(LineBreakModeProperty, value); }
        }
    }

    [ContentProperty("Spans")]
    public class FormattedString : Element
    {
        public FormattedString()
        {
            Spans = new ElementCollection<Span>(this);
        }

        public IList<Span> Spans { get; }

        public override string ToString()
        {
            return string.Concat(Spans.Select(s => s.Text));
        }
    }

    [ContentProperty("Text")]
    public class Span : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(Span), "");
        public static readonly BindableProperty TextColorProperty = FontProperties.TextColor(typeof(Span));
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color), typeof(Span), Color.Default);
        public static readonly BindableProperty FontSizeProperty = FontProperties.Size(typeof(Span));
        public static readonly BindableProperty FontAttributesProperty = FontProperties.Attributes(typeof(Span));
        public static readonly BindableProperty FontFamilyProperty = FontProperties.Family(typeof(Span));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }
    }

    public class Button : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(Button), null);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(Button), null, propertyChanged: (b, o, n) => ((Button)b).CommandChanged((ICommand)o, (ICommand)n));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(Button), null, propertyChanged: (b, o, n) => ((Button)b).CommandCanExecuteChanged(null, EventArgs.Empty));
        public static readonly BindableProperty TextColorProperty = FontProperties.TextColor(typeof(Button));
        public static readonly BindableProperty FontSizeProperty = FontProperties.Size(typeof(Button));
        public static readonly BindableProperty FontAttributesProperty = FontProperties.Attributes(typeof(Button));
        public static readonly BindableProperty FontFamilyProperty = FontProperties.Family(typeof(Button));
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(Button), Color.Default);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(int), typeof(Button), -1);
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create("ImageSource", typeof(ImageSource), typeof(Button), null);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public event EventHandler Clicked;

        void CommandChanged(ICommand oldCommand, ICommand newCommand)
        {
            if (oldCommand != null)
            {
                oldCommand.CanExecuteChanged -= CommandCanExecuteChanged;
            }
            if (newCommand != null)
            {
                newCommand.CanExecuteChanged += CommandCanExecuteChanged;
            }
            CommandCanExecuteChanged(null, EventArgs.Empty);
        }

        void CommandCanExecuteChanged(object sender, EventArgs e)
        {
            var command = Command;
            if (command != null)
            {
                IsEnabled = command.CanExecute(CommandParameter);
            }
        }

        // For the host: the user tapped the button.
        public void SendClicked()
        {
            if (!IsEnabled)
            {
                return;
            }
            var command = Command;
            if (command != null && command.CanExecute(CommandParameter))
            {
                command.Execute(CommandParameter);
            }
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Entry : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(Entry), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((Entry)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string)o, (string)n)));
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create("Placeholder", typeof(string), typeof(Entry), null);
        public static readonly BindableProperty PlaceholderColorProperty = BindableProperty.Create("PlaceholderColor", typeof(Color), typeof(Entry), Color.Default);
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create("IsPassword", typeof(bool), typeof(Entry), false);
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create("Keyboard", typeof(Keyboard), typeof(Entry), Keyboard.Default);
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create("MaxLength", typeof(int), typeof(Entry), int.MaxValue);
        public static readonly BindableProperty TextColorProperty = FontProperties.TextColor(typeof(Entry));
        public static readonly BindableProperty FontSizeProperty = FontProperties.Size(typeof(Entry));
        public static readonly BindableProperty FontAttributesProperty = FontProperties.Attributes(typeof(Entry));
        public static readonly BindableProperty FontFamilyProperty = FontProperties.Family(typeof(Entry));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create("HorizontalTextAlignment", typeof(TextAlignment), typeof(Entry), TextAlignment.Start);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public Color PlaceholderColor
        {
            get { return (Color)GetValue(PlaceholderColorProperty); }
            set { SetValue(PlaceholderColorProperty, value); }
        }

        public bool IsPassword
        {
            get { return (bool)GetValue(IsPasswordProperty); }
            set { SetValue(IsPasswordProperty, value); }
        }

        public Keyboard Keyboard
        {
            get { return (Keyboard)GetValue(KeyboardProperty); }
            set { SetValue(KeyboardProperty, value); }
        }

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        public TextAlignment HorizontalTextAlignment
        {
            get { return (TextAlignment)GetValue(HorizontalTextAlignmentProperty); }
            set { SetValue(HorizontalTextAlignmentProperty, value); }
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler Completed;

        // For the host: the user pressed the keyboard's return key.
        public void SendCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class CheckBox : View
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create("IsChecked", typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((CheckBox)b).CheckedChanged?.Invoke(b, new CheckedChangedEventArgs((bool)n)));
        public static readonly BindableProperty ColorProperty = BindableProperty.Create("Color", typeof(Color), typeof(CheckBox), Color.Default);

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;
    }

    public class Picker : View
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(Picker), null);
        public static readonly BindableProperty TextColorProperty = FontProperties.TextColor(typeof(Picker));
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IList), typeof(Picker), null, propertyChanged: (b, o, n) => ((Picker)b).ItemsSourceChanged((IList)o, (IList)n));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex", typeof(int), typeof(Picker), -1, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((Picker)b).SelectedIndexChangedCore(), coerceValue: (b, v) => ((Picker)b).CoerceIndex((int)v));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(Picker), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((Picker)b).SelectedItemChangedCore(n));

        BindingBase itemDisplayBinding;

        public Picker()
        {
            var items = new ObservableCollection<string>();
            items.CollectionChanged += (s, e) =>
            {
                if (ItemsSource == null)
                {
                    SelectedIndex = CoerceIndex(SelectedIndex);
                }
            };
            Items = items;
        }

        public IList<string> Items { get; }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public BindingBase ItemDisplayBinding
        {
            get { return itemDisplayBinding; }
            set
            {
                itemDisplayBinding = value;
                ResetItems();
            }
        }

        public event EventHandler SelectedIndexChanged;

        // The text the picker shows for one of its items.
        public string GetDisplayText(object item)
        {
            if (item == null)
            {
                return null;
            }
            if (itemDisplayBinding != null)
            {
                return PathValue.Evaluate(itemDisplayBinding, item)?.ToString();
            }
            return item.ToString();
        }

        int CoerceIndex(int index)
        {
            int count = ItemsSource != null ? ItemsSource.Count : Items.Count;
            return Math.Min(Math.Max(index, -1), count - 1);
        }

        void ItemsSourceChanged(IList oldValue, IList newValue)
        {
            CollectionNotifications.Move(oldValue, newValue, OnCollectionChanged);
            ResetItems();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ResetItems();
        }

        void ResetItems()
        {
            if (ItemsSource == null)
            {
                return;
            }
            Items.Clear();
            foreach (object item in ItemsSource)
            {
                Items.Add(GetDisplayText(item));
            }
            int index = SelectedItem != null ? ItemsSource.IndexOf(SelectedItem) : -1;
            if (index < 0)
            {
                index = CoerceIndex(SelectedIndex);
            }
            SelectedIndex = index;
            UpdateSelectedItem();
        }

        void UpdateSelectedItem()
        {
            int index = SelectedIndex;
            if (index < 0)
            {
                SelectedItem = null;
            }
            else if (ItemsSource != null)
            {
                SelectedItem = index < ItemsSource.Count ? ItemsSource[index] : null;
            }
            else
            {
                SelectedItem = index < Items.Count ? Items[index] : null;
            }
        }

        void SelectedIndexChangedCore()
        {
            UpdateSelectedItem();
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        void SelectedItemChangedCore(object item)
        {
            if (ItemsSource != null)
            {
                SelectedIndex = ItemsSource.IndexOf(item);
            }
            else
            {
                SelectedIndex = item == null ? -1 : Items.IndexOf(item.ToString());
            }
        }
    }

    public class DatePicker : View
    {
        public static readonly BindableProperty FormatProperty = BindableProperty.Create("Format", typeof(string), typeof(DatePicker), "d");
        public static readonly BindableProperty DateProperty = BindableProperty.Create("Date", typeof(DateTime), typeof(DatePicker), DateTime.Today, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((DatePicker)b).DateSelected?.Invoke(b, new DateChangedEventArgs((DateTime)o, (DateTime)n)), coerceValue: (b, v) => ((DatePicker)b).CoerceDate((DateTime)v));
        /// <summary>
        /// MinimumDate and MaximumDate accept any value in this stub and only re-clamp Date, so a
        /// minimum set past the maximum leaves Date at the minimum. Xamarin.Forms instead validates
        /// that the minimum is not after the maximum, and SetValue throws ArgumentException when it
        /// is.
        /// </summary>
        public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create("MinimumDate", typeof(DateTime), typeof(DatePicker), new DateTime(1900, 1, 1), propertyChanged: (b, o, n) => ((DatePicker)b).Date = ((DatePicker)b).CoerceDate(((DatePicker)b).Date));
        public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create("MaximumDate", typeof(DateTime), typeof(DatePicker), new DateTime(2100, 12, 31), propertyChanged: (b, o, n) => ((DatePicker)b).Date = ((DatePicker)b).CoerceDate(((DatePicker)b).Date));
        public static readonly BindableProperty TextColorProperty = FontProperties.TextColor(typeof(DatePicker));

        public DateTime Date
        {
            get { return (DateTime)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        public DateTime MinimumDate
        {
            get { return (DateTime)GetValue(MinimumDateProperty); }
            set { SetValue(MinimumDateProperty, value); }
        }

        public DateTime MaximumDate
        {
            get { return (DateTime)GetValue(MaximumDateProperty); }
            set { SetValue(MaximumDateProperty, value); }
        }

        public string Format
        {
            get { return (string)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public event EventHandler<DateChangedEventArgs> DateSelected;

        DateTime CoerceDate(DateTime value)
        {
            var date = value.Date;
            if (date > MaximumDate)
            {
                date = MaximumDate;
            }
            if (date < MinimumDate)
            {
                date = MinimumDate;
            }
            return date;
        }
    }

    [TypeConverter(typeof(ImageSourceConverter))]
    public abstract class ImageSource : Element
    {
        public static ImageSource FromFile(string file)
        {
            return new FileImageSource { File = file };
        }

        public static ImageSource FromStream(Func<Stream> stream)
        {
            return new StreamImageSource { Stream = token => Task.Run(stream, token) };
        }

        public static ImageSource FromUri(Uri uri)
        {
            return new UriImageSource { Uri = uri };
        }

        public static implicit operator ImageSource(string source)
        {
            return source == null ? null : (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(source);
        }

        public static implicit operator ImageSource(Uri uri)
        {
            return uri == null ? null : FromUri(uri);
        }
    }

    [TypeConverter(typeof(FileImageSourceConverter))]
    public sealed class FileImageSource : ImageSource
    {
        public static readonly BindableProperty FileProperty = BindableProperty.Create("File", typeof(string), typeof(FileImageSource), null);

        public string File
        {
            get { return (string)GetValue(FileProperty); }
            set { SetValue(FileProperty, value); }
        }

        public static implicit operator FileImageSource(string file)
        {
            return file == null ? null : new FileImageSource { File = file };
        }

        public static implicit operator string(FileImageSource file)
        {
            return file?.File;
        }
    }

    public sealed class FileImageSourceConverter : TypeConverter
    {
        /// <summary>
        /// A null string gives a FileImageSource whose File is null in this stub, unlike
        /// Xamarin.Forms, whose converter throws InvalidOperationException for null.
        /// </summary>
        public override object ConvertFromInvariantString(string value)
        {
            return new FileImageSource { File = value };
        }
    }

    public class StreamImageSource : ImageSource
    {
        /// <summary>
        /// Stream is a plain property in this stub, so it cannot be bound and setting it raises no
        /// change notification. In Xamarin.Forms it is backed by a BindableProperty.
        /// </summary>
        public Func<CancellationToken, Task<Stream>> Stream { get; set; }
    }

    public sealed class UriImageSource : ImageSource
    {
        /// <summary>
        /// Uri is a plain property in this stub, with no binding, no change notification and no
        /// check that the address is absolute. In Xamarin.Forms it is a bindable property that
        /// rejects relative URIs.
        /// </summary>
        public Uri Uri { get; set; }
    }

    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(ImageSource), typeof(Image), null);
        public static readonly BindableProperty AspectProperty = BindableProperty.Create("Aspect", typeof(Aspect), typeof(Image), Aspect.AspectFit);

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public Aspect Aspect
        {
            get { return (Aspect)GetValue(AspectProperty); }
            set { SetValue(AspectProperty, value); }
        }
    }

    public class BoxView : View
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create("Color", typeof(Color), typeof(BoxView), Color.Default);

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
    }

    public class ActivityIndicator : View
    {
        public static readonly BindableProperty IsRunningProperty = BindableProperty.Create("IsRunning", typeof(bool), typeof(ActivityIndicator), false);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create("Color", typeof(Color), typeof(ActivityIndicator), Color.Default);

        public bool IsRunning
        {
            get { return (bool)GetValue(IsRunningProperty); }
            set { SetValue(IsRunningProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
    }

    public class ProgressBar : View
    {
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create("Progress", typeof(double), typeof(ProgressBar), 0d, coerceValue: (b, v) => Math.Min(1, Math.Max(0, (double)v)));

        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }
    }

    [TypeConverter(typeof(WebViewSourceTypeConverter))]
    public abstract class WebViewSource : BindableObject
    {
        internal event EventHandler SourceChanged;

        protected void OnSourceChanged()
        {
            SourceChanged?.Invoke(this, EventArgs.Empty);
        }

        public static implicit operator WebViewSource(string url)
        {
            return new UrlWebViewSource { Url = url };
        }

        public static implicit operator WebViewSource(Uri url)
        {
            return new UrlWebViewSource { Url = url?.AbsoluteUri };
        }
    }

    public class UrlWebViewSource : WebViewSource
    {
        public static readonly BindableProperty UrlProperty = BindableProperty.Create("Url", typeof(string), typeof(UrlWebViewSource), null, propertyChanged: (b, o, n) => ((UrlWebViewSource)b).OnSourceChanged());

        public string Url
        {
            get { return (string)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }
    }

    public class HtmlWebViewSource : WebViewSource
    {
        public static readonly BindableProperty HtmlProperty = BindableProperty.Create("Html", typeof(string), typeof(HtmlWebViewSource), null, propertyChanged: (b, o, n) => ((HtmlWebViewSource)b).OnSourceChanged());

        public string Html
        {
            get { return (string)GetValue(HtmlProperty); }
            set { SetValue(HtmlProperty, value); }
        }
    }

    public class WebView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(WebViewSource), typeof(WebView), null, propertyChanged: (b, o, n) => ((WebView)b).SourceChangedCore((WebViewSource)o, (WebViewSource)n));

        public WebViewSource Source
        {
            get { return (WebViewSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public event EventHandler<WebNavigatingEventArgs> Navigating;
        public event EventHandler<WebNavigatedEventArgs> Navigated;

        void SourceChangedCore(WebViewSource oldValue, WebViewSource newValue)
        {
            if (oldValue != null)
            {
                oldValue.SourceChanged -= OnSourceContentChanged;
                RemoveInheritingChild(oldValue);
            }
            if (newValue != null)
            {
                newValue.SourceChanged += OnSourceContentChanged;
                AddInheritingChild(newValue);
            }
            OnSourceContentChanged(newValue, EventArgs.Empty);
        }

        // The page "loads": as a phone's web view does, it reports Navigating then Navigated for the new source.
        void OnSourceContentChanged(object sender, EventArgs e)
        {
            var source = Source;
            if (source == null)
            {
                return;
            }
            var url = source as UrlWebViewSource;
            string address = url != null ? url.Url : "about:blank";
            if (url == null || string.IsNullOrEmpty(address)) // HTML loads at the asset base URL, which Android's web view client doesn't report
            {
                return;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                if (Source == source)
                {
                    SendNavigating(address);
                }
            });
        }

        // For the host: the user followed a link (or the page loaded) to url.
        public void SendNavigating(string url)
        {
            var source = Source;
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            Navigating?.Invoke(this, navigating);
            if (navigating.Cancel)
            {
                return;
            }
            Navigated?.Invoke(this, new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
        }

        /// <summary>
        /// This stub runs no script: it only prints the script through HostBridge and always
        /// completes with null. In Xamarin.Forms the platform web view evaluates the script in the
        /// loaded page and returns its result as a string.
        /// </summary>
        public Task<string> EvaluateJavaScriptAsync(string script)
        {
            HostBridge.Print("javascript: " + script);
            return Task.FromResult<string>(null);
        }
    }

    public class MenuItem : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(MenuItem), null);
        public static readonly BindableProperty IconProperty = BindableProperty.Create("Icon", typeof(FileImageSource), typeof(MenuItem), null);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(MenuItem), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(MenuItem), null);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public FileImageSource Icon
        {
            get { return (FileImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public event EventHandler Clicked;

        // For the host: the user tapped the item.
        public void SendClicked()
        {
            var command = Command;
            if (command != null && command.CanExecute(CommandParameter))
            {
                command.Execute(CommandParameter);
            }
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ToolbarItem : MenuItem
    {
        public static readonly BindableProperty OrderProperty = BindableProperty.Create("Order", typeof(ToolbarItemOrder), typeof(ToolbarItem), ToolbarItemOrder.Default);
        public static readonly BindableProperty PriorityProperty = BindableProperty.Create("Priority", typeof(int), typeof(ToolbarItem), 0);

        public ToolbarItemOrder Order
        {
            get { return (ToolbarItemOrder)GetValue(OrderProperty); }
            set { SetValue(OrderProperty, value); }
        }

        public int Priority
        {
            get { return (int)GetValue(PriorityProperty); }
            set { SetValue(PriorityProperty, value); }
        }

        public event EventHandler Activated
        {
            add { Clicked += value; }
            remove { Clicked -= value; }
        }
    }
}
