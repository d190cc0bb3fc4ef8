/*
 * Builds in code the two list-cell templates the home page uses: a three-column ranking row and a
 * shadowed card holding a titled chart. Each factory lambda runs once per cell and creates fresh
 * views. The row's labels bind to properties of whatever item becomes the cell's binding context.
 * The chart has no bindings here and instead hands its binding-context changes to a page handler.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using FendaRex.Solmeza.Models;
using FreshMvvm;
using Microcharts;
using Microcharts.Forms;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Microcharts.ChartEntry;

namespace FendaRex.Solmeza.Pages
{
	public partial class HomePage : ContentPage, INotifyPropertyChanged
	{
		#region Constructors
		#endregion

		#region Methods

		private DataTemplate CreateRankingItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var grid = new Grid();
				// Background follows the item's IsWinner through a converter taken from static
				// resources; a resource that is not an IValueConverter makes this cast throw.
				grid.SetBinding(VisualElement.BackgroundColorProperty,
					new Binding("IsWinner", BindingMode.OneWay, (IValueConverter)FindStaticResource("isWinnerToBgColorConverter")));
				// Star widths .2/.6/.2 give a 1:3:1 split, so 100 units of width become 20, 60 and
				// 20 for rank, name and result.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.2, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.6, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.2, GridUnitType.Star) });

				var rankLabel = new Label
				{
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(rankLabel, 0);
				rankLabel.SetBinding(Label.TextProperty, "Rank");
				grid.Children.Add(rankLabel);

				var nameLabel = new Label
				{
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(nameLabel, 1);
				nameLabel.SetBinding(Label.TextProperty, "FullName");
				grid.Children.Add(nameLabel);

				var resultLabel = new Label
				{
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(resultLabel, 2);
				resultLabel.SetBinding(Label.TextProperty, "Result");
				grid.Children.Add(resultLabel);

				// The 2-unit top margin leaves a gap between consecutive rows.
				return new ViewCell
				{
					View = new ContentView
					{
						Margin = new Thickness(0, 2, 0, 0),
						Content = grid
					}
				};
			});
		}

		private DataTemplate CreatePerformanceInfographicTemplate()
		{
			return new DataTemplate(() =>
			{
				var titleLabel = new Label
				{
					Style = (Style)FindStaticResource("hubComponentTitleLabelStyle"),
					Text = "My Performance Infographic"
				};

				var chartView = new ChartView
				{
					StyleId = "radialChart",
					HeightRequest = 300,
					Margin = new Thickness(16)
				};
				// Subscribing inside the factory attaches the handler to every created chart, so
				// each cell reacts when its item arrives as binding context.
				chartView.BindingContextChanged += ChartView_BindingContextChanged_2;

				var stack = new StackLayout();
				stack.Children.Add(titleLabel);
				stack.Children.Add(chartView);

				return new ViewCell
				{
					View = new ContentView
					{
						Padding = new Thickness(2),
						Content = new Frame
						{
							HasShadow = true,
							Content = stack
						}
					}
				};
			});
		}
		#endregion

    }


}
