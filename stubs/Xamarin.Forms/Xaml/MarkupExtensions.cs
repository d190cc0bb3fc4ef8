// Stand-in for Xamarin.Forms.Xaml: the markup extension interfaces and the built-in extensions the app's XAML uses
// ({StaticResource}, {DynamicResource}, {Binding}, {OnPlatform}).
using System;

namespace Xamarin.Forms.Xaml
{
    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IMarkupExtension<out T> : IMarkupExtension
    {
        new T ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IProvideValueTarget
    {
        object TargetObject { get; }
        object TargetProperty { get; }
    }

    // Answered by the loader's service provider: looks a key up in the resources in scope.
    interface IResourceLookup
    {
        object FindResource(string key);
    }

    [ContentProperty("Key")]
    public sealed class StaticResourceExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Key == null)
            {
                throw new XamlParseException("you must specify a key in {StaticResource}", null);
            }
            var lookup = (IResourceLookup)serviceProvider.GetService(typeof(IResourceLookup));
            return lookup.FindResource(Key);
        }
    }

    // The loader sees this value and calls Element.SetDynamicResource with the key.
    [ContentProperty("Key")]
    public sealed class DynamicResourceExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Key == null)
            {
                throw new XamlParseException("you must specify a key in {DynamicResource}", null);
            }
            return this;
        }
    }

    [ContentProperty("Path")]
    public sealed class BindingExtension : IMarkupExtension<BindingBase>
    {
        public string Path { get; set; } = ".";
        public BindingMode Mode { get; set; } = BindingMode.Default;
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public string StringFormat { get; set; }
        public object Source { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            return new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }

    // Returns the text for the running platform; the loader converts it to the target property's type.
    public sealed class OnPlatformExtension : IMarkupExtension
    {
        public object Default { get; set; }
        public object Android { get; set; }
        public object iOS { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Device.RuntimePlatform == Device.Android && Android != null)
            {
                return Android;
            }
            if (Device.RuntimePlatform == Device.iOS && iOS != null)
            {
                return iOS;
            }
            return Default;
        }
    }
}
