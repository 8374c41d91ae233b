// Stands in for the phone running the app: starts the Forms platform stand-in and the app, sends
// Appearing/Disappearing as renderers do, shows the alerts Forms hands to its platform, and turns
// text commands (tap, type, back, ...) into what a user's touches would do. Main reads the commands
// from the keyboard or a piped file and prints each screen once the app's work has settled.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Plugin.Geolocator;
using SlideOverKit;
using Syncfusion.ListView.XForms;
using Syncfusion.SfRating.XForms;
using Welnonor.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace Welnonor.Host
{
    public sealed class Phone
    {
        #region Platform (once per process)

        static readonly object _subscriber = new object();
        static MainThread _main;
        static PhonePlatformServices _services;
        static Phone _current;

        static void StartPlatform()
        {
            _main = new MainThread();
            // An opened address only becomes a note on the next printed screen; no browser starts,
            // as it would on a device.
            _services = new PhonePlatformServices(_main) { UriOpened = uri => Notify("Browser opens " + uri) };
            _main.Crashed = e =>
            {
                Console.Error.WriteLine(e);
                Notify($"!! the app crashed: {e.GetType().Name}: {e.Message}");
            };
            _main.Drained = () => _current?.UpdateShown();
            HttpWatch.Start();

            Device.PlatformServices = _services;
            Device.Info = new PhoneDeviceInfo();
            // The idiom is fixed to Phone and the flag list is empty, where Forms on a device
            // takes the idiom from the hardware.
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(new List<string>());
            DependencyService.Register<ISystemResourcesProvider, PhoneSystemResources>();
            Head.RegisterServices();
        }

        /// <summary>The alerts and choices that Forms hands to its platform.</summary>
        static void SubscribeDialogs()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(_subscriber, Page.AlertSignalName, (page, a) => Ask(new Dialog
            {
                Text = "Alert " + Quote(a.Title) + ": " + a.Message,
                Options = new[] { a.Accept, a.Cancel }.Where(o => o != null).ToList(),
                Answer = o => a.SetResult(o != null && o == a.Accept)
            }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(_subscriber, Page.ActionSheetSignalName, (page, a) => Ask(new Dialog
            {
                Text = "Choice " + Quote(a.Title),
                Options = a.Buttons.Concat(new[] { a.Destruction, a.Cancel }).Where(o => o != null).ToList(),
                Answer = o => a.SetResult(o)
            }));
        }

        /// <summary>Starts the app on the phone (as a new process would), signed in or not as its stores say.</summary>
        public static Phone Start()
        {
            lock (_subscriber)
            {
                if (_main == null)
                    StartPlatform();
            }
            _services.StopTimers();
            var phone = new Phone();
            _current = phone;
            _main.Invoke(() =>
            {
                if (Application.Current != null)
                    Head.ForgetEarlierApp();
                SubscribeDialogs();
                phone.App = Head.CreateApp();
                phone.App.SendStart();
            });
            return phone;
        }

        /// <summary>Shows a line once, on the next screen: a toast, a HUD result, an opened address.</summary>
        internal static void Notify(string note)
        {
            var phone = _current;
            if (phone == null)
                return;
            lock (phone._notes)
                phone._notes.Add(note);
        }

        /// <summary>Shows the progress HUD with message, or hides it (null).</summary>
        internal static void SetHud(string message)
        {
            if (_current != null)
                _current._hud = message;
        }

        static void Ask(Dialog dialog)
        {
            var phone = _current;
            if (phone == null)
                return;
            lock (phone._dialogs)
                phone._dialogs.Add(dialog);
        }

        static string Quote(string text) => "\"" + text + "\"";

        #endregion

        sealed class Dialog
        {
            public string Text;
            public List<string> Options;
            public Action<string> Answer;
        }

        readonly ScreenPrinter _screen = new ScreenPrinter();
        readonly List<string> _notes = new List<string>();
        readonly List<Dialog> _dialogs = new List<Dialog>();
        List<Page> _shown = new List<Page>();
        volatile string _hud;
        bool _built;

        public Application App { get; private set; }

        #region What is shown

        /// <summary>
        /// Sends Disappearing to pages no longer shown and Appearing to pages newly shown, as the
        /// renderers do on pushes, pops, tab changes, menus and modal pages; gives slide-in panels
        /// their show/hide actions.
        /// </summary>
        void UpdateShown()
        {
            for (var pass = 0; pass < 5; pass++)
            {
                var now = ScreenPrinter.Shown(App);
                if (now.SequenceEqual(_shown))
                    return;
                var before = _shown;
                _shown = now;
                foreach (var page in before.Where(p => !now.Contains(p)).Reverse())
                    page.SendDisappearing();
                foreach (var page in now.Where(p => !before.Contains(p)))
                {
                    if (page is IMenuContainerPage container && container.ShowMenuAction == null)
                    {
                        container.ShowMenuAction = () => container.SlideMenu.IsShown = true;
                        container.HideMenuAction = () => container.SlideMenu.IsShown = false;
                    }
                    // A page with a renderer is platform-enabled: its queued alerts go out now.
                    page.IsPlatformEnabled = true;
                    page.SendAppearing();
                }
            }
        }

        /// <summary>The screen once the app's pending work has settled.</summary>
        public string Screen()
        {
            _main.Invoke(UpdateShown);
            _main.Settle();
            return _main.Invoke(() =>
            {
                UpdateShown();
                var text = _screen.Build(App);
                _built = true;
                var lines = new List<string> { text };
                if (_hud != null)
                    lines.Add("HUD: " + _hud + "...");
                lock (_notes)
                {
                    lines.AddRange(_notes);
                    _notes.Clear();
                }
                lock (_dialogs)
                {
                    var dialog = _dialogs.LastOrDefault();
                    if (dialog != null)
                        lines.Add($"{dialog.Text}\n  answers: " + string.Join("  ", dialog.Options.Select((o, i) => $"[{i + 1}] {o}")));
                }
                return string.Join("\n", lines);
            });
        }

        #endregion

        #region Commands

        /// <summary>Runs one command line and returns the screen that follows.</summary>
        public string Run(string command)
        {
            command = command.Trim();
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            string note;
            try
            {
                if (verb == "wait")
                {
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
                    note = null;
                }
                else
                {
                    if (!_built)
                        Screen();
                    note = _main.Invoke(() => Do(verb, rest));
                }
            }
            catch (Exception e)
            {
                note = $"error: {e.GetType().Name}: {e.Message}";
            }
            var screen = Screen();
            return note == null ? screen : "(" + note + ")\n" + screen;
        }

        string Do(string verb, string rest)
        {
            // "T = VALUE"; a trailing " =" gives an empty value.
            var equals = (rest + " ").IndexOf(" = ", StringComparison.Ordinal);
            var name = equals < 0 ? rest : rest.Substring(0, equals).Trim();
            var value = equals < 0 ? null : (rest + " ").Substring(equals + 3).Trim();
            switch (verb)
            {
                case "back": return Back();
                case "menu": return Menu();
                case "answer": return Answer(rest);
                case "pan": return Pan(rest);
                case "gps": return Gps(rest);
                case "refresh" when rest.Length == 0: return Refresh(_screen.Targets.FirstOrDefault(t => t.Element is ListView));
            }
            var target = _screen.Find(name);
            if (target == null)
                return "nothing on the screen matches " + Quote(name);
            switch (verb)
            {
                case "tap": return Tap(target);
                case "type": return Type(target.Element, value ?? "");
                case "search" when target.Element is SearchBar search:
                    if (value != null)
                        Set(search, SearchBar.TextProperty, value);
                    return Done(search.OnSearchButtonPressed);
                case "toggle" when target.Element is Switch: return Tap(target);
                case "pick": return Pick(target.Element, value);
                case "date" when target.Element is DatePicker date:
                    return Done(() => Set(date, DatePicker.DateProperty, DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture)));
                case "refresh": return Refresh(target);
                case "hold": return Hold(target);
                default: return $"cannot {verb} {Quote(name)}";
            }
        }

        /// <summary>Sets a property as a renderer does when the user changes it (bindings stay).</summary>
        static void Set(BindableObject element, BindableProperty property, object value) =>
            ((IElementController)element).SetValueFromRenderer(property, value);

        static string Done(Action action)
        {
            action();
            return null;
        }

        string Tap(Target target)
        {
            switch (target.Element)
            {
                case Button button: return button.IsEnabled ? Done(button.SendClicked) : "the button is disabled";
                case ToolbarItem item: return Done(((IMenuItemController)item).Activate);
                case Page tab when target.Owner is TabbedPage tabs: return Done(() => tabs.CurrentPage = tab);
                case Cell cell when target.Owner is ListView list: return Done(() => list.NotifyRowTapped(target.Index, cell));
                case View row when target.Owner is SfListView rows: return Done(() => rows.RaiseItemTapped(row.BindingContext));
                case FloatingActionButtonView fab: return Done(fab.SendClicked);
                case Pin pin: return Done(pin.SendTap);
                case Switch toggle: return toggle.IsEnabled ? Done(() => Set(toggle, Switch.IsToggledProperty, !toggle.IsToggled)) : "the switch is disabled";
                case Picker picker:
                    var title = string.IsNullOrEmpty(picker.Title) ? target.All.LastOrDefault() : picker.Title;
                    return Done(() => Ask(new Dialog { Text = "Choice " + Quote(title), Options = picker.Items.ToList(), Answer = o => Pick(picker, o) }));
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    return Done(() => view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList().ForEach(g => g.SendTapped(view)));
                default: return "nothing happens";
            }
        }

        static string Type(object element, string value)
        {
            switch (element)
            {
                case Entry entry: return Done(() => Set(entry, Entry.TextProperty, value));
                case Editor editor: return Done(() => Set(editor, Editor.TextProperty, value));
                case SearchBar search: return Done(() => Set(search, SearchBar.TextProperty, value));
                default: return "cannot type there";
            }
        }

        static string Pick(object element, string value)
        {
            if (element is SfRating rating)
                return Done(() => Set(rating, SfRating.ValueProperty, double.Parse(value, CultureInfo.InvariantCulture)));
            if (!(element is Picker picker))
                return "not a picker";
            var index = picker.Items.ToList().FindIndex(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase));
            return index < 0 ? "no such choice " + Quote(value) : Done(() => Set(picker, Picker.SelectedIndexProperty, index));
        }

        static string Refresh(Target target)
        {
            var list = target?.Element as ListView ?? target?.Owner as ListView;
            if (list == null)
                return "no list to refresh";
            var controller = (IListViewController)list;
            if (!list.IsPullToRefreshEnabled || !controller.RefreshAllowed)
                return "this list cannot be refreshed now";
            Set(list, ListView.IsRefreshingProperty, true);
            return Done(controller.SendRefreshing);
        }

        static string Hold(Target target)
        {
            if (!(target.Element is Cell cell) || !cell.HasContextActions)
                return "no actions on a long press here";
            var actions = cell.ContextActions.ToList();
            return Done(() => Ask(new Dialog
            {
                Text = "Actions",
                Options = actions.Select(a => a.Text).ToList(),
                Answer = o => ((IMenuItemController)actions.FirstOrDefault(a => a.Text == o))?.Activate()
            }));
        }

        string Answer(string value)
        {
            Dialog dialog;
            lock (_dialogs)
                dialog = _dialogs.LastOrDefault();
            if (dialog == null)
                return "there is nothing to answer";
            var option = dialog.Options.FirstOrDefault(o => string.Equals(o, value, StringComparison.OrdinalIgnoreCase));
            if (option == null && int.TryParse(value, out var number) && number >= 1 && number <= dialog.Options.Count)
                option = dialog.Options[number - 1];
            if (option == null)
                return "answer one of: " + string.Join(", ", dialog.Options);
            lock (_dialogs)
                _dialogs.Remove(dialog);
            return Done(() => dialog.Answer(option));
        }

        /// <summary>Android's back button: closes a dialog, a panel or the menu, else pops a page.</summary>
        string Back()
        {
            Dialog dialog;
            lock (_dialogs)
            {
                dialog = _dialogs.LastOrDefault();
                _dialogs.Remove(dialog);
            }
            if (dialog != null)
                return Done(() => dialog.Answer(null));
            var shown = ScreenPrinter.Shown(App);
            if (shown.LastOrDefault() is IMenuContainerPage container && container.SlideMenu?.IsShown == true)
                return Done(container.HideMenuAction);
            var flyout = shown.OfType<FlyoutPage>().FirstOrDefault(f => f.IsPresented);
            if (flyout != null)
                return Done(() => Set(flyout, FlyoutPage.IsPresentedProperty, false));
            var modal = App.NavigationProxy.ModalStack.LastOrDefault();
            if (modal != null)
                return modal.SendBackButtonPressed() ? null : Done(() => App.MainPage.Navigation.PopModalAsync());
            // When no page handles back, a device would close the app; here the app keeps running
            // and only this note comes back.
            return App.MainPage?.SendBackButtonPressed() == true ? null : "nothing to go back to: the app would close";
        }

        string Menu()
        {
            var flyout = ScreenPrinter.Shown(App).OfType<FlyoutPage>().FirstOrDefault();
            return flyout == null ? "this screen has no side menu" : Done(() => Set(flyout, FlyoutPage.IsPresentedProperty, true));
        }

        string Pan(string rest)
        {
            var map = _screen.Maps.FirstOrDefault();
            if (map == null)
                return "no map on the screen";
            var centre = Coordinates(rest);
            if (centre == null)
                return "pan LAT LON";
            var span = map.VisibleRegion;
            return Done(() => map.MoveToRegion(new MapSpan(centre.Value, span?.LatitudeDegrees ?? 0.05, span?.LongitudeDegrees ?? 0.05)));
        }

        /// <summary>Moves the device: the GPS stand-in reports the new position to the app.</summary>
        static string Gps(string rest)
        {
            var position = Coordinates(rest);
            if (position == null)
                return "gps LAT LON";
            return Done(() => ((GeolocatorImplementation)CrossGeolocator.Current).SetPosition(position.Value.Latitude, position.Value.Longitude));
        }

        /// <summary>"LAT LON" (or "LAT,LON"), else null.</summary>
        static Position? Coordinates(string rest)
        {
            var parts = rest.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2)
                return null;
            return new Position(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }

        #endregion

        public static void Main()
        {
            var phone = Start();
            Console.WriteLine(phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                if (line == "quit")
                    break;
                Console.WriteLine(phone.Run(line));
            }
        }
    }
}
