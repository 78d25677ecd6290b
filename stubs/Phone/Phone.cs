// The text phone: plays the Android head of CalbeVik. It registers the platform services, starts the app on one
// main loop, takes commands and shows the screen as text. Tests drive the app through this same class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using CalbeVik;
using CalbeVik.DependencyServices;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Phone
{
    public class PhoneDriver
    {
        static Dictionary<FieldInfo, object> appStart;
        readonly MainLoop loop = new MainLoop();
        public App App { get; private set; }
        public bool Closed { get; private set; }

        // A phone whose app folder is home (its store, settings and accounts live there).
        public PhoneDriver(string home = null)
        {
            System.Threading.ThreadPool.SetMinThreads(16, 16); // timers fire on time however many apps ran before
            // The phone reaches no server outside this machine: without a proxy setting, web requests go to a closed local port.
            foreach (var proxy in new[] { "HTTPS_PROXY", "HTTP_PROXY" })
                if (Environment.GetEnvironmentVariable(proxy) == null && Environment.GetEnvironmentVariable(proxy.ToLowerInvariant()) == null)
                    Environment.SetEnvironmentVariable(proxy, "http://127.0.0.1:9");
            if (home != null) Environment.SetEnvironmentVariable("CALBEVIK_HOME", home);
        }

        // Starts the app as a fresh process would: the screen before and after the start-up work.
        public string Start()
        {
            ResetStatics();
            DependencyService.Register<IAuth, PhoneAuth>();
            DependencyService.Register<IFileHelper, PhoneFileHelper>();
            Forms.Init();
            string first = null;
            loop.Post(_ => { App = new App(); first = Screen(); }, null);
            loop.RunUntilIdle();
            return first + Screen();
        }

        // A new start is a new process: the app's statics start over (the services live with the new main loop).
        static void ResetStatics()
        {
            var fields = typeof(App).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => !f.IsInitOnly && !f.IsLiteral);
            if (appStart == null) appStart = fields.ToDictionary(f => f, f => f.GetValue(null));
            foreach (var kv in appStart) kv.Key.SetValue(null, kv.Value);
            App.CUL = new CalbeVik.Models.Enc();
        }

        public string Do(string line)
        {
            var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return Screen();
            string cmd = parts[0], a = parts.Length > 1 ? parts[1] : null, b = parts.Length > 2 ? parts[2] : null;
            string error = null;
            loop.Post(_ =>
            {
                try { error = Run(cmd, a, b); }
                catch (Exception e) { error = e.Message; }
            }, null);
            if (cmd == "wait") loop.RunFor(TimeSpan.FromSeconds(double.Parse(a, System.Globalization.CultureInfo.InvariantCulture)));
            else loop.RunUntilIdle();
            return (error == null ? "" : "?? " + error + "\n") + Screen();
        }

        string Run(string cmd, string a, string b)
        {
            switch (cmd)
            {
                case "tap": return Tap(a, b, 1);
                case "doubletap": return Tap(a, b, 2);
                case "type":
                    if (!(Find(a, null) is InputView input)) return "no text field " + a;
                    input.Text = b ?? "";
                    return null;
                case "row":
                    if (!(Find(a, null) is ListView list)) return "no list " + a;
                    list.SendItemTapped(int.Parse(b) - 1);
                    return null;
                case "alert":
                    var alert = Application.Alerts.FirstOrDefault();
                    if (alert == null) return "no alert";
                    alert.Close(a == "accept");
                    return null;
                case "swipe": return Swipe(a, b);
                case "back": return Back();
                case "menu": return Menu(string.Join(" ", new[] { a, b }.Where(x => x != null)));
                case "wait":
                case "show": return null;
                default: return "unknown command " + cmd;
            }
        }

        string Tap(string name, string at, int taps)
        {
            var target = Find(name, at);
            switch (target)
            {
                case null: return "nothing named " + name + " on the screen";
                case ButtonView button when taps == 1: if (!button.IsEnabled) return name + " is disabled"; button.SendClicked(); return null;
                case View view:
                    var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault(t => t.NumberOfTapsRequired == taps);
                    if (tap == null) return name + " does not react to a tap";
                    tap.SendTapped(view);
                    return null;
                default: return name + " can't be tapped";
            }
        }

        // A finger drawn across the view: a pan that starts, moves 200 units that way and ends.
        string Swipe(string name, string direction)
        {
            if (!(Find(name, null) is View view)) return "nothing named " + name + " on the screen";
            var (dx, dy) = direction switch { "left" => (-200, 0), "right" => (200, 0), "up" => (0, -200), "down" => (0, 200), _ => (0, 0) };
            if (dx == 0 && dy == 0) return "swipe left, right, up or down";
            foreach (var pan in view.GestureRecognizers.OfType<PanGestureRecognizer>().ToList())
            {
                pan.SendPan(view, GestureStatus.Started, 0, 0);
                pan.SendPan(view, GestureStatus.Running, dx, dy);
                pan.SendPan(view, GestureStatus.Completed, 0, 0);
            }
            return null;
        }

        string Back()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0) return "a popup is open";
            var modal = Application.Current.MainPage.Navigation.ModalStack.LastOrDefault();
            if (modal != null) { if (!modal.SendBackButtonPressed()) modal.Navigation.PopModalAsync(); return null; }
            if (!Application.Current.MainPage.SendBackButtonPressed()) Closed = true;
            return null;
        }

        string Menu(string title)
        {
            var md = Application.Current.MainPage as MasterDetailPage;
            if (md == null) return "no menu on this screen";
            foreach (var list in Visible(md.Master).OfType<ListView>())
            {
                var items = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                int i = items.FindIndex(x => x.GetType().GetProperty("Title")?.GetValue(x) as string == title);
                if (i >= 0) { list.SendItemTapped(i); return null; }
            }
            return "no menu entry " + title;
        }

        // What the user sees and touches first: the top popup, else the top modal page, else the current page.
        static IEnumerable<Element> Layers()
        {
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null) yield return popup;
            var main = Application.Current.MainPage;
            var modal = main.Navigation.ModalStack.LastOrDefault();
            yield return Shown(modal ?? main);
        }

        static Page Shown(Page page) => page switch
        {
            NavigationPage nav => Shown(nav.CurrentPage),
            MasterDetailPage md => md.IsPresented ? md.Master : Shown(md.Detail),
            _ => page
        };

        static IEnumerable<Element> Visible(Element e)
        {
            if (e is VisualElement v && !v.IsVisible) yield break;
            yield return e;
            foreach (var c in e.LogicalChildren)
                foreach (var d in Visible(c)) yield return d;
        }

        // NAME, NAME in list row N ("3"), or the view at row,column ("2,5") of the grid NAME.
        // A view's name: its x:Name (StyleId), else the field of its page that holds it (views built in code).
        static string NameOf(Element e, Dictionary<Element, string> fields) =>
            e.StyleId ?? (fields.TryGetValue(e, out var n) ? n : null);

        static Dictionary<Element, string> Fields(Element page)
        {
            var names = new Dictionary<Element, string>();
            for (var t = page.GetType(); t != null && t.Assembly == typeof(App).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(page) is Element el && !names.ContainsKey(el)) names[el] = f.Name;
            return names;
        }

        static Element Find(string name, string at)
        {
            foreach (var layer in Layers())
            {
                var fields = Fields(layer);
                var all = Visible(layer).ToList();
                if (at != null && at.Contains(','))
                {
                    var rc = at.Split(',').Select(int.Parse).ToArray();
                    var hit = all.OfType<Grid>().Where(g => NameOf(g, fields) == name).SelectMany(g => g.Children)
                        .FirstOrDefault(v => v.IsVisible && Grid.GetRow(v) == rc[0] && Grid.GetColumn(v) == rc[1]);
                    if (hit != null) return hit;
                }
                else if (at != null)
                {
                    int row = int.Parse(at);
                    var rows = all.OfType<ListView>().SelectMany(l => l.Rows).ToList();
                    if (row < 1 || row > rows.Count) continue;
                    var hit = Visible(rows[row - 1]).FirstOrDefault(x => NameOf(x, fields) == name);
                    if (hit != null) return hit;
                }
                else
                {
                    var hit = all.FirstOrDefault(x => NameOf(x, fields) == name);
                    if (hit != null) return hit;
                }
                if (layer is Rg.Plugins.Popup.Pages.PopupPage) return null; // a popup covers the page
            }
            return null;
        }

        // The screen as text: the page title, each visible view with its name, type and text, popups and alerts.
        public string Screen()
        {
            if (Closed) return "[the app is closed]\n";
            var sb = new StringBuilder();
            var page = Shown(Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() ?? Application.Current.MainPage);
            if (Application.Current.MainPage is MasterDetailPage md) sb.AppendLine("[menu] " + (md.IsPresented ? "open" : "closed"));
            sb.AppendLine("== " + (page.Title ?? page.GetType().Name) + " ==");
            Write(sb, page, 0, Fields(page));
            foreach (var popup in PopupNavigation.Instance.PopupStack)
            {
                sb.AppendLine("[popup " + popup.GetType().Name + "]");
                Write(sb, popup, 1, Fields(popup));
            }
            foreach (var alert in Application.Alerts)
                sb.AppendLine($"[alert] {alert.Title}: {alert.Message} [{string.Join("|", new[] { alert.Accept, alert.Cancel }.Where(x => x != null))}]");
            foreach (var e in loop.Errors) sb.AppendLine("!! " + e.GetType().Name + ": " + e.Message);
            loop.Errors.Clear();
            return sb.ToString();
        }

        static void Write(StringBuilder sb, Element e, int depth, Dictionary<Element, string> fields)
        {
            if (e is VisualElement v && !v.IsVisible) return;
            var text = Text(e);
            var name = e is Page ? null : NameOf(e, fields);
            bool named = name != null;
            if (text != null || (named && e is Layout))
            {
                sb.Append(new string(' ', depth * 2)).Append(named ? name + " " : "");
                if (!named && e.Parent is Grid) sb.Append($"[{Grid.GetRow(e)},{Grid.GetColumn(e)}] ");
                sb.Append(e.GetType().Name);
                if (text != null) sb.Append(": ").Append(text);
                if (e is VisualElement ve && !ve.IsEnabled) sb.Append(" (disabled)");
                sb.AppendLine();
                if (named) depth++;
            }
            if (e is Board) return; // the board shows itself as its text
            if (e is ListView list)
            {
                for (int i = 0; i < list.Rows.Count; i++)
                {
                    sb.Append(new string(' ', depth * 2 + 2)).AppendLine("row " + (i + 1) + ":");
                    Write(sb, list.Rows[i], depth + 2, fields);
                }
                return;
            }
            foreach (var c in e.LogicalChildren) Write(sb, c, depth, fields);
        }

        static string Text(Element e) => e switch
        {
            Label l => l.FormattedText?.ToString() ?? l.Text ?? "",
            Button b => "[" + b.Text + "]",
            ImageButton ib => "[" + ib.Source + "]",
            Entry en when en.IsPassword && !string.IsNullOrEmpty(en.Text) => new string('*', en.Text.Length),
            InputView iv => string.IsNullOrEmpty(iv.Text) ? "(" + iv.Placeholder + ")" : "\"" + iv.Text + "\"",
            ZXing.Net.Mobile.Forms.ZXingBarcodeImageView code => code.BarcodeFormat + ": " + code.BarcodeValue,
            Image im => im.Source?.ToString(),
            FFImageLoading.Forms.CachedImage ci => ci.Source?.ToString(),
            Switch sw => sw.IsToggled ? "on" : "off",
            ActivityIndicator ai => ai.IsRunning ? "busy" : null,
            MarcTron.Plugin.Controls.MTAdView ad => "banner " + ad.AdsId,
            Board board => "\n" + board,
            TextCell tc => tc.Text + (tc.Detail == null ? "" : " / " + tc.Detail),
            _ => null
        };
    }
}
