/*
 * Builds a list cell holding an image and two gray labels in a flex layout, wrapped in a shadowed
 * frame inside a padded view.
 */
using Xamarin.Forms;

namespace FendaRex.Solmeza.Pages
{
	public partial class HomePage
	{
		/// <summary>
		/// Each call builds fresh views, so no view instance is shared between cells; the caller
		/// receives the ViewCell typed as object.
		/// </summary>
		private static object LoadContestTemplate()
		{
			var contestImage = new Image
			{
				Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(""),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0),
				VerticalOptions = LayoutOptions.Start
			};

			var lblContestHeader = new Label
			{
				StyleId = "lblContestHeader",
				Text = "About the Contest",
				FontSize = 12,
				TextColor = Color.Gray
			};

			var lblContestContent = new Label
			{
				StyleId = "lblContestContent",
				Text = "Lorem Ipsum is simply dummy text of the printing and typesetting industry. Lorem Ipsum ... The first line of Lorem Ipsum, \"Lorem ipsum dolor sit amet..\", comes",
				FontSize = 7,
				TextColor = Color.Gray
			};

			// FlexLayout defaults to a row without wrapping, so the three children sit side by
			// side in the order they are added.
			var contestLayout = new FlexLayout();
			contestLayout.Children.Add(contestImage);
			contestLayout.Children.Add(lblContestHeader);
			contestLayout.Children.Add(lblContestContent);

			var contestFrame = new Frame
			{
				HasShadow = true,
				Content = contestLayout
			};

			// The two-unit padding keeps the frame's shadow from touching neighbouring cells.
			var container = new ContentView
			{
				Padding = new Thickness(2),
				Content = contestFrame
			};

			return new ViewCell { View = container };
		}
	}
}
