// Stand-in for the phone: the renderers' part (pages shown, Appearing and Disappearing, alerts and
// action sheets) and a person's finger, driven by the typed commands of ../shared/PHONE.md.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class Phone : IDisposable
    {
        readonly UiThread ui = new UiThread();
        readonly StringBuilder output = new StringBuilder();
        readonly ConcurrentQueue<object> dialogs = new ConcurrentQueue<object>();
        object dialog;
        List<Page> shown = new List<Page>();
        Page printed;

        readonly TimeSpan patience = TimeSpan.FromSeconds(20);
        public bool Crashed => ui.Crash != null;

        public Phone(string propertiesFile)
        {
            PropertiesFile.Path = propertiesFile;
            HttpWatch.Install();
            Device.PlatformServices = new PlatformServices(ui, Print);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesFile>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => dialogs.Enqueue(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => dialogs.Enqueue(args));
            ui.AfterEachItem = Render;
        }

        /// <summary>Starts the app as the phone does: creates it and shows its MainPage.</summary>
        public string Start(Func<Application> createApp)
        {
            ui.Send(_ => { createApp().SendStart(); PrintPageIfChanged(); }, null);
            return Settle();
        }

        /// <summary>One typed line: the answer to the alert that waits, or a command.</summary>
        public string Execute(string line)
        {
            line = line.Trim();
            if (Crashed) return "";
            if (dialog != null)
                ui.Send(_ => Answer(line), null);
            else
                ui.Send(_ => Command(line), null);
            return Settle();
        }

        /// <summary>Runs work on the UI thread, as the app's own code would, and lets it settle.</summary>
        public string Run(Action work)
        {
            ui.Send(_ => work(), null);
            return Settle();
        }

        /// <summary>Page on top: the modal on top, else the main page, down through its containers.</summary>
        public Page Top => Chain().LastOrDefault();

        public T OnScreen<T>(string what) where T : Element
        {
            T found = null;
            ui.Send(_ => found = Find(what) as T, null);
            return found;
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            ui.Stop();
        }

        void Print(string line)
        {
            lock (output) output.Append(line).Append('\n');
        }

        string Settle()
        {
            var deadline = DateTime.UtcNow + patience;
            int calm = 0;
            while (dialog == null && !Crashed && DateTime.UtcNow < deadline)
            {
                if (dialogs.TryDequeue(out dialog))
                {
                    ui.Send(_ => { PrintPageIfChanged(); PrintDialog(); }, null);
                    break;
                }
                calm = ui.Idle && Volatile.Read(ref HttpWatch.InFlight) == 0 ? calm + 1 : 0;
                if (calm >= 5) break;
                Thread.Sleep(10);
            }
            if (dialog == null && !Crashed)
                ui.Send(_ => PrintPageIfChanged(), null);
            if (Crashed)
                Print("CRASH " + ui.Crash);
            lock (output)
            {
                var text = output.ToString();
                output.Clear();
                return text;
            }
        }

        List<Page> Chain()
        {
            var chain = new List<Page>();
            var app = Application.Current;
            if (app == null) return chain;
            var modals = app.NavigationProxy.ModalStack;
            var page = modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
            while (page != null)
            {
                chain.Add(page);
                page = (page as IPageContainer<Page>)?.CurrentPage;
            }
            return chain;
        }

        // What the renderers do after every piece of work: the pages shown get their platform,
        // those that left the screen Disappearing, those that came on it Appearing.
        void Render()
        {
            // Appearing and Disappearing come here from comparing the page chain after each work
            // item, repeated at most ten times while handlers keep changing pages, rather than
            // from renderers attaching and detaching views.
            for (int round = 0; round < 10; round++)
            {
                var now = Chain();
                if (now.SequenceEqual(shown)) return;
                var gone = shown.Where(p => !now.Contains(p)).Reverse().ToList();
                var come = now.Where(p => !shown.Contains(p)).ToList();
                shown = now;
                foreach (var page in gone) page.SendDisappearing();
                foreach (var page in now) page.IsPlatformEnabled = true;
                foreach (var page in come) page.SendAppearing();
            }
        }

        void PrintPageIfChanged()
        {
            Render();
            var top = Top;
            if (top == null || top == printed) return;
            printed = top;
            PrintScreen(top);
        }

        void PrintScreen(Page page)
        {
            Print($"== {page.GetType().Name} \"{page.Title}\"");
            foreach (var element in Visible(page))
            {
                var line = Describe(element);
                if (line != null) Print(line);
            }
            foreach (var item in page.ToolbarItems)
                Print($"({ToolbarText(item)})");
        }

        static string ToolbarText(ToolbarItem item) => string.IsNullOrEmpty(item.Text) ? SourceText(item.IconImageSource) : item.Text;

        static string NameOf(Element e) => e.StyleId;

        string Describe(Element e)
        {
            switch (e)
            {
                case Label label:
                    return string.IsNullOrEmpty(label.Text) ? null : label.Text;
                case Entry entry:
                    return $"[{NameOf(entry) ?? entry.Placeholder}: {entry.Text}]";
                case Editor editor:
                    return $"[{NameOf(editor) ?? editor.Placeholder}: {editor.Text}]";
                case SearchBar search:
                    return $"[{NameOf(search) ?? search.Placeholder}: {search.Text}]";
                case Button button:
                    return $"({(string.IsNullOrEmpty(button.Text) ? NameOf(button) ?? SourceText(button.ImageSource) : button.Text)})";
                case Switch sw:
                    return $"<{NameOf(sw)}: {(sw.IsToggled ? "on" : "off")}>";
                case Picker picker:
                    return $"{{{NameOf(picker) ?? picker.Title}: {picker.SelectedItem}}}";
                case DatePicker date:
                    return $"{{{NameOf(date)}: {date.Date:yyyy-MM-dd}}}";
                case Image image when NameOf(image) != null:
                    return $"img {NameOf(image)}: {SourceText(image.Source)}";
                case OxyPlot.Xamarin.Forms.PlotView plot when plot.Model != null:
                    var points = plot.Model.Series.OfType<OxyPlot.Series.DataPointSeries>().SelectMany(serie => serie.ItemsSource.OfType<OxyPlot.DataPoint>());
                    return $"chart {plot.Model.Title}: " + string.Join(" ", points.Select(p => $"{OxyPlot.Axes.DateTimeAxis.ToDateTime(p.X):d/M}={p.Y}"));
                case ListView list:
                    var rows = new StringBuilder();
                    var cells = list.TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                        rows.Append(i == 0 ? "" : "\n").Append($"- {i}: ").Append(string.Join(" | ", CellTexts(cells[i])));
                    return cells.Count == 0 ? null : rows.ToString();
                default:
                    return null;
            }
        }

        static string SourceText(ImageSource source) => source switch
        {
            FileImageSource file => file.File,
            UriImageSource uri => uri.Uri?.ToString(),
            null => "",
            _ => source.GetType().Name
        };

        IEnumerable<string> CellTexts(Cell cell)
        {
            if (cell is TextCell text)
                return new[] { text.Text, text.Detail }.Where(t => !string.IsNullOrEmpty(t));
            if (cell is ViewCell view && view.View != null)
                return new[] { view.View }.Concat(Visible(view.View)).Select(RowText).Where(t => !string.IsNullOrEmpty(t));
            return Enumerable.Empty<string>();
        }

        // What a row shows of an element: a label's text, an image's file or address.
        static string RowText(Element e) => e is Label label ? label.Text : e is Image image ? SourceText(image.Source) : null;

        // The visible elements under e in tree order (a ListView's rows are its own).
        static IEnumerable<Element> Visible(Element e)
        {
            if (e is ListView) yield break;
            foreach (var child in ((IElementController)e).LogicalChildren)
            {
                if (child is VisualElement v && !v.IsVisible) continue;
                yield return child;
                foreach (var inner in Visible(child)) yield return inner;
            }
        }

        Element Find(string what)
        {
            var top = Top;
            if (top == null) return null;
            var elements = Visible(top).Concat(top.ToolbarItems).ToList();
            return elements.FirstOrDefault(e => NameOf(e) == what)
                ?? elements.FirstOrDefault(e => Texts(e).Contains(what));
        }

        static IEnumerable<string> Texts(Element e)
        {
            switch (e)
            {
                case Button b: yield return b.Text; yield return (b.ImageSource as FileImageSource)?.File; break;
                case Label l: yield return l.Text; break;
                case Entry en: yield return en.Placeholder; break;
                case Editor ed: yield return ed.Placeholder; break;
                case SearchBar s: yield return s.Placeholder; break;
                case Picker p: yield return p.Title; break;
                case ToolbarItem t: yield return t.Text; yield return (t.IconImageSource as FileImageSource)?.File; break;
            }
        }

        void Fail(string message) => Print("ERROR " + message);

        void Command(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            var rest = words.Skip(1).ToArray();
            switch (words[0])
            {
                case "show":
                    PrintScreen(printed = Top);
                    return;
                case "back":
                    Back();
                    return;
                case "tab":
                    var tabs = Chain().OfType<TabbedPage>().LastOrDefault();
                    if (tabs == null || rest.Length != 1 || !int.TryParse(rest[0], out var tab) || tab < 0 || tab >= tabs.Children.Count)
                        Fail("no such tab: " + line);
                    else
                        tabs.CurrentPage = tabs.Children[tab];
                    return;
                case "tap":
                    With(string.Join(' ', rest), Tap);
                    return;
                case "type":
                    for (int k = rest.Length; k >= 1; k--)
                    {
                        var target = Find(string.Join(' ', rest.Take(k)));
                        if (target != null)
                        {
                            Type(target, string.Join(' ', rest.Skip(k)));
                            return;
                        }
                    }
                    Fail("not on the screen: " + line);
                    return;
                case "pick":
                case "date":
                case "item":
                case "refresh":
                    var last = words[0] == "refresh" ? null : rest.LastOrDefault();
                    var what = string.Join(' ', words[0] == "refresh" ? rest : rest.Take(rest.Length - 1));
                    With(what, e => Act(words[0], e, last));
                    return;
                case "menu":
                    int n = rest.Length < 2 ? -1 : Array.FindIndex(rest, 1, w => int.TryParse(w, out _));
                    if (n < 0) { Fail("usage: menu WHAT N TEXT"); return; }
                    With(string.Join(' ', rest.Take(n)), e => ContextAction(e, int.Parse(rest[n]), string.Join(' ', rest.Skip(n + 1))));
                    return;
                default:
                    Fail("unknown command: " + line);
                    return;
            }
        }

        void With(string what, Func<Element, string> action)
        {
            var element = Find(what);
            var problem = element == null ? "not on the screen: " + what : action(element);
            if (problem != null) Fail(problem);
        }

        string Tap(Element e)
        {
            switch (e)
            {
                // Only Clicked is sent, and even when the button is disabled; on Android a
                // disabled button takes no touch, and a touch on an enabled one also sends Pressed
                // and Released.
                case Button button:
                    ((IButtonController)button).SendClicked();
                    return null;
                case MenuItem item:
                    ((IMenuItemController)item).Activate();
                    return null;
                case Switch sw:
                    sw.IsToggled = !sw.IsToggled;
                    return null;
                // Each TapGestureRecognizer fires once whatever its NumberOfTapsRequired, where a
                // screen would need that many taps before Tapped is raised.
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped(view);
                    return null;
                default:
                    return "cannot tap " + e.GetType().Name;
            }
        }

        void Type(Element e, string text)
        {
            if (!(e is InputView input))
            {
                Fail("cannot type into " + e.GetType().Name);
                return;
            }
            // The whole text arrives as one change between focus on and focus off, so TextChanged
            // fires once and Completed never, and nothing stops typing into a disabled or
            // read-only field; a keyboard changes the text per keystroke.
            input.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            input.Text = text;
            input.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        string Act(string command, Element e, string value)
        {
            switch (command)
            {
                case "pick" when e is Picker picker && int.TryParse(value, out var index):
                    picker.SelectedIndex = index;
                    return null;
                case "date" when e is DatePicker date && DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day):
                    date.Date = day;
                    return null;
                case "item" when e is ListView list && int.TryParse(value, out var row) && row >= 0 && row < list.TemplatedItems.Count:
                    list.NotifyRowTapped(row, list.TemplatedItems[row]);
                    return null;
                case "refresh" when e is ListView list:
                    list.BeginRefresh();
                    return null;
                default:
                    return $"cannot {command} {e.GetType().Name} {value}";
            }
        }

        string ContextAction(Element e, int row, string text)
        {
            if (!(e is ListView list) || row < 0 || row >= list.TemplatedItems.Count)
                return "no such row: " + row;
            var action = list.TemplatedItems[row].ContextActions.FirstOrDefault(m => m.Text == text);
            if (action == null)
                return "no such action: " + text;
            ((IMenuItemController)action).Activate();
            return null;
        }

        // The hardware back button: the page on top may handle it, else the modal closes or the
        // navigation pops.
        void Back()
        {
            var app = Application.Current;
            var modals = app.NavigationProxy.ModalStack;
            var root = modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
            // When the page does not handle the press and no modal is open, nothing happens here,
            // whereas on Android the activity itself would close; the modal pop is not awaited.
            if (!root.SendBackButtonPressed() && modals.Count > 0)
                app.MainPage.Navigation.PopModalAsync();
        }

        void PrintDialog()
        {
            if (dialog is AlertArguments alert)
                Print($"ALERT {alert.Title} | {alert.Message?.Replace("\n", "\\n")} | {string.Join(", ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}");
            else if (dialog is ActionSheetArguments sheet)
                Print($"SHEET {sheet.Title} | {string.Join(", ", SheetButtons(sheet))}");
        }

        static IEnumerable<string> SheetButtons(ActionSheetArguments sheet) =>
            sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null);

        void Answer(string line)
        {
            if (dialog is AlertArguments alert && (line == alert.Accept || line == alert.Cancel))
            {
                dialog = null;
                alert.SetResult(alert.Accept != null && line == alert.Accept);
            }
            else if (dialog is ActionSheetArguments sheet && SheetButtons(sheet).Contains(line))
            {
                dialog = null;
                sheet.SetResult(line);
            }
            else
            {
                Fail("answer with one of its buttons");
                PrintDialog();
            }
        }
    }
}
