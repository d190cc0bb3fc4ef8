/*
 * Builds the row templates for two user/target lists, and a circular image type whose border width
 * cannot go negative. Both templates lay out equal-width columns of centered labels that
 * CreateCenteredLabel binds to properties of each list item; one template adds a third column for
 * DisplayMQTarget.
 */
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
using System.Web;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.Models;
using CarouselView.FormsPlugin.Abstractions;
using Com.OneSignal;
using FreshMvvm;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Connectivity;
using Plugin.LatestVersion;
using Plugin.Multilingual;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : ContentPage
    { 
        private static DataTemplate CreateUserTargetMQItemTemplate()
        {
            // The factory runs once for each cell created, so every row gets its own grid and
            // labels rather than sharing one view.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(10) };
                // Columns are star-sized by default, so each of the three columns takes a third of
                // the row's width.
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                // The two numbers after the view are the column and then the row; all labels sit
                // in row zero.
                grid.Children.Add(CreateCenteredLabel("UserName"), 0, 0);
                grid.Children.Add(CreateCenteredLabel("DisplayTarget"), 1, 0);
                grid.Children.Add(CreateCenteredLabel("DisplayMQTarget"), 2, 0);
                return new ViewCell { View = grid };
            });
        }

        private static DataTemplate CreateUserTargetItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(10) };
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.Children.Add(CreateCenteredLabel("UserName"), 0, 0);
                grid.Children.Add(CreateCenteredLabel("DisplayTarget"), 1, 0);
                return new ViewCell { View = grid };
            });
        }

        private static Label CreateCenteredLabel(string bindingPath)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 15
            };
            // The path is resolved against the cell's binding context, which the list sets to that
            // row's item.
            label.SetBinding(Label.TextProperty, bindingPath);
            return label;
        }

        #region

        public class FixedImageCircle : ImageCircle.Forms.Plugin.Abstractions.CircleImage
        {
            /// <summary>
            /// The coerce callback clamps negative values to zero, so -2.0 becomes 0.0. Any
            /// accepted change raises a notification under the BorderThickness name.
            /// </summary>
            public static new readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness),
                typeof(double),
                typeof(FixedImageCircle), 0.0,
                propertyChanged: (bindable, o, n) => ((FixedImageCircle)bindable).OnPropertyChanged(nameof(BorderThickness)), coerceValue: (bindable, o) => (double)o >= 0.0 ? o : 0.0);

            public new double BorderThickness
            {
                // Both accessors forward to the inherited CircleImage property.
                set { base.BorderThickness = value;  }
                get { return base.BorderThickness; }
            }
        }
        #endregion
    }

}
