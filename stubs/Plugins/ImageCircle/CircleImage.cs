// Stand-in for ImageCircle.Forms.Plugin: an Image drawn in a circle (the host shows it as an image).
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    /// <summary>
    /// There is no BorderColor property here, unlike the plugin's CircleImage.
    /// </summary>
    public class CircleImage : Image
    {
        // double, not the package's float: the app's FixedImageCircle assigns a double to base.BorderThickness.
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(double), typeof(CircleImage), 0.0);

        public static readonly BindableProperty FillColorProperty =
            BindableProperty.Create(nameof(FillColor), typeof(Color), typeof(CircleImage), Color.Transparent);

        public double BorderThickness
        {
            get { return (double)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        public Color FillColor
        {
            get { return (Color)GetValue(FillColorProperty); }
            set { SetValue(FillColorProperty, value); }
        }
    }
}
