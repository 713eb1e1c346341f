// Stand-in for Xamarin.Forms' Android renderer: the device's screen and touch, as text. After each
// command, once the main thread is idle and no request is in flight, it prints what is shown: a
// pending alert, action sheet or date dialog (a date picker focused), else the top popup, else the
// open flyout, else the shell's current page, one "kind: text" line per visible element (a button
// with neither text nor image is a coloured marker: its colour). The commands act on what is shown,
// as a finger would: tap, type, answer, menu, pull, back, sleep, resume; the host adds its own (scan).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class Screen
    {
        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(100);
        static readonly TimeSpan QuietWhileHandling = TimeSpan.FromSeconds(1);
        static readonly TimeSpan MaxWait = TimeSpan.FromSeconds(20);

        readonly List<object> dialogs = new List<object>();
        readonly System.Runtime.CompilerServices.ConditionalWeakTable<DatePicker, object> hooked = new System.Runtime.CompilerServices.ConditionalWeakTable<DatePicker, object>();
        readonly HttpWatch http = new HttpWatch();
        global::Android.App.Activity activity;
        Application application;

        Screen()
        {
            DiagnosticListener.AllListeners.Subscribe(http);
        }

        public static Screen Current { get; } = new Screen();

        /// <summary>Commands added by the host, by name; the handler gets the rest of the line and
        /// runs on the main thread.</summary>
        public Dictionary<string, Action<string>> Commands { get; } = new Dictionary<string, Action<string>>();

        internal void Show(global::Android.App.Activity activity, Application application)
        {
            this.activity = activity;
            this.application = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => dialogs.Add(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => dialogs.Add(a));
            application.PropertyChanging += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    application.MainPage?.SendDisappearing();
            };
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Appear(application.MainPage);
            };
            Appear(application.MainPage);
        }

        static void Appear(Page page)
        {
            if (page == null)
                return;
            page.IsPlatformEnabled = true;
            page.SendAppearing();
        }

        /// <summary>Runs one command line on the main thread, waits until the app settles and returns
        /// what the screen shows; a command that cannot be done is reported on a first "! " line.</summary>
        public string Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            string error = null;
            MainThread.Current.Send(_ =>
            {
                try
                {
                    error = Run(words[0], rest);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            }, null);
            return (error == null ? "" : "! " + error + "\n") + Look();
        }

        /// <summary>Waits until the app settles and returns what the screen shows.</summary>
        public string Look()
        {
            Settle();
            return string.Join("\n", MainThread.Current.Invoke(Capture).Where(s => s.Printed).Select(s => s.Kind + ": " + s.Text));
        }

        string Run(string command, string rest)
        {
            switch (command)
            {
                case "tap":
                    return Tap(rest);
                case "type":
                    return Type(rest);
                case "answer":
                    return Answer(rest);
                case "menu":
                    if (!(application.MainPage is Shell shell))
                        return "no menu here";
                    shell.FlyoutIsPresented = true;
                    return null;
                case "pull":
                    return Pull();
                case "back":
                    activity.OnBackPressed();
                    return null;
                case "sleep":
                    activity.PerformPause();
                    activity.PerformStop();
                    return null;
                case "resume":
                    activity.PerformStart();
                    activity.PerformResume();
                    return null;
                case "":
                    return null;
                default:
                    if (!Commands.TryGetValue(command, out var handler))
                        return "unknown command: " + command;
                    handler(rest);
                    return null;
            }
        }

        /// <summary>Until the main thread has been idle, with no request in flight, for a quiet
        /// moment: a longer one while a handler of the app has not finished and nothing asks the user;
        /// at most MaxWait.</summary>
        void Settle()
        {
            var clock = Stopwatch.StartNew();
            TimeSpan? idleSince = null;
            while (clock.Elapsed < MaxWait)
            {
                MainThread.Current.Send(_ => EnablePages(), null);
                if (MainThread.Current.IsIdle && http.InFlight == 0)
                {
                    idleSince = idleSince ?? clock.Elapsed;
                    bool handling = MainThread.Current.Operations > 0 && dialogs.Count == 0;
                    if (clock.Elapsed - idleSince > (handling ? QuietWhileHandling : Quiet))
                        return;
                }
                else
                    idleSince = null;
                Thread.Sleep(10);
            }
        }

        /// <summary>Pages that are shown, as the renderers would mark them, so their alerts reach the
        /// screen.</summary>
        void EnablePages()
        {
            var pages = new List<Page>(PopupNavigation.Instance.PopupStack);
            if (application?.MainPage is Page main)
            {
                pages.Add(main);
                pages.Add(ShownPage());
                pages.AddRange(main.Navigation.NavigationStack);
            }
            foreach (var page in pages)
                if (page != null && !page.IsPlatformEnabled)
                    page.IsPlatformEnabled = true;
        }

        /// <summary>The shell's current page, created as the shell renderer would when it shows its
        /// content; a modal page over it.</summary>
        Page ShownPage()
        {
            Page page = application?.MainPage;
            if (page is Shell shell)
            {
                if (shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
                    content.GetOrCreateContent();
                page = shell.CurrentPage ?? shell;
            }
            return page?.Navigation.ModalStack.LastOrDefault() ?? page;
        }

        sealed class Shown
        {
            public Shown(string kind, string text, Action tap = null, Element element = null, bool printed = true)
            {
                Kind = kind;
                Text = text?.Trim() ?? "";
                Tap = tap;
                Element = element;
                Printed = printed;
            }

            public string Kind { get; }
            public string Text { get; }
            public Action Tap { get; }
            public Element Element { get; }
            public bool Printed { get; }
        }

        List<Shown> Capture()
        {
            var shown = new List<Shown>();
            var popups = PopupNavigation.Instance.PopupStack;
            // Only the oldest open dialog is shown and can be answered, while on Android each new
            // dialog opens over the previous one, so the newest is on top.
            switch (dialogs.FirstOrDefault())
            {
                case AlertArguments alert:
                    shown.Add(new Shown("alert", alert.Title));
                    shown.Add(new Shown("message", alert.Message));
                    if (alert.Accept != null)
                        shown.Add(new Shown("button", alert.Accept, () => Close(alert, () => alert.SetResult(true))));
                    shown.Add(new Shown("button", alert.Cancel, () => Close(alert, () => alert.SetResult(false))));
                    return shown;
                case ActionSheetArguments sheet:
                    shown.Add(new Shown("sheet", sheet.Title));
                    foreach (var button in (sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null))
                        shown.Add(new Shown("button", button, () => Close(sheet, () => sheet.SetResult(button))));
                    return shown;
                case DateDialog date:
                    shown.Add(new Shown("dialog", "date"));
                    shown.Add(new Shown("date", "date [" + date.Picker.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + "]", null, date.Picker));
                    shown.Add(new Shown("button", "OK", () => Close(date, () => date.Picker.Unfocus())));
                    shown.Add(new Shown("button", "Annulla", () => Close(date, () => date.Picker.Unfocus())));
                    return shown;
            }
            if (popups.Count > 0)
            {
                var popup = popups[popups.Count - 1];
                shown.Add(new Shown("popup", popup.GetType().Name));
                shown.Add(new Shown("popup", "outside", popup.SendBackgroundClick, popup, false));
                Walk(popup, shown, null);
                return shown;
            }
            if (application.MainPage is Shell shell && shell.FlyoutIsPresented)
            {
                shown.Add(new Shown("menu", shell.Title));
                foreach (var element in ((IShellController)shell).GenerateFlyoutGrouping().SelectMany(g => g))
                {
                    string title = element is BaseShellItem item ? item.Title : (element as MenuItem)?.Text;
                    shown.Add(new Shown("item", title, () =>
                    {
                        shell.FlyoutIsPresented = false;
                        ((IShellController)shell).OnFlyoutItemSelected(element);
                    }));
                }
                return shown;
            }
            var page = ShownPage();
            shown.Add(new Shown("page", page.GetType().Name));
            if (!string.IsNullOrEmpty(page.Title))
                shown.Add(new Shown("title", page.Title));
            foreach (var item in page.ToolbarItems)
                shown.Add(new Shown("toolbar", (item.Text + " " + ImageName(item.IconImageSource)).Trim(), item.IsEnabled ? () => ((IMenuItemController)item).Activate() : (Action)null));
            Walk(page, shown, null);
            return shown;
        }

        void Close(object dialog, Action answer)
        {
            dialogs.Remove(dialog);
            answer();
        }

        /// <summary>Adds the visible elements under element; tap is what touching them does (the nearest
        /// tappable container).</summary>
        void Walk(Element element, List<Shown> shown, Action tap, bool printed = true)
        {
            if (element is DatePicker datePicker)
                Hook(datePicker);
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is View view && view.IsEnabled)
            {
                // Only the first tap recognizer counts, and NumberOfTapsRequired is not checked,
                // while on Android a recognizer that needs two taps fires only on a double tap.
                var gesture = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (gesture != null)
                    tap = () => gesture.SendTapped(view);
            }
            switch (element)
            {
                case Label label:
                    if (!(label.Parent is Layout<View> parent && parent.Children.OfType<CheckBox>().Any(c => c.IsVisible)) && !string.IsNullOrWhiteSpace(Text(label)))
                        shown.Add(new Shown("label", Text(label), tap, label, printed));
                    return;
                case Button button:
                    string buttonText = !string.IsNullOrEmpty(button.Text) ? button.Text : button.ImageSource != null ? ImageName(button.ImageSource) : ColorName(button.BackgroundColor);
                    // Only Clicked is raised, while a touch on Android also raises Pressed and
                    // Released.
                    shown.Add(new Shown("button", buttonText, button.IsEnabled ? () => ((IButtonController)button).SendClicked() : (Action)null, button, printed));
                    return;
                case ImageButton imageButton:
                    // a turned image reads differently (an arrow back turned round points forward)
                    string turned = imageButton.Rotation % 360 != 0 ? " turned " + imageButton.Rotation % 360 : "";
                    shown.Add(new Shown("button", ImageName(imageButton.Source) + turned, imageButton.IsEnabled ? imageButton.SendClicked : (Action)null, imageButton, printed));
                    return;
                case SearchBar search:
                    shown.Add(new Shown("search", $"{Caption(search, shown)} [{search.Text}]", tap, search, printed));
                    return;
                case InputView input:
                    // Touching an entry does not focus it, so no Focused event fires; the touch
                    // only runs an enclosing tap gesture, where there is one.
                    shown.Add(new Shown("entry", $"{Caption(input, shown)} [{(input is Entry entry && entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "***" : input.Text)}]", tap, input, printed));
                    return;
                case CheckBox check:
                    var caption = (check.Parent as Layout<View>)?.Children.OfType<Label>().Select(Text).FirstOrDefault();
                    shown.Add(new Shown("check", $"[{(check.IsChecked ? "x" : " ")}] {caption}", check.IsEnabled ? () => check.IsChecked = !check.IsChecked : (Action)null, check, printed));
                    if (!string.IsNullOrWhiteSpace(caption))
                        shown.Add(new Shown("check", caption, shown.Last().Tap, check, false));
                    return;
                case Switch toggle:
                    shown.Add(new Shown("switch", toggle.IsToggled ? "[on]" : "[off]", () => toggle.IsToggled = !toggle.IsToggled, toggle, printed));
                    return;
                case DatePicker date:
                    // The default format "d" is printed as dd/MM/yyyy whatever the culture, while
                    // on Android it follows the current culture's short date pattern.
                    shown.Add(new Shown("date", date.Date.ToString(string.IsNullOrEmpty(date.Format) || date.Format == "d" ? "dd/MM/yyyy" : date.Format, CultureInfo.InvariantCulture), tap, date, printed));
                    return;
                case Picker picker:
                    // Touching a picker opens no list of choices, unlike Android's picker dialog;
                    // it only runs an enclosing tap gesture, so SelectedItem cannot be changed
                    // from the screen.
                    shown.Add(new Shown("picker", $"{picker.Title} [{picker.SelectedItem}]", tap, picker, printed));
                    return;
                case ListView list:
                    Rows(list, list.ItemsSource, list.ItemTemplate, list.IsGroupingEnabled, (g, i) => list.NotifyRowTapped(g, i, null), shown, printed);
                    return;
                case SelectableItemsView items:
                    var grouped = items is GroupableItemsView groupable && groupable.IsGrouped;
                    if (items.ItemsSource == null || !items.ItemsSource.Cast<object>().Any())
                    {
                        if (items.EmptyView is View empty)
                            Walk(empty, shown, tap, printed);
                        else if (items.EmptyView != null)
                            shown.Add(new Shown("label", items.EmptyView.ToString(), tap, items, printed));
                        return;
                    }
                    Rows(items, items.ItemsSource, items.ItemTemplate, grouped, (g, i) =>
                    {
                        // Multiple selection is treated like Single: the tapped item becomes
                        // SelectedItem, while the Android CollectionView adds it to SelectedItems.
                        if (items.SelectionMode != SelectionMode.None)
                            items.SelectedItem = Item(items.ItemsSource, grouped, g, i);
                    }, shown, printed);
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, shown, tap, printed);
        }

        /// <summary>One line per item, its template's texts joined with " | "; groups get a line of
        /// their own. The template's own buttons and gestures stay tappable.</summary>
        void Rows(Element owner, IEnumerable source, DataTemplate template, bool grouped, Action<int, int> select, List<Shown> shown, bool printed)
        {
            var groups = grouped ? (source?.Cast<object>() ?? Enumerable.Empty<object>()).ToList() : new List<object> { source };
            for (int g = 0; g < groups.Count; g++)
            {
                if (grouped)
                    shown.Add(new Shown("group", groups[g]?.ToString(), null, owner, printed));
                var items = (groups[g] as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
                for (int i = 0; i < items.Count; i++)
                {
                    int groupIndex = g, index = i;
                    Action tap = () => select(groupIndex, index);
                    var parts = new List<Shown>();
                    var selected = template is DataTemplateSelector selector ? selector.SelectTemplate(items[i], owner) : template;
                    // Each capture builds the row's views anew from the template, while the
                    // renderer keeps its cells, so anything set on a row view and not bound to the
                    // item is gone at the next look.
                    object content = selected?.CreateContent();
                    var view = content is ViewCell cell ? cell.View : content as View;
                    if (view != null)
                    {
                        view.BindingContext = items[i];
                        view.Parent = owner;
                        Walk(view, parts, tap, false);
                    }
                    else if (content is TextCell textCell)
                    {
                        textCell.BindingContext = items[i];
                        parts.Add(new Shown("label", (textCell.Text + " " + textCell.Detail).Trim(), tap, owner, false));
                    }
                    else
                        parts.Add(new Shown("label", items[i]?.ToString(), tap, owner, false));
                    shown.Add(new Shown("row", string.Join(" | ", parts.Where(p => p.Kind != "check" || p.Text.StartsWith("[")).Where(p => !string.IsNullOrWhiteSpace(p.Text)).Select(p => p.Kind == "button" ? "(" + p.Text + ")" : p.Text)), tap, owner, printed));
                    shown.AddRange(parts);
                }
            }
        }

        static object Item(IEnumerable source, bool grouped, int group, int index)
        {
            var items = grouped ? (source.Cast<object>().ElementAt(group) as IEnumerable) : source;
            return items.Cast<object>().ElementAt(index);
        }

        static string Text(Label label) =>
            label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

        /// <summary>A colour as a person names it: the Color field of that value (Red, Green...),
        /// else its hex; nothing for no colour (a button with neither text nor image is a coloured
        /// marker).</summary>
        static string ColorName(Color color)
        {
            if (color.IsDefault || color.A == 0)
                return "";
            var field = typeof(Color).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                .FirstOrDefault(f => f.FieldType == typeof(Color) && ((Color)f.GetValue(null)).Equals(color));
            return field?.Name ?? color.ToHex();
        }

        /// <summary>Focusing a date picker opens Android's date dialog.</summary>
        void Hook(DatePicker picker)
        {
            if (hooked.TryGetValue(picker, out _))
                return;
            hooked.Add(picker, null);
            picker.FocusChangeRequested += (s, e) =>
            {
                if (!e.Focus || dialogs.OfType<DateDialog>().Any(d => d.Picker == picker))
                    return;
                dialogs.Add(new DateDialog(picker));
                e.Result = true;
            };
        }

        sealed class DateDialog
        {
            public DateDialog(DatePicker picker) => Picker = picker;

            public DatePicker Picker { get; }
        }

        static string ImageName(ImageSource source) =>
            source is FileImageSource file ? "[" + file.File + "]" : source != null ? "[image]" : "";

        /// <summary>Touches the shown element whose text is TEXT (else the one whose text starts with
        /// it, else a list row holding it).</summary>
        string Tap(string text)
        {
            var shown = Capture().Where(s => s.Tap != null).ToList();
            var target = shown.FirstOrDefault(s => s.Text == text)
                ?? shown.FirstOrDefault(s => string.Equals(s.Text, text, StringComparison.OrdinalIgnoreCase))
                ?? shown.FirstOrDefault(s => s.Printed && s.Text.StartsWith(text, StringComparison.OrdinalIgnoreCase))
                ?? shown.FirstOrDefault(s => s.Kind == "row" && s.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            if (target == null)
                return "nothing to tap: " + text;
            target.Tap();
            return null;
        }

        /// <summary>"FIELD TEXT" sets the text of the entry (or date) whose caption, name or kind
        /// (search, entry, date) is FIELD; "FIELD" alone presses the keyboard's enter.</summary>
        string Type(string rest)
        {
            var fields = Capture().Where(s => s.Element is InputView || s.Element is DatePicker)
                .Select(s => (Field: s.Element, Caption: s.Text.Substring(0, Math.Max(0, s.Text.LastIndexOf(" ["))), s.Kind))
                .OrderByDescending(f => f.Caption.Length).ToList();
            foreach (var (field, caption, kind) in fields)
            {
                string name = new[] { caption, NameOf(field, rest), field.AutomationId, kind }
                    .FirstOrDefault(n => !string.IsNullOrEmpty(n) && (rest == n || rest.StartsWith(n + " ")));
                if (name == null)
                    continue;
                string value = rest.Substring(name.Length).Trim();
                bool enter = rest.Length == name.Length;
                switch (field)
                {
                    case Entry entry when enter:
                        ((IEntryController)entry).SendCompleted();
                        break;
                    case SearchBar search when enter:
                        ((ISearchBarController)search).OnSearchButtonPressed();
                        break;
                    case InputView input:
                        // The whole value replaces the text at once, so TextChanged fires once
                        // with the full text, while typing on a device changes it one character at
                        // a time.
                        input.Text = value;
                        break;
                    case DatePicker date:
                        if (!DateTime.TryParseExact(value, new[] { "dd/MM/yyyy", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                            return "not a date: " + value;
                        date.Date = day;
                        dialogs.RemoveAll(d => d is DateDialog dialog && dialog.Picker == date);
                        break;
                }
                return null;
            }
            return "no field: " + rest;
        }

        /// <summary>What names a field: its placeholder, else the label shown just before it.</summary>
        static string Caption(InputView field, List<Shown> shown) =>
            !string.IsNullOrEmpty(field.Placeholder) ? field.Placeholder : shown.LastOrDefault(s => s.Kind == "label")?.Text;

        /// <summary>The x:Name of the field when it is the first word of the command.</summary>
        static string NameOf(Element field, string rest)
        {
            string word = rest.Split(' ')[0];
            for (Element e = field; e != null; e = e.Parent)
                if (NameScope.GetNameScope(e)?.FindByName(word) == field)
                    return word;
            return null;
        }

        /// <summary>Pulls the shown list down: the first visible refresh view or pull-to-refresh
        /// list of the top popup or page starts refreshing.</summary>
        string Pull()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            Element root = dialogs.Count > 0 ? null : popups.Count > 0 ? popups[popups.Count - 1] : ShownPage();
            var target = root == null ? null : Pullable(root);
            switch (target)
            {
                case RefreshView refresh:
                    refresh.IsRefreshing = true;
                    return null;
                case ListView list:
                    list.BeginRefresh();
                    return null;
                default:
                    return "nothing to pull";
            }
        }

        static Element Pullable(Element element)
        {
            if (element is VisualElement visual && (!visual.IsVisible || !visual.IsEnabled))
                return null;
            if (element is RefreshView refresh && refresh.Command != null
                || element is ListView list && list.IsPullToRefreshEnabled && list.RefreshCommand != null)
                return element;
            return ((IElementController)element).LogicalChildren.Select(Pullable).FirstOrDefault(e => e != null);
        }

        string Answer(string text)
        {
            if (dialogs.Count == 0)
                return "no alert";
            return Tap(text);
        }

        /// <summary>Counts the app's HTTP requests in flight, from the runtime's HttpClient diagnostics.</summary>
        sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            int inFlight;

            public int InFlight => Volatile.Read(ref inFlight);

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this, name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.Request")
                    Interlocked.Increment(ref inFlight);
                else if (e.Key == "System.Net.Http.Response")
                    Interlocked.Decrement(ref inFlight);
            }

            public void OnCompleted() { }

            public void OnError(Exception error) { }
        }
    }
}
