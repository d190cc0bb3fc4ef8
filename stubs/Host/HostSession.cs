// The phone's host program: starts the app on the UI thread, shows the current page as text and runs the user's commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Solmeza.Host
{
    public sealed class HostSession : IDisposable
    {
        // An alert, action sheet or question the app is waiting for the user to answer.
        sealed class Pending
        {
            public string Text;
            public string[] Buttons;
            public string Accept;
            public string Cancel;
            public Action<string, bool> Answer;
        }

        // One numbered line of the shown page.
        sealed class Target
        {
            public object Element;
            public ListView List;
            public object Item;
        }

        static readonly TimeSpan WaitTimeout = TimeSpan.FromSeconds(20);

        readonly StringBuilder printed = new StringBuilder();
        readonly List<Pending> pending = new List<Pending>();
        readonly List<Target> targets = new List<Target>();
        readonly UiThread ui;
        Application app;
        bool anyNewAppearing;
        Page lastDetail;

        HostSession()
        {
            ui = new UiThread(Print);
        }

        public static HostSession Start(string dataDirectory)
        {
            return Start(dataDirectory, () => new FendaRex.Solmeza.App());
        }

        public static HostSession Start(string dataDirectory, Func<Application> createApp)
        {
            var session = new HostSession();
            Directory.CreateDirectory(dataDirectory);
            HostBridge.AppDataDirectory = dataDirectory;
            HostBridge.MainThread = session.ui;
            HostBridge.Print = session.Print;
            HostBridge.Alert = session.Alert;
            HostBridge.ActionSheet = session.ActionSheet;
            HostBridge.Ask = session.Ask;
            HostBridge.Popups.Clear();
            try
            {
                session.ui.Invoke(() =>
                {
                    session.app = createApp();
                    session.app.SendStart();
                    return true;
                });
            }
            catch (Exception e)
            {
                session.Print("EXCEPTION: " + e);
            }
            session.WaitIdle();
            return session;
        }

        public Application App
        {
            get { return app; }
        }

        // The page on screen: the top popup, else the top modal page, else the main page (navigation and master-detail resolved).
        public Page CurrentPage
        {
            get { return ui.Invoke(() => FindCurrentPage()); }
        }

        void Print(string line)
        {
            lock (printed)
            {
                printed.AppendLine(line);
            }
        }

        string TakePrinted()
        {
            lock (printed)
            {
                string text = printed.ToString();
                printed.Clear();
                return text;
            }
        }

        /// <summary>
        /// Xamarin.Forms DisplayAlert shows a native dialog that the user taps. Here the alert is
        /// only queued as text, and its task finishes when a later ok, cancel or answer command
        /// resolves it. Until then, Execute refuses every other page command.
        /// </summary>
        Task<bool> Alert(string title, string message, string accept, string cancel)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            string buttons = cancel == null ? accept : accept + "/" + cancel;
            AddPending(new Pending
            {
                Text = "ALERT " + title + ": " + message + " [" + buttons + "]",
                Accept = accept,
                Cancel = cancel,
                Answer = (text, ok) => done.TrySetResult(ok)
            });
            return done.Task;
        }

        /// <summary>
        /// Xamarin.Forms DisplayActionSheet shows buttons and returns the text of the tapped one,
        /// or the cancel text. Here the choices are printed with indexes, the destruction button
        /// comes first as choice 0, and ok answers with that first choice; with no choices, ok
        /// gives the cancel text.
        /// </summary>
        Task<string> ActionSheet(string title, string cancel, string destruction, string[] buttons)
        {
            var done = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            var choices = new List<string>();
            if (destruction != null)
            {
                choices.Add(destruction);
            }
            choices.AddRange(buttons.Where(b => b != null));
            var text = new StringBuilder("ACTIONS " + title + ":");
            for (int i = 0; i < choices.Count; i++)
            {
                text.Append(" " + i + ") " + choices[i]);
            }
            if (cancel != null)
            {
                text.Append(" [" + cancel + "]");
            }
            AddPending(new Pending
            {
                Text = text.ToString(),
                Buttons = choices.ToArray(),
                Accept = choices.FirstOrDefault(),
                Cancel = cancel,
                Answer = (answer, ok) => done.TrySetResult(ok ? answer : cancel)
            });
            return done.Task;
        }

        Task<string> Ask(string prompt)
        {
            var done = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            AddPending(new Pending
            {
                Text = "ASK " + prompt,
                Accept = "",
                Answer = (answer, ok) => done.TrySetResult(ok ? answer : null)
            });
            return done.Task;
        }

        void AddPending(Pending item)
        {
            lock (pending)
            {
                pending.Add(item);
            }
        }

        Pending FirstPending()
        {
            lock (pending)
            {
                return pending.FirstOrDefault();
            }
        }

        public void WaitIdle()
        {
            if (!ui.WaitIdle(() => FirstPending() != null, WaitTimeout))
            {
                Print("(still busy after " + WaitTimeout.TotalSeconds + " s)");
            }
        }

        public string Show()
        {
            WaitIdle();
            string page = Render();
            return TakePrinted() + page;
        }

        // Runs one command and returns what was printed, then the page as shown afterwards.
        public string Run(string command)
        {
            command = (command ?? "").Trim();
            int space = command.IndexOf(' ');
            string verb = (space < 0 ? command : command.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            try
            {
                Execute(verb, rest);
            }
            catch (ArgumentException e)
            {
                Print("(" + e.Message + ")");
            }
            catch (FormatException e)
            {
                Print("(" + e.Message + ")");
            }
            catch (Exception e)
            {
                Print("EXCEPTION: " + e);
            }
            if (verb == "quit")
            {
                return TakePrinted();
            }
            return Show();
        }

        void Execute(string verb, string rest)
        {
            var question = FirstPending();
            switch (verb)
            {
                case "":
                case "show":
                case "wait":
                    return;
                case "ok":
                case "cancel":
                case "answer":
                    if (question == null)
                    {
                        Print("(nothing to answer)");
                        return;
                    }
                    lock (pending)
                    {
                        pending.Remove(question);
                    }
                    if (verb == "ok")
                    {
                        question.Answer(question.Accept, question.Accept != null);
                    }
                    else if (verb == "cancel")
                    {
                        question.Answer(question.Cancel, false);
                    }
                    else
                    {
                        int index;
                        string answer = rest;
                        if (question.Buttons != null && int.TryParse(rest, out index) && index >= 0 && index < question.Buttons.Length)
                        {
                            answer = question.Buttons[index];
                        }
                        question.Answer(answer, question.Cancel == null || answer != question.Cancel);
                    }
                    return;
                case "quit":
                    ui.Invoke(() =>
                    {
                        app?.SendSleep();
                        return true;
                    });
                    return;
            }
            if (question != null)
            {
                Print("(answer the alert first: ok, cancel or answer text)");
                return;
            }
            string[] words = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            ui.Invoke(() =>
            {
                ExecuteOnUi(verb, words);
                return true;
            });
        }

        Target GetTarget(string[] words)
        {
            int number;
            if (words.Length == 0 || !int.TryParse(words[0], out number) || number < 1 || number > targets.Count)
            {
                throw new ArgumentException("no element with that number (see the numbers on the shown page)");
            }
            return targets[number - 1];
        }

        void ExecuteOnUi(string verb, string[] words)
        {
            string argument = words.Length > 1 ? words[1] : "";
            switch (verb)
            {
                case "tap":
                    Tap(GetTarget(words));
                    break;
                case "type":
                {
                    var target = GetTarget(words).Element;
                    var entry = target as Entry;
                    var web = target as WebView;
                    if (entry != null)
                    {
                        // Real typing changes Text one keystroke at a time and raises Completed
                        // only when the user presses return. Here the whole text is set at once,
                        // and Completed is always sent, between a Focus call and an Unfocus call.
                        entry.Focus();
                        entry.Text = argument;
                        entry.SendCompleted();
                        entry.Unfocus();
                    }
                    else if (web != null)
                    {
                        web.SendNavigating(argument);
                    }
                    else
                    {
                        throw new ArgumentException("that element does not take text");
                    }
                    break;
                }
                case "check":
                {
                    var box = GetTarget(words).Element as CheckBox ?? throw new ArgumentException("that element is not a check box");
                    box.IsChecked = !box.IsChecked;
                    break;
                }
                case "pick":
                {
                    var picker = GetTarget(words).Element as Picker ?? throw new ArgumentException("that element is not a picker");
                    picker.Focus();
                    picker.SelectedIndex = int.Parse(argument, CultureInfo.InvariantCulture);
                    picker.Unfocus();
                    break;
                }
                case "date":
                {
                    var picker = GetTarget(words).Element as DatePicker ?? throw new ArgumentException("that element is not a date picker");
                    picker.Focus();
                    picker.Date = DateTime.ParseExact(argument, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    picker.Unfocus();
                    break;
                }
                case "item":
                {
                    var list = GetTarget(words).Element as ListView ?? throw new ArgumentException("that element is not a list");
                    var items = list.HostRows().Where(r => !r.Item3).Select(r => r.Item2).ToList();
                    int index = int.Parse(argument, CultureInfo.InvariantCulture);
                    if (index < 0 || index >= items.Count)
                    {
                        throw new ArgumentException("the list has " + items.Count + " items");
                    }
                    list.SendItemTapped(items[index]);
                    break;
                }
                case "back":
                    Back();
                    break;
                case "menu":
                {
                    var masterDetail = FindMasterDetail();
                    if (masterDetail == null || masterDetail.Master == null)
                    {
                        throw new ArgumentException("this page has no menu");
                    }
                    masterDetail.IsPresented = true;
                    lastDetail = masterDetail.Detail;
                    break;
                }
                default:
                    throw new ArgumentException("unknown command: " + verb + " (tap N, type N text, check N, pick N index, date N yyyy-mm-dd, item N index, back, menu, ok, cancel, answer text, wait, show, quit)");
            }
        }

        void Tap(Target target)
        {
            if (target.List != null)
            {
                target.List.SendItemTapped(target.Item);
                return;
            }
            var element = target.Element;
            var visual = element as VisualElement;
            if (visual != null && (!visual.IsEnabled || visual.InputTransparent))
            {
                Print("(disabled)");
                return;
            }
            var view = element as View;
            var tap = view?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (tap != null)
            {
                tap.SendTapped(view);
                return;
            }
            if (element is Button)
            {
                ((Button)element).SendClicked();
            }
            else if (element is MenuItem)
            {
                ((MenuItem)element).SendClicked();
            }
            else if (element is CheckBox)
            {
                ((CheckBox)element).IsChecked = !((CheckBox)element).IsChecked;
            }
            else if (element is VisualElement)
            {
                ((VisualElement)element).Focus();
            }
        }

        void Back()
        {
            if (HostBridge.Popups.Count > 0)
            {
                var popup = HostBridge.Popups[HostBridge.Popups.Count - 1];
                if (!popup.SendBackButtonPressed())
                {
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                }
                return;
            }
            var modals = app.MainPage?.Navigation.ModalStack ?? new List<Page>();
            if (modals.Count > 0)
            {
                var modal = modals[modals.Count - 1];
                if (!modal.SendBackButtonPressed())
                {
                    modal.Navigation.PopModalAsync();
                }
                return;
            }
            if (app.MainPage == null || !app.MainPage.SendBackButtonPressed())
            {
                // On an Android phone, an unhandled back press on the root page leaves the app.
                // Here the app keeps running and only a note is printed.
                Print("(back: the app would close)");
            }
        }

        MasterDetailPage FindMasterDetail()
        {
            Page page = TopPage();
            while (page != null)
            {
                if (page is MasterDetailPage)
                {
                    return (MasterDetailPage)page;
                }
                page = (page as NavigationPage)?.CurrentPage;
            }
            return null;
        }

        Page TopPage()
        {
            if (HostBridge.Popups.Count > 0)
            {
                return HostBridge.Popups[HostBridge.Popups.Count - 1];
            }
            if (app == null || app.MainPage == null)
            {
                return null;
            }
            var modals = app.MainPage.Navigation.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
        }

        Page FindCurrentPage()
        {
            Page page = TopPage();
            while (true)
            {
                var navigation = page as NavigationPage;
                var masterDetail = page as MasterDetailPage;
                if (navigation != null && navigation.CurrentPage != null)
                {
                    page = navigation.CurrentPage;
                }
                else if (masterDetail != null)
                {
                    if (masterDetail.IsPresented && lastDetail != null && masterDetail.Detail != lastDetail)
                    {
                        masterDetail.IsPresented = false;
                    }
                    lastDetail = masterDetail.Detail;
                    page = masterDetail.IsPresented && masterDetail.Master != null ? masterDetail.Master : masterDetail.Detail;
                    if (page == null)
                    {
                        return masterDetail;
                    }
                }
                else
                {
                    return page;
                }
            }
        }

        string Render()
        {
            string text = "";
            for (int round = 0; round < 3; round++)
            {
                anyNewAppearing = false;
                text = ui.Invoke(() => RenderOnUi());
                if (!anyNewAppearing)
                {
                    break;
                }
                WaitIdle();
                text = TakePrinted() + ui.Invoke(() => RenderOnUi());
                if (!anyNewAppearing)
                {
                    break;
                }
            }
            var question = FirstPending();
            if (question != null)
            {
                text += question.Text + Environment.NewLine;
            }
            return text;
        }

        string RenderOnUi()
        {
            targets.Clear();
            var output = new StringBuilder();
            var page = FindCurrentPage();
            if (page == null)
            {
                output.AppendLine("=== (no page) ===");
                return output.ToString();
            }
            output.AppendLine("=== " + (page.Title ?? page.GetType().Name) + " ===");
            if (page.IsBusy)
            {
                output.AppendLine("(busy)");
            }
            foreach (var item in page.ToolbarItems)
            {
                Add(output, 0, item, "toolbar: " + (item.Text ?? Path.GetFileName(item.Icon?.File ?? "")));
            }
            var content = page as ContentPage;
            if (content != null)
            {
                Walk(output, content.Content, 0);
            }
            return output.ToString();
        }

        void Add(StringBuilder output, int depth, object element, string text)
        {
            targets.Add(new Target { Element = element });
            output.Append(new string(' ', depth * 2)).Append(targets.Count).Append(". ").AppendLine(text);
        }

        static string OneLine(string text, int max = 200)
        {
            if (text == null)
            {
                return "";
            }
            text = Regex.Replace(text, @"\s+", " ").Trim();
            return text.Length > max ? text.Substring(0, max) + "..." : text;
        }

        // An <img> of a web view's HTML: its URL, or for inline data the type and size.
        static string ImageRef(string src)
        {
            var data = Regex.Match(src, "^data:([^;,]*);base64,(.*)$");
            return data.Success ? data.Groups[1].Value + ", " + Convert.FromBase64String(data.Groups[2].Value).Length + " bytes" : src;
        }

        static string ImageName(ImageSource source)
        {
            if (source is FileImageSource)
            {
                return Path.GetFileName(((FileImageSource)source).File ?? "");
            }
            if (source is UriImageSource)
            {
                return ((UriImageSource)source).Uri?.ToString();
            }
            return source == null ? "(none)" : "(stream)";
        }

        void Walk(StringBuilder output, Element element, int depth)
        {
            if (element == null)
            {
                return;
            }
            var visual = element as VisualElement;
            if (visual != null && !visual.IsVisible)
            {
                return;
            }
            var view = element as View;
            bool tappable = view != null && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            string tap = tappable ? " (tap)" : "";
            string disabled = visual != null && !visual.IsEnabled ? " (disabled)" : "";
            var hostText = element as IHostText;
            if (hostText != null)
            {
                Add(output, depth, element, OneLine(hostText.HostText, 2000) + tap);
                return;
            }
            switch (element)
            {
                case Label label:
                {
                    string text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (!string.IsNullOrWhiteSpace(text) || tappable)
                    {
                        Add(output, depth, element, OneLine(text) + tap);
                    }
                    return;
                }
                case Entry entry:
                {
                    string text = entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text;
                    Add(output, depth, element, "[" + text + "]" + (string.IsNullOrEmpty(entry.Placeholder) ? "" : " (" + entry.Placeholder + ")") + disabled + tap);
                    return;
                }
                case Button button:
                    Add(output, depth, element, "<" + button.Text + ">" + disabled + tap);
                    return;
                case CheckBox box:
                    Add(output, depth, element, (box.IsChecked ? "[x]" : "[ ]") + disabled + tap);
                    return;
                case Picker picker:
                {
                    var choices = picker.ItemsSource != null ? picker.ItemsSource.Cast<object>().Select(picker.GetDisplayText).ToList() : picker.Items.ToList();
                    string selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < choices.Count ? choices[picker.SelectedIndex] : "(none)";
                    string list = string.Join(" ", choices.Select((c, i) => i + ")" + c));
                    Add(output, depth, element, "pick " + (picker.Title ?? "") + ": " + selected + disabled + tap + " {" + OneLine(list, 1000) + "}");
                    return;
                }
                case DatePicker datePicker:
                    Add(output, depth, element, "date: " + datePicker.Date.ToString(string.IsNullOrEmpty(datePicker.Format) ? "d" : datePicker.Format, CultureInfo.InvariantCulture) + disabled + tap);
                    return;
                case Image image:
                    Add(output, depth, element, "image: " + ImageName(image.Source) + tap);
                    return;
                case WebView web:
                {
                    string text = web.Source is UrlWebViewSource ? ((UrlWebViewSource)web.Source).Url : web.Source is HtmlWebViewSource ? OneLine(Regex.Replace(Regex.Replace(((HtmlWebViewSource)web.Source).Html ?? "", "<img\\b[^>]*>", m => " [image: " + ImageRef(Regex.Match(m.Value, "\\ssrc=\"([^\"]*)\"").Groups[1].Value) + "] "), "<[^>]*?\\b(action|value)=['\"]([^'\"]*)['\"][^>]*>|<[^>]*>", m => m.Groups[1].Success ? " " + m.Groups[1].Value + "=" + m.Groups[2].Value + " " : " "), 500) : "(empty)";
                    Add(output, depth, element, "web: " + text + tap);
                    return;
                }
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                    {
                        Add(output, depth, element, "(loading...)");
                    }
                    return;
                case ProgressBar progress:
                    Add(output, depth, element, "progress " + Math.Round(progress.Progress * 100) + "%");
                    return;
                case ListView list:
                    WalkList(output, list, depth, tap);
                    return;
                case ContentView contentView:
                    if (tappable)
                    {
                        Add(output, depth, element, "(tap)");
                        depth++;
                    }
                    Walk(output, contentView.Content, depth);
                    return;
                case ScrollView scroll:
                    Walk(output, scroll.Content, depth);
                    return;
                case Layout<View> layout:
                    if (tappable)
                    {
                        Add(output, depth, element, "(tap)");
                        depth++;
                    }
                    foreach (var child in layout.Children.ToList())
                    {
                        Walk(output, child, depth);
                    }
                    return;
                case ViewCell viewCell:
                    Walk(output, viewCell.View, depth);
                    return;
                case TextCell textCell:
                    Add(output, depth, element, OneLine(textCell.Text) + (string.IsNullOrEmpty(textCell.Detail) ? "" : " / " + OneLine(textCell.Detail)));
                    return;
                default:
                    if (tappable)
                    {
                        Add(output, depth, element, element.GetType().Name + tap);
                    }
                    return;
            }
        }

        void WalkList(StringBuilder output, ListView list, int depth, string tap)
        {
            var rows = list.HostRows().ToList();
            int count = rows.Count(r => !r.Item3);
            Add(output, depth, list, "list (" + count + " items)" + tap);
            WalkHeader(output, list.Header, depth + 1);
            int index = 0;
            foreach (var row in rows)
            {
                if (row.Item3)
                {
                    if (list.GroupHeaderTemplate != null)
                    {
                        output.Append(new string(' ', (depth + 1) * 2)).AppendLine("--");
                        Walk(output, list.HostCell(row.Item2, true), depth + 1);
                    }
                    else
                    {
                        output.Append(new string(' ', (depth + 1) * 2)).AppendLine("-- " + OneLine(row.Item2?.ToString()));
                    }
                    continue;
                }
                var cell = list.HostCell(row.Item2, false);
                targets.Add(new Target { Element = cell, List = list, Item = row.Item2 });
                output.Append(new string(' ', (depth + 1) * 2)).Append(targets.Count).Append(". item ").Append(index).AppendLine(":");
                Walk(output, cell, depth + 2);
                index++;
            }
            WalkHeader(output, list.Footer, depth + 1);
            foreach (var row in rows.Where(r => !r.Item3))
            {
                // A real ListView raises ItemAppearing each time a row's cell scrolls into view,
                // and only for rows on screen. Here every item is reported once for the whole
                // session, on its first render, whatever its position; the appeared set is never
                // cleared.
                anyNewAppearing |= AppearOnce(list, row.Item2);
            }
        }

        readonly HashSet<Tuple<ListView, object>> appeared = new HashSet<Tuple<ListView, object>>();

        bool AppearOnce(ListView list, object item)
        {
            if (item == null || !appeared.Add(Tuple.Create(list, item)))
            {
                return false;
            }
            list.SendItemAppearing(item);
            return true;
        }

        void WalkHeader(StringBuilder output, object header, int depth)
        {
            if (header is Element)
            {
                Walk(output, (Element)header, depth);
            }
            else if (header != null && !string.IsNullOrWhiteSpace(header.ToString()))
            {
                output.Append(new string(' ', depth * 2)).AppendLine(OneLine(header.ToString()));
            }
        }

        public void Dispose()
        {
            ui.Dispose();
            if (HostBridge.MainThread == ui)
            {
                HostBridge.MainThread = null;
            }
        }
    }
}
