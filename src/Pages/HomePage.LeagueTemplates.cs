/*
 * Builds in code the list cell that shows one league card on the home page: a title, bound text
 * above and below, a three-column header and a nested participant list, all framed and flanked by
 * previous and next arrow labels. Text, items and arrow visibility all come from bindings resolved
 * against the cell's binding context. Arrow taps go to LeaguePrevious_Clicked and
 * LeagueNext_Clicked. Participant rows are produced by CreateParticipantCell from the template
 * returned by CreateRankingItemTemplate.
 */
using System;
using FendaRex.Solmeza.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Nests the layout as cardGrid (arrow, content, arrow) holding contentGrid, which holds
        /// leagueGrid with its five rows; the result is wrapped in a Frame and a padded ContentView
        /// before it becomes the ViewCell.
        /// </summary>
        private ViewCell CreateLeagueCell()
        {
            // Each header label is centred in both directions and placed in the given column of
            // headerGrid; its look comes from the shared listHeaderLabelStyle resource.
            Label CreateHeaderLabel(string text, int column)
            {
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindStaticResource("listHeaderLabelStyle"),
                    Text = text
                };
                Grid.SetColumn(label, column);
                return label;
            }

            // The arrow is 20 units wide, matching the fixed 20-unit side columns of cardGrid, on
            // a black background at alpha 128 of 255, so it is about half transparent.
            Label CreateArrowLabel(string text, int column, LayoutOptions horizontalOptions, string visibilityPath, EventHandler tapped)
            {
                var label = new Label
                {
                    Text = text,
                    FontFamily = "Segoe MDL2 Assets",
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.White,
                    BackgroundColor = Color.FromRgba(0, 0, 0, 128),
                    WidthRequest = 20,
                    HeightRequest = 40,
                    HorizontalOptions = horizontalOptions,
                    VerticalOptions = LayoutOptions.Center
                };
                // The path has no Data prefix, so the visibility flags are read directly from the
                // binding context, while the text and items bindings read members under Data.
                label.SetBinding(IsVisibleProperty, visibilityPath);
                Grid.SetColumn(label, column);
                // Label has no click event, so a tap gesture recognizer attaches the given handler
                // to the label.
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += tapped;
                label.GestureRecognizers.Add(tapGesture);
                return label;
            }

            var leagueTitleLabel = new Label
            {
                Style = (Style)FindStaticResource("hubComponentTitleLabelStyle"),
                Text = "League"
            };
            Grid.SetRow(leagueTitleLabel, 0);

            var aboveLeagueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            aboveLeagueLabel.SetBinding(Label.TextProperty, "Data.TextForAboveLeague");
            Grid.SetRow(aboveLeagueLabel, 1);

            // The star widths 0.2, 0.6 and 0.2 share the header width in the ratio 1:3:1, so
            // Participant gets three times the space of Rank or Result.
            var headerGrid = new Grid
            {
                BackgroundColor = (Color)FindStaticResource("primaryColor"),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.6, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) }
                }
            };
            Grid.SetRow(headerGrid, 2);
            headerGrid.Children.Add(CreateHeaderLabel("Rank", 0));
            headerGrid.Children.Add(CreateHeaderLabel("Participant", 1));
            headerGrid.Children.Add(CreateHeaderLabel("Result", 2));

            // RecycleElement reuses row cells while scrolling, and the fixed RowHeight of 50 keeps
            // every participant row the same height.
            var participantList = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                StyleId = "ParticipantList",
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowHeight = 50,
                SeparatorVisibility = SeparatorVisibility.None
            };
            Grid.SetRow(participantList, 3);
            participantList.SetBinding(ListView.ItemsSourceProperty, "Data.Items");
            // Selection events on the participant list are routed to ClearListItemSelection.
            participantList.ItemSelected += ClearListItemSelection;
            // The factory overload calls CreateParticipantCell once for each cell the list needs,
            // instead of sharing one view.
            participantList.ItemTemplate = new DataTemplate(CreateParticipantCell);

            var belowLeagueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            belowLeagueLabel.SetBinding(Label.TextProperty, "Data.TextForBelowLeague");
            Grid.SetRow(belowLeagueLabel, 4);

            // Only the fourth row is Star, so the participant list takes whatever height is left
            // after the Auto rows for title, text and header.
            var leagueGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            Grid.SetRow(leagueGrid, 0);
            leagueGrid.Children.Add(leagueTitleLabel);
            leagueGrid.Children.Add(aboveLeagueLabel);
            leagueGrid.Children.Add(headerGrid);
            leagueGrid.Children.Add(participantList);
            leagueGrid.Children.Add(belowLeagueLabel);

            var contentGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            // Column 1 is the Star column between the two 20-unit arrow columns, so the league
            // content fills the middle of the card.
            Grid.SetColumn(contentGrid, 1);
            contentGrid.Children.Add(leagueGrid);

            var cardGrid = new Grid
            {
                ColumnSpacing = 1,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(20) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(20) }
                }
            };
            cardGrid.Children.Add(contentGrid);
            // The previous arrow sits in column 0, aligned to the start; the next arrow below
            // mirrors it in column 2, aligned to the end.
            cardGrid.Children.Add(CreateArrowLabel("<", 0, LayoutOptions.Start, "IsLeaguePreviousVisible", LeaguePrevious_Clicked));
            cardGrid.Children.Add(CreateArrowLabel(">", 2, LayoutOptions.End, "IsLeagueNextVisible", LeagueNext_Clicked));

            var frame = new Frame
            {
                HasShadow = true,
                Content = cardGrid
            };

            // The padding of 2 puts a small gap around the shadowed frame inside the cell.
            var container = new ContentView
            {
                Padding = new Thickness(2),
                Content = frame
            };

            return new ViewCell { View = container };
        }

        /// <summary>
        /// Calls CreateContent on the ranking template each time, so every participant row gets its
        /// own new view tree.
        /// </summary>
        private object CreateParticipantCell()
        {
            return CreateRankingItemTemplate().CreateContent();
        }
    }
}
