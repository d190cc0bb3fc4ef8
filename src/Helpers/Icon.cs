using Xamarin.Forms;

namespace FendaRex.Solmeza.Helpers
{
    /// <summary>
    /// An SVG image from the embedded resources, named by ResourceId (drawn by the platform renderer)
    /// </summary>
    public class Icon : View
    {
        /// <summary>
        /// Defaults to null until ResourceId is set in XAML or in code.
        /// </summary>
        public static readonly BindableProperty ResourceIdProperty = BindableProperty.Create(nameof(ResourceId), typeof(string), typeof(Icon), default(string));

        public string ResourceId
        {
            get { return (string)GetValue(ResourceIdProperty); }
            set { SetValue(ResourceIdProperty, value); }
        }
    }
}
