// Stand-in for the phone: the platform head that starts the app (as an Android/iOS head would) and the device's
// screen and touch, as text. It shows what is on screen and passes taps and text on; it decides nothing for the app.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FENTARO.StudentApp;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class PhoneDriver
    {
        static PhoneDriver _current;
        static readonly object Subscriber = new object();

        class Target { public string Text; public string[] Parts; public Action Act; }
        class Field { public Element View; public string[] Names; }
        class Prompt { public string Text; public TaskCompletionSource<string> Answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously); }

        readonly MainQueue _q = new MainQueue();
        readonly List<string> _events = new List<string>();   // toasts, opened links, errors since the last screen
        readonly List<object> _dialogs = new List<object>();  // AlertArguments, Prompt
        List<Page> _shown = new List<Page>();
        List<Target> _targets;
        List<Field> _fields;
        Application _app;

        public bool Closed { get; private set; }
        public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(400);
        public TimeSpan Limit { get; set; } = TimeSpan.FromSeconds(20);
        public Application App => _app;

        /// <summary>Starts the app as a platform head does. backendUrl: else env STUDENTAPP_BACKEND, else the app's default.</summary>
        public static PhoneDriver Start(string backendUrl = null)
        {
            var d = _current = new PhoneDriver();
            HttpWatch.Queue = d._q;
            HttpWatch.Install();
            d._q.OnError = e => { d.Event("ERROR: " + e.GetType().Name + ": " + e.Message); Console.Error.WriteLine(e); };
            d._q.AfterWork = d.SyncPages;
            d._q.WaitingForUser = () => d.TopDialog() != null || d._app?.MainPage?.Navigation.ModalStack.Count > 0;

            var backend = backendUrl ?? Environment.GetEnvironmentVariable("STUDENTAPP_BACKEND");
            if (!string.IsNullOrEmpty(backend))
            {
                if (!backend.EndsWith("/")) backend += "/";
                Keys.AzureDomain = backend;
                Keys.AzureDomainAlternate = backend;
                Keys.ImgDomain = backend + "images/";
            }

            Device.PlatformServices = new PhonePlatformServices(d._q, uri => d.Event("OPEN: " + uri), DataFolder.Path) { Quit = () => d.Closed = true };
            Device.Info = new PhoneDeviceInfo();
            Ticker.SetDefault(new PhoneTicker());
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new PhoneSystemResources());
            DependencyService.RegisterSingleton<IFileHelper>(new FileHelper());
            DependencyService.RegisterSingleton<IToastNotifier>(new ToastNotifier(d.Event));
            DependencyService.RegisterSingleton<IPushNotifications>(new PushNotifications());
            DependencyService.RegisterSingleton<IAuthenticator>(new Authenticator(d.Ask));

            // a fresh start is a fresh process: the previous app's subscriptions go (MessagingCenter.ClearSubscribers is internal)
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static)?.Invoke(null, null);
            // Only alerts are picked up. Action sheets a page sends are not shown here, so their
            // tasks never complete, while a device shows them and completes them with the chosen
            // button.
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (p, a) => _current.Dialog(a));

            d._q.PostStart(() =>
            {
                Application.Current = null;
                var app = new App();
                Application.Current = app;
                d._app = app;
                app.SendStart();
            });
            d._q.Pump(d.Quiet, d.Limit);
            return d;
        }

        void Event(string line) { lock (_events) _events.Add(line); }
        void Dialog(object dialog) { lock (_dialogs) _dialogs.Add(dialog); }

        Task<string> Ask(string question)
        {
            var p = new Prompt { Text = question };
            Dialog(p);
            return p.Answer.Task;
        }

        /// <summary>Runs one typed command, waits until the app settles, and returns the screen.</summary>
        public string Send(string command)
        {
            if (Closed) return "APP CLOSED";
            command = (command ?? "").Trim();
            var sp = command.IndexOf(' ');
            var verb = (sp < 0 ? command : command.Substring(0, sp)).ToLowerInvariant();
            var arg = sp < 0 ? "" : command.Substring(sp + 1).Trim();
            Action act;
            switch (verb)
            {
                case "tap": act = () => Tap(arg); break;
                case "type": act = () => TypeText(arg); break;
                case "pick": act = () => Pick(arg); break;
                case "toggle": act = () => Toggle(arg); break;
                case "pull": act = Pull; break;
                case "back": act = Back; break;
                case "menu": act = Menu; break;
                case "answer": act = () => Answer(arg); break;
                case "show": act = () => { }; break;
                case "quit": Closed = true; return "BYE";
                default:
                    return "COMMANDS: tap TEXT | type NAME TEXT | pick NAME ITEM | toggle NAME | pull | back | menu | answer [TEXT] | show | quit";
            }
            _q.Post(act);
            _q.Pump(Quiet, Limit);
            return Closed ? Events(true) + "APP CLOSED" : Screen(true);
        }

        /// <summary>The screen as text. consume: forget the toasts, links and errors shown.</summary>
        public string Screen() => Screen(false);

        string Screen(bool consume)
        {
            var lines = new List<string>();
            Render(lines);
            return string.Join("\n", lines) + "\n" + Events(consume) + DialogLines();
        }

        string Events(bool consume)
        {
            lock (_events)
            {
                var s = string.Concat(_events.Select(e => e + "\n"));
                if (consume) _events.Clear();
                return s;
            }
        }

        string DialogLines()
        {
            lock (_dialogs)
                return string.Concat(_dialogs.Select(d =>
                {
                    switch (d)
                    {
                        case AlertArguments a: return "ALERT: " + Join(" ", a.Title, a.Message) + Btn(a.Accept) + Btn(a.Cancel) + "\n";
                        case Prompt p: return p.Text + "\n";
                        default: return "";
                    }
                }));
        }

        static string Btn(string b) => string.IsNullOrEmpty(b) ? "" : " [" + b + "]";
        static string Join(string sep, params string[] parts) => string.Join(sep, parts.Where(p => !string.IsNullOrEmpty(p)));

        // ---- pages: what is shown, platform-enabled, appearing ----

        Page Root()
        {
            var main = _app?.MainPage;
            var modals = main?.Navigation.ModalStack;
            return modals != null && modals.Count > 0 ? modals[modals.Count - 1] : main;
        }

        static void Chain(Page p, List<Page> list)
        {
            if (p == null) return;
            list.Add(p);
            switch (p)
            {
                case FlyoutPage f: Chain(f.Flyout, list); Chain(f.Detail, list); break;
                case NavigationPage n: Chain(n.CurrentPage, list); break;
                case MultiPage<Page> m: Chain(m.CurrentPage, list); break;
            }
        }

        static IEnumerable<Page> AllPages(Page p)
        {
            if (p == null) yield break;
            yield return p;
            IEnumerable<Page> kids =
                p is FlyoutPage f ? new[] { f.Flyout, f.Detail } :
                p is NavigationPage n ? n.Navigation.NavigationStack :
                p is MultiPage<Page> m ? m.Children : Enumerable.Empty<Page>();
            foreach (var k in kids.ToList())
                foreach (var x in AllPages(k)) yield return x;
        }

        /// <summary>As renderers do: pages on screen are platform-enabled and get Appearing/Disappearing.</summary>
        void SyncPages()
        {
            // Appearing and Disappearing come from comparing the shown pages after work is done,
            // for at most five rounds. On a device they come from native views being shown and
            // hidden.
            for (var round = 0; round < 5 && _app != null; round++)
            {
                var main = _app.MainPage;
                foreach (var p in new[] { main }.Concat(main?.Navigation.ModalStack ?? new Page[0]).SelectMany(AllPages).ToList())
                    if (!p.IsPlatformEnabled) p.IsPlatformEnabled = true;
                var now = new List<Page>();
                Chain(Root(), now);
                if (now.SequenceEqual(_shown)) return;
                var old = _shown;
                _shown = now;
                foreach (var p in old.Where(x => !now.Contains(x)).Reverse()) p.SendDisappearing();
                foreach (var p in now.Where(x => !old.Contains(x))) p.SendAppearing();
            }
        }

        // ---- the screen ----

        void Render(List<string> lines)
        {
            _targets = new List<Target>();
            _fields = new List<Field>();
            var page = Root();
            if (page == null) { lines.Add("== (no page) =="); return; }
            var chain = new List<Page>();
            while (true)
            {
                chain.Add(page);
                if (page is FlyoutPage f) page = f.IsPresented ? f.Flyout : f.Detail;
                else if (page is NavigationPage n) page = n.CurrentPage;
                else break;
                if (page == null) break;
            }
            page = chain.Last();
            lines.Add("== " + page.Title + " ==");
            if (page is MultiPage<Page> tabs)
            {
                lines.Add("TABS: " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? "*" + c.Title + "*" : c.Title)));
                foreach (var c in tabs.Children) { var tab = c; AddTarget(c.Title, new[] { c.Title }, () => tabs.CurrentPage = tab); }
                if (tabs.CurrentPage != null) chain.Add(page = tabs.CurrentPage);
            }
            var tools = chain.SelectMany(p => p.ToolbarItems).ToList();
            if (tools.Count > 0)
            {
                lines.Add(string.Join(" ", tools.Select(t => "{" + (t.Text ?? ImageName(t.IconImageSource)) + "}")));
                foreach (var t in tools) { var tool = t; AddTarget(t.Text ?? ImageName(t.IconImageSource), new[] { t.Text }, () => ((IMenuItemController)tool).Activate()); }
            }
            if (page is ContentPage cp) Walk(cp.Content, lines, "");
        }

        void AddTarget(string text, string[] parts, Action act) =>
            _targets.Add(new Target { Text = text ?? "", Parts = parts.Where(p => p != null).ToArray(), Act = act });

        static string ImageName(ImageSource s)
        {
            switch (s)
            {
                case null: return "";
                case FileImageSource f: return f.File;
                case UriImageSource u: return u.Uri?.ToString();
                default: return s.GetType().Name;
            }
        }

        static string Name(Element e, params string[] others) => new[] { e.StyleId }.Concat(others).FirstOrDefault(s => !string.IsNullOrEmpty(s)) ?? e.GetType().Name.ToLowerInvariant();

        void Walk(Element e, List<string> lines, string ind)
        {
            if (e == null || e is VisualElement ve && !ve.IsVisible) return;
            var start = lines.Count;
            var off = e is VisualElement v2 && !v2.IsEnabled ? " (disabled)" : "";
            var tappable = e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            var tap = tappable ? " <tap>" : "";
            switch (e)
            {
                case Label l:
                    if (!string.IsNullOrEmpty(l.Text)) lines.Add(ind + l.Text + tap);
                    break;
                case Button b:
                    var bt = string.IsNullOrEmpty(b.Text) ? "image: " + ImageName(b.ImageSource) : b.Text;
                    lines.Add(ind + "[" + bt + "]" + off);
                    AddTarget(bt, new[] { b.Text }, () => ((IButtonController)b).SendClicked());
                    break;
                case Entry en:
                    var shownText = en.IsPassword ? new string('*', (en.Text ?? "").Length) : en.Text;
                    if (string.IsNullOrEmpty(shownText) && !string.IsNullOrEmpty(en.Placeholder) && Name(en, en.Placeholder) != en.Placeholder) shownText = "(" + en.Placeholder + ")";
                    lines.Add(ind + Name(en, en.Placeholder) + (en.IsPassword ? " (password)" : "") + ": " + shownText + off);
                    _fields.Add(new Field { View = en, Names = new[] { en.StyleId, en.Placeholder, Name(en, en.Placeholder) } });
                    break;
                case Picker p:
                    lines.Add(ind + Name(p, p.Title) + ": " + (p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "")
                        + " (items: " + string.Join(" | ", p.Items) + ")" + off);
                    _fields.Add(new Field { View = p, Names = new[] { p.StyleId, p.Title } });
                    break;
                case Switch sw:
                    lines.Add(ind + Name(sw) + ": " + (sw.IsToggled ? "on" : "off") + off);
                    _fields.Add(new Field { View = sw, Names = new[] { sw.StyleId } });
                    break;
                case Image img:
                    lines.Add(ind + "(image: " + ImageName(img.Source) + ")" + tap);
                    break;
                case WebView w:
                    lines.Add(ind + "WEB: " + (w.Source is UrlWebViewSource u ? u.Url : "(html)"));
                    break;
                case ListView lv:
                    RenderList(lv, lines, ind);
                    break;
                case ScrollView sv:
                    Walk(sv.Content, lines, ind);
                    break;
                case ContentView cv:
                    Walk(cv.Content, lines, ind);
                    break;
                case Layout<View> layout:
                    foreach (var c in layout.Children.ToList()) Walk(c, lines, ind);
                    break;
                default:
                    foreach (var c in ((IElementController)e).LogicalChildren.ToList()) Walk(c, lines, ind);
                    break;
            }
            if (tappable)
            {
                var shown = lines.Skip(start).Select(s => s.Trim().Replace(" <tap>", "")).ToArray();
                var tv = (View)e;
                AddTarget(string.Join(" ", shown), shown, () =>
                {
                    // Only recognizers needing one tap fire here, so one that needs two or more
                    // taps never fires; on a device, repeated taps would trigger it.
                    foreach (var g in tv.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        if (g.NumberOfTapsRequired <= 1) g.SendTapped(tv);
                });
            }
        }

        void RenderList(ListView lv, List<string> lines, string ind)
        {
            _fields.Add(new Field { View = lv, Names = new[] { lv.StyleId } });
            if (lv.IsRefreshing) lines.Add(ind + "(refreshing)");
            var ctl = (IListViewController)lv;
            var items = (ITemplatedItemsList<Cell>)lv.TemplatedItems;
            if (lv.IsGroupingEnabled)
            {
                for (var g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    RenderCell(group.HeaderContent, lines, ind + "# ", null);
                    for (var i = 0; i < group.Count; i++)
                    {
                        int gi = g, ii = i;
                        var cell = group[i];
                        RenderCell(cell, lines, ind + "  - ", () => ctl.NotifyRowTapped(gi, ii, cell));
                    }
                }
            }
            else
            {
                for (var i = 0; i < items.Count; i++)
                {
                    var ii = i;
                    var cell = items[i];
                    RenderCell(cell, lines, ind + "- ", () => ctl.NotifyRowTapped(ii, cell));
                }
            }
        }

        /// <summary>One line per row: its visible texts joined by " | ".</summary>
        void RenderCell(Cell cell, List<string> lines, string prefix, Action rowTap)
        {
            if (cell == null) return;
            var parts = new List<string>();
            if (cell is ViewCell vc) Walk(vc.View, parts, "");
            parts = parts.Where(p => !string.IsNullOrEmpty(p)).ToList();
            if (parts.Count == 0) return;
            lines.Add(prefix + string.Join(" | ", parts));
            if (rowTap != null && cell.IsEnabled) AddTarget(string.Join(" ", parts), parts.ToArray(), rowTap);
        }

        // ---- commands ----

        static bool Is(string a, string b) => !string.IsNullOrEmpty(a) && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        static bool Has(string a, string b) => !string.IsNullOrEmpty(a) && a.IndexOf(b, StringComparison.OrdinalIgnoreCase) >= 0;

        void Fresh() => Render(new List<string>());

        void Tap(string text)
        {
            Fresh();
            var t = _targets.FirstOrDefault(x => x.Parts.Any(p => Is(p, text)) || Is(x.Text, text)) ?? _targets.FirstOrDefault(x => Has(x.Text, text));
            if (t == null || text == "") Event("NOT FOUND: tap " + text);
            else t.Act();
        }

        /// <summary>"NAME rest" or "\"NAME WITH SPACES\" rest".</summary>
        static (string name, string rest) SplitName(string arg)
        {
            if (arg.StartsWith("\""))
            {
                var end = arg.IndexOf('"', 1);
                if (end > 0) return (arg.Substring(1, end - 1), arg.Substring(end + 1).Trim());
            }
            var sp = arg.IndexOf(' ');
            return sp < 0 ? (arg, "") : (arg.Substring(0, sp), arg.Substring(sp + 1).Trim());
        }

        T FindField<T>(string name) where T : Element
        {
            Fresh();
            var fs = _fields.Where(f => f.View is T).ToList();
            return (T)(fs.FirstOrDefault(f => f.Names.Any(n => Is(n, name))) ?? fs.FirstOrDefault(f => f.Names.Any(n => Has(n, name))))?.View;
        }

        void TypeText(string arg)
        {
            var (name, text) = SplitName(arg);
            var en = FindField<Entry>(name);
            // The whole text arrives in one change and Completed always follows. On a device, each
            // keystroke changes Text, and Completed fires only when the return key is pressed.
            if (en != null) { en.Text = text; en.SendCompleted(); } // typed, then the keyboard's return key
            else Event("NOT FOUND: type " + name);
        }

        void Pick(string arg)
        {
            var (name, item) = SplitName(arg);
            var p = FindField<Picker>(name);
            var i = p == null ? -1 : p.Items.ToList().FindIndex(x => Is(x, item));
            if (p != null && i < 0) i = p.Items.ToList().FindIndex(x => Has(x, item));
            if (i < 0) Event("NOT FOUND: pick " + arg);
            else p.SelectedIndex = i;
        }

        void Toggle(string name)
        {
            var sw = FindField<Switch>(name);
            if (sw != null) sw.IsToggled = !sw.IsToggled;
            else Event("NOT FOUND: toggle " + name);
        }

        void Pull()
        {
            Fresh();
            var lv = _fields.Select(f => f.View).OfType<ListView>().FirstOrDefault(l => l.IsPullToRefreshEnabled);
            if (lv == null) Event("NOT FOUND: pull");
            else ((IListViewController)lv).SendRefreshing();
        }

        void Menu()
        {
            if (Root() is FlyoutPage f) f.IsPresented = true;
            else Event("NOT FOUND: menu");
        }

        object TopDialog() { lock (_dialogs) return _dialogs.LastOrDefault(); }

        void Answer(string text)
        {
            var d = TopDialog();
            switch (d)
            {
                case Prompt p: Close(d); p.Answer.TrySetResult(text); return;
                case AlertArguments a:
                    if (text == "" || Is(a.Cancel, text)) { Close(d); a.SetResult(false); return; }
                    if (Is(a.Accept, text)) { Close(d); a.SetResult(true); return; }
                    break;
            }
            Event("NOT FOUND: answer " + text);
        }

        void Close(object dialog) { lock (_dialogs) _dialogs.Remove(dialog); }

        /// <summary>The hardware back button: closes a dialog, else goes to the page on top (the modal, else the main page).</summary>
        void Back()
        {
            if (TopDialog() != null) { Answer(""); return; }
            var root = Root();
            if (root == null || !root.SendBackButtonPressed()) Closed = true;
        }
    }
}
