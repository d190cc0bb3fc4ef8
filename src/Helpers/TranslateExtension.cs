using System;
using FendaRex.Solmeza.Models;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Helpers
{
    /// <summary>
    /// {custom:Translate Text=Key}: the AppResources text for Key in the current culture
    /// </summary>
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // Null or empty Text yields an empty string without calling Global.Translate.
            if (string.IsNullOrEmpty(Text))
            {
                return string.Empty;
            }
            return Global.Translate(Text);
        }
    }
}
