/*
 * Builds in code the cell for a manager's goal summary on the home page. It has a title, then two
 * sections of which the CanSelectTarget binding shows one: the selection-period view, with
 * selected and not-selected counts and participant target lists, or the ended-period view, with
 * earned points, achieved counts and progress lists. Each section holds two lists bound to one
 * collection, and IsMinimumQualifierEnabled decides which list is visible. Helpers turn resource
 * keys, titles and binding paths into styled labels, header grids, count frames and list views.
 * The row-template classes adapt template factories to the Func<object> that DataTemplate takes,
 * and ManagerViewTemplate's root must be set before its LoadDataTemplate runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : ContentPage
    {
        private sealed partial class ManagerViewTemplate
        {
            internal object[] parentValues;

            /// <summary>
            /// Page whose Resources are searched first and whose handler receives list selections;
            /// if it is null, LoadDataTemplate throws a NullReferenceException at its first
            /// resource lookup.
            /// </summary>
            internal HomePage root;

            /// <summary>
            /// DataTemplate calls this each time it needs a cell, so every call builds a fresh view
            /// tree with its own name scope. Every binding below is a relative path resolved
            /// against the cell's BindingContext, which the views inherit.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                // Names registered below go into this per-cell scope, so two cells can each hold
                // an element named MviewSelectTarget without clashing.
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);

                // Looked up once and reused by each binding below that passes a flag through it.
                var booleanInverter = (IValueConverter)FindResource("booleanInverter");

                var content = new StackLayout { Spacing = 0 };
                content.Children.Add(CreateTitleLabel("Manager View", LayoutOptions.Center, TextAlignment.Center));

                // Goal selection period is still open
                var selectTarget = new StackLayout { VerticalOptions = LayoutOptions.Start };
                RegisterName(nameScope, "MviewSelectTarget", selectTarget);
                // Paired with selectTargetOver below, which binds the same CanSelectTarget path
                // through booleanInverter; the height is bound as well as the visibility.
                selectTarget.SetBinding(VisualElement.IsVisibleProperty, "CanSelectTarget");
                selectTarget.SetBinding(VisualElement.HeightRequestProperty, "HeightForSelectTarget");

                var selectionPeriodLive = new StackLayout { VerticalOptions = LayoutOptions.Start };
                RegisterName(nameScope, "GQSelectionPeriodLive", selectionPeriodLive);

                var selectionSummary = new StackLayout { Padding = new Thickness(5) };
                selectionSummary.Children.Add(CreateTitleLabel("Summary", LayoutOptions.Start, TextAlignment.Start));
                selectionSummary.Children.Add(CreateHeaderGrid(15, "Target Selected Count", "Not Selected Count"));
                selectionSummary.Children.Add(CreateCountFrame("GoalSelectedParticipantCount", "GoalNotSelectedParticipantCount"));
                selectionPeriodLive.Children.Add(selectionSummary);

                // The list's DataTemplate calls this object's LoadDataTemplate once for each row
                // it creates.
                var selectionTemplate = new GoalSelectionTemplate { root = root };
                var selectionList = CreateListView(
                    "ParticipantsGoalSelection",
                    CreateHeaderGrid(15, "Name", "Target", "MQ Target"),
                    new DataTemplate(selectionTemplate.LoadDataTemplate));
                RegisterName(nameScope, "lstGQselectionList", selectionList);
                // This list and the next both bind ParticipantsGoalSelection. The
                // IsMinimumQualifierEnabled flag, used directly here and through booleanInverter
                // there, picks the visible list, and the headers differ only by the MQ Target
                // column.
                selectionList.SetBinding(VisualElement.IsVisibleProperty, "IsMinimumQualifierEnabled");
                selectionList.Margin = new Thickness(0, 20, 0, 0);
                // A fixed height, unlike the two progress lists below, whose heights are bound.
                selectionList.HeightRequest = 300;
                selectionPeriodLive.Children.Add(new ScrollView { Content = selectionList });

                var selectionWithoutQualifierTemplate = new GoalSelectionWithoutQualifierTemplate { root = root };
                var selectionListWithoutQualifier = CreateListView(
                    "ParticipantsGoalSelection",
                    CreateHeaderGrid(15, "Name", "Target"),
                    new DataTemplate(selectionWithoutQualifierTemplate.LoadDataTemplate));
                RegisterName(nameScope, "lstGQselectionList2", selectionListWithoutQualifier);
                selectionListWithoutQualifier.SetBinding(VisualElement.IsVisibleProperty, "IsMinimumQualifierEnabled", converter: booleanInverter);
                selectionListWithoutQualifier.HeightRequest = 300;
                selectionPeriodLive.Children.Add(new ScrollView { Content = selectionListWithoutQualifier });

                selectTarget.Children.Add(selectionPeriodLive);
                content.Children.Add(selectTarget);

                // Goal selection period has ended
                var selectTargetOver = new StackLayout { VerticalOptions = LayoutOptions.Start };
                RegisterName(nameScope, "MviewSelectTargetover", selectTargetOver);
                // The same CanSelectTarget flag as selectTarget, passed through booleanInverter,
                // so these two sections share one switch.
                selectTargetOver.SetBinding(VisualElement.IsVisibleProperty, "CanSelectTarget", converter: booleanInverter);
                selectTargetOver.SetBinding(VisualElement.HeightRequestProperty, "HeightForSelectTargetOver");

                var selectionPeriodEnded = new StackLayout { VerticalOptions = LayoutOptions.Start };
                RegisterName(nameScope, "GQSelectionPeriodEnded", selectionPeriodEnded);

                var progressSummary = new StackLayout { Padding = new Thickness(5) };
                progressSummary.Children.Add(CreateTitleLabel("Summary", LayoutOptions.Start, TextAlignment.Start));

                // A horizontal row reading "You Earned <points> Points", in which only the middle
                // label is bound.
                var earnedRow = new StackLayout
                {
                    Padding = new Thickness(0, 10, 10, 10),
                    Orientation = StackOrientation.Horizontal
                };
                earnedRow.Children.Add(new Label { HorizontalOptions = LayoutOptions.Start, Text = "You Earned" });
                var earnedPoints = new Label { HorizontalOptions = LayoutOptions.Start, FontAttributes = FontAttributes.Bold };
                earnedPoints.SetBinding(Label.TextProperty, "ManagerEarnedPoints");
                earnedRow.Children.Add(earnedPoints);
                earnedRow.Children.Add(new Label { HorizontalOptions = LayoutOptions.Start, Text = "Points" });
                progressSummary.Children.Add(earnedRow);

                progressSummary.Children.Add(CreateHeaderGrid(15, "Achieved count", "Not Achieved count"));
                progressSummary.Children.Add(CreateCountFrame("ParticipantsAchivedTargetCount", "ParticipantsNotAchivedTargetCount"));
                selectionPeriodEnded.Children.Add(progressSummary);

                var progressTemplate = new GoalProgressTemplate { root = root };
                var progressList = CreateListView(
                    "ParticipantGoalAchieved",
                    CreateHeaderGrid(12, "Name", "Target", "Achieved", "MQ", "Achieved"),
                    new DataTemplate(progressTemplate.LoadDataTemplate));
                RegisterName(nameScope, "lstGQProgressList", progressList);
                progressList.SetBinding(VisualElement.IsVisibleProperty, "IsMinimumQualifierEnabled");
                progressList.SetBinding(VisualElement.HeightRequestProperty, "HeightRequestForMQEnabled");
                // Selection events on both progress lists go to the page's ClearListItemSelection
                // handler.
                progressList.ItemSelected += root.ClearListItemSelection;
                // An unboxing cast: the resource must be a Color, or this throws
                // InvalidCastException.
                progressList.SeparatorColor = (Color)FindResource("primaryColor");
                selectionPeriodEnded.Children.Add(new ScrollView { Content = progressList });

                var progressWithoutQualifierTemplate = new GoalProgressWithoutQualifierTemplate { root = root };
                var progressListWithoutQualifier = CreateListView(
                    "ParticipantGoalAchieved",
                    CreateHeaderGrid(15, "Name", "Target", "Achieved"),
                    new DataTemplate(progressWithoutQualifierTemplate.LoadDataTemplate));
                progressListWithoutQualifier.SetBinding(VisualElement.IsVisibleProperty, "IsMinimumQualifierEnabled", converter: booleanInverter);
                progressListWithoutQualifier.SetBinding(VisualElement.HeightRequestProperty, "HeightRequestForMQDisabled");
                progressListWithoutQualifier.ItemSelected += root.ClearListItemSelection;
                progressListWithoutQualifier.SeparatorColor = (Color)FindResource("primaryColor");
                selectionPeriodEnded.Children.Add(new ScrollView { Content = progressListWithoutQualifier });

                selectTargetOver.Children.Add(selectionPeriodEnded);
                content.Children.Add(selectTargetOver);

                // The padded ContentView becomes the cell's single view; the ViewCell is returned
                // as object, the type DataTemplate's loader returns.
                cell.View = new ContentView { Padding = new Thickness(2), Content = content };
                return cell;
            }

            /// <summary>
            /// Registers the element in the cell's scope and, when it has no StyleId yet, reuses
            /// the name as its StyleId; an existing StyleId is left unchanged.
            /// </summary>
            private static void RegisterName(INameScope nameScope, string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                {
                    element.StyleId = name;
                }
            }

            /// <summary>
            /// Page resources win: a key found in root.Resources is returned even if
            /// Application.Current.Resources also has it, and the application dictionary is indexed
            /// only on a miss.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                if (root.Resources.TryGetValue(key, out value))
                {
                    return value;
                }
                return Application.Current.Resources[key];
            }

            private Label CreateTitleLabel(string text, LayoutOptions horizontalOptions, TextAlignment textAlignment)
            {
                return new Label
                {
                    HorizontalOptions = horizontalOptions,
                    HorizontalTextAlignment = textAlignment,
                    Style = (Style)FindResource("hubComponentTitleLabelStyle"),
                    Text = text
                };
            }

            /// <summary>
            /// Adds one default, star-sized column per title and centers each title in row 0 of its
            /// own column. For example, three titles give three equal columns holding them left to
            /// right, while no titles give an empty grid.
            /// </summary>
            private Grid CreateHeaderGrid(double fontSize, params string[] titles)
            {
                var grid = new Grid
                {
                    HeightRequest = 35,
                    Padding = new Thickness(10),
                    BackgroundColor = (Color)FindResource("primaryButtonBackgroundColor")
                };
                // All columns are declared before any child is placed, so each child's column
                // index refers to a defined column.
                for (int column = 0; column < titles.Length; column++)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                }
                for (int column = 0; column < titles.Length; column++)
                {
                    var label = new Label
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        FontSize = fontSize,
                        Text = titles[column]
                    };
                    grid.Children.Add(label, column, 0);
                }
                return grid;
            }

            /// <summary>
            /// A centered label whose Text is bound to the given path on the binding context it
            /// inherits.
            /// </summary>
            private static Label CreateCountLabel(string path)
            {
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 15
                };
                label.SetBinding(Label.TextProperty, path);
                return label;
            }

            /// <summary>
            /// Two equal columns with the first path on the left and the second on the right,
            /// matching the two-title header the callers place just above it. The -5 top margin
            /// pulls the frame 5 units up toward that header.
            /// </summary>
            private static Frame CreateCountFrame(string firstPath, string secondPath)
            {
                var grid = new Grid
                {
                    HeightRequest = 35,
                    BackgroundColor = Color.White,
                    Padding = new Thickness(10)
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.Children.Add(CreateCountLabel(firstPath), 0, 0);
                grid.Children.Add(CreateCountLabel(secondPath), 1, 0);

                return new Frame
                {
                    BorderColor = Color.Gray,
                    CornerRadius = 0f,
                    Margin = new Thickness(0, -5, 0, 0),
                    Padding = new Thickness(10),
                    Content = grid
                };
            }

            /// <summary>
            /// RetainElement keeps one cell per item instead of recycling cells, and HasUnevenRows
            /// lets each row take the height its template produces. The ItemsSource path resolves
            /// against the list's inherited binding context.
            /// </summary>
            private static ListView CreateListView(string itemsSourcePath, View header, DataTemplate itemTemplate)
            {
                var listView = new ListView(ListViewCachingStrategy.RetainElement)
                {
                    HasUnevenRows = true,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Footer = "",
                    Header = header,
                    ItemTemplate = itemTemplate
                };
                listView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, itemsSourcePath);
                return listView;
            }
        }

        // Row templates of the lists above; the Create*Template methods draw the rows.
        private abstract class RowTemplate
        {
            internal object[] parentValues;

            internal HomePage root;

            /// <summary>
            /// Each subclass's expression-bodied getter calls its factory on every read, so each
            /// access yields a newly made DataTemplate.
            /// </summary>
            protected abstract DataTemplate Template { get; }

            /// <summary>
            /// Matches the Func&lt;object&gt; that DataTemplate's constructor takes, so it can be
            /// passed as a method group; each call materializes one row's content from a freshly
            /// made template.
            /// </summary>
            internal object LoadDataTemplate()
            {
                return Template.CreateContent();
            }
        }

        private sealed class GoalSelectionTemplate : RowTemplate
        {
            /// <summary>
            /// Rows for the selection list that shows the MQ Target column.
            /// </summary>
            protected override DataTemplate Template => CreateUserTargetMQItemTemplate();
        }

        private sealed class GoalSelectionWithoutQualifierTemplate : RowTemplate
        {
            /// <summary>
            /// Rows for the selection list shown when the qualifier flag is off.
            /// </summary>
            protected override DataTemplate Template => CreateUserTargetItemTemplate();
        }

        private sealed class GoalProgressTemplate : RowTemplate
        {
            /// <summary>
            /// Rows for the five-column progress list.
            /// </summary>
            protected override DataTemplate Template => CreateMinimumQualifierTemplate();
        }

        private sealed class GoalProgressWithoutQualifierTemplate : RowTemplate
        {
            /// <summary>
            /// Rows for the three-column progress list.
            /// </summary>
            protected override DataTemplate Template => CreateUserTargetTemplate();
        }
    }
}
