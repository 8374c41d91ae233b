// Stands in for the phone's screen: what the Forms renderers would draw for the pages shown, printed
// as text, with a number on each element that takes input.
using System;
using System.Collections.Generic;
using System.Linq;
using SlideOverKit;
using Syncfusion.ListView.XForms;
using Syncfusion.SfRating.XForms;
using Welnonor.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Welnonor.Host
{
    /// <summary>An element of the last screen that takes input.</summary>
    public sealed class Target
    {
        public int Number;

        /// <summary>A View, ToolbarItem, tab Page, list Cell or row View, or map Pin.</summary>
        public object Element;

        /// <summary>The ListView, SfListView or TabbedPage of a row or tab.</summary>
        public object Owner;

        public int Index;

        /// <summary>Texts it shows itself, and those of everything inside it.</summary>
        public readonly List<string> Own = new List<string>(), All = new List<string>();
    }

    sealed class ScreenPrinter
    {
        readonly List<string> _lines = new List<string>();
        Target _group;
        List<string> _summary;
        string _label;

        public readonly List<Target> Targets = new List<Target>();
        public readonly List<Map> Maps = new List<Map>();

        /// <summary>
        /// The pages shown, outermost first: the top modal page or MainPage, then down through the
        /// containers (the flyout's menu when open, before its Detail); the last is the leaf.
        /// </summary>
        public static List<Page> Shown(Application app)
        {
            var pages = new List<Page>();
            void Add(Page page)
            {
                if (page == null)
                    return;
                pages.Add(page);
                if (page is FlyoutPage flyout)
                {
                    if (flyout.IsPresented)
                        Add(flyout.Flyout);
                    Add(flyout.Detail);
                }
                else if (page is IPageContainer<Page> container)
                    Add(container.CurrentPage);
            }
            Add(app?.NavigationProxy.ModalStack.LastOrDefault() ?? app?.MainPage);
            return pages;
        }

        public Target Find(string text)
        {
            if (int.TryParse(text, out var number))
                return Targets.FirstOrDefault(t => t.Number == number);
            return Targets.FirstOrDefault(t => t.Own.Any(s => Same(s, text)))
                ?? Targets.FirstOrDefault(t => t.All.Any(s => Same(s, text)))
                ?? Targets.FirstOrDefault(t => t.All.Any(s => s.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0));
        }

        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        public string Build(Application app)
        {
            _lines.Clear();
            Targets.Clear();
            _label = null;
            Maps.Clear();
            var shown = Shown(app);
            if (shown.Count == 0)
                return "(nothing is shown)";

            // The navigation bar shows the title and toolbar of the navigation page's current page.
            var leaf = shown.Last();
            var nav = shown.OfType<NavigationPage>().LastOrDefault();
            var top = nav?.CurrentPage ?? leaf;
            var bar = nav != null && NavigationPage.GetHasNavigationBar(top);
            var path = shown.Skip(shown.IndexOf(top)).ToList();
            var title = bar && !string.IsNullOrEmpty(top.Title) ? ": " + top.Title : "";
            _lines.Add("=== " + string.Join(" > ", path.Select(p => p.GetType().Name)) + title + " ===");

            foreach (var tabs in path.OfType<TabbedPage>())
            {
                var labels = tabs.Children.Select((child, i) =>
                {
                    var name = TabName(child);
                    var target = Add(child, tabs, i, name, child.GetType().Name);
                    return $"[{target.Number}] " + (child == tabs.CurrentPage ? "*" + name + "*" : name);
                });
                _lines.Add("Tabs: " + string.Join("  ", labels.ToList()));
            }

            if (bar)
            {
                var items = path.SelectMany(p => p.ToolbarItems).ToList();
                if (items.Count > 0)
                    _lines.Add("Toolbar: " + string.Join("  ", items.Select(item =>
                    {
                        var name = string.IsNullOrEmpty(item.Text) ? ImageName(item.IconImageSource) : item.Text;
                        var target = Add(item, null, 0, name, ImageName(item.IconImageSource));
                        return $"[{target.Number}] {name}" + (item.Order == ToolbarItemOrder.Secondary ? " (overflow)" : "") + (item.IsEnabled ? "" : " (disabled)");
                    })));
            }

            var flyout = shown.OfType<FlyoutPage>().FirstOrDefault(f => f.IsPresented);
            if (flyout != null)
            {
                _lines.Add("--- side menu ---");
                // Only a ContentPage side menu has its content printed; any other kind of flyout
                // page leaves the section empty.
                Walk((flyout.Flyout as ContentPage)?.Content, 1);
                _lines.Add("--- page under the menu ---");
            }
            if (leaf is IMenuContainerPage panelPage && panelPage.SlideMenu != null && panelPage.SlideMenu.IsShown)
            {
                _lines.Add("--- panel ---");
                Walk(panelPage.SlideMenu, 1);
                _lines.Add("--- page under the panel ---");
            }
            // Only a ContentPage's content is printed; a leaf page of another kind shows just the
            // header line, though a device would draw its contents.
            Walk((leaf as ContentPage)?.Content, 1);
            if (shown.Any(p => p.IsBusy))
                _lines.Add("(busy)");
            return string.Join("\n", _lines);
        }

        static string TabName(Page page)
        {
            if (!string.IsNullOrEmpty(page.Title))
                return page.Title;
            return ImageName(page.IconImageSource) ?? page.GetType().Name;
        }

        /// <summary>The file name or last address segment of a picture, as the user would recognise it.</summary>
        public static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return string.IsNullOrEmpty(file.File) ? null : file.File;
                case UriImageSource uri: return uri.Uri == null ? null : Uri.UnescapeDataString(uri.Uri.Segments.Last());
                case null: return null;
                default: return "(picture)";
            }
        }

        Target Add(object element, object owner, int index, params string[] texts)
        {
            var target = new Target { Number = Targets.Count + 1, Element = element, Owner = owner, Index = index };
            foreach (var text in texts.Where(t => !string.IsNullOrEmpty(t)))
            {
                target.Own.Add(text);
                target.All.Add(text);
            }
            Targets.Add(target);
            return target;
        }

        /// <summary>One element: inside a row or tap area, plain content joins the area's line.</summary>
        Target Show(int depth, string line, object element, bool input, params string[] texts)
        {
            if (!input)
            {
                if (string.IsNullOrEmpty(line))
                    return null;
                if (_group != null)
                {
                    _summary.Add(line);
                    _group.All.AddRange(texts.Where(t => !string.IsNullOrEmpty(t)));
                    return null;
                }
                _lines.Add(new string(' ', depth * 2) + line);
                return null;
            }
            var target = Add(element, null, 0, texts);
            _group?.All.AddRange(target.All);
            _lines.Add(new string(' ', depth * 2) + $"[{target.Number}] " + line);
            return target;
        }

        /// <summary>A row or tap area: one numbered line with its content, then its own inputs below it.</summary>
        void Group(int depth, string kind, object element, object owner, int index, Action walk, string extra = null)
        {
            var target = Add(element, owner, index);
            var line = _lines.Count;
            _lines.Add(null);
            var outer = (_group, _summary);
            _group = target;
            _summary = new List<string>();
            walk();
            if (extra != null)
                _summary.Add(extra);
            _lines[line] = new string(' ', depth * 2) + $"[{target.Number}] {kind}: " + string.Join(" | ", _summary);
            (_group, _summary) = outer;
            _group?.All.AddRange(target.All);
        }

        /// <summary>A switch, picker, date, rating or unlabelled field is also found by the label just before it.</summary>
        void Labelled(Target target)
        {
            if (target != null && _label != null)
                target.All.Add(_label);
        }

        static bool Tappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static string Quote(string text) => "\"" + text + "\"";

        void Walk(Element element, int depth)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                return;
            var view = element as View;
            var tap = view != null && Tappable(view);
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    Show(depth, text, label, tap, text);
                    _label = text;
                    break;
                case Button button:
                    var image = ImageName(button.ImageSource);
                    Show(depth, "Button " + Quote(button.Text ?? image) + (button.IsEnabled ? "" : " (disabled)"), button, true, button.Text, image);
                    break;
                case Entry entry:
                    var value = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                    var field = Show(depth, $"Entry {Quote(entry.Placeholder)} = {Quote(value)}", entry, true, entry.Placeholder, value);
                    if (string.IsNullOrEmpty(entry.Placeholder))
                        Labelled(field);
                    break;
                case Editor editor:
                    var box = Show(depth, $"Editor {Quote(editor.Placeholder)} = {Quote(editor.Text)}", editor, true, editor.Placeholder, editor.Text);
                    if (string.IsNullOrEmpty(editor.Placeholder))
                        Labelled(box);
                    break;
                case SearchBar search:
                    Show(depth, $"SearchBar {Quote(search.Placeholder)} = {Quote(search.Text)}", search, true, search.Placeholder, search.Text);
                    break;
                case Switch toggle:
                    Labelled(Show(depth, "Switch " + (toggle.IsToggled ? "on" : "off") + (toggle.IsEnabled ? "" : " (disabled)"), toggle, true, "Switch"));
                    break;
                case ExtendedDatePickerView nullableDate when nullableDate.NullableDate == null:
                    Labelled(Show(depth, $"Date {Quote(nullableDate.Placeholder)} = (none)", nullableDate, true, nullableDate.Placeholder, "Date"));
                    break;
                case DatePicker date:
                    var day = date.Date.ToString("yyyy-MM-dd");
                    Labelled(Show(depth, "Date = " + day, date, true, "Date", day));
                    break;
                case Picker picker:
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(none)";
                    Labelled(Show(depth, $"Picker {Quote(picker.Title)} = {selected} (" + string.Join("|", picker.Items) + ")", picker, true, picker.Title, selected));
                    break;
                case Image picture:
                    var name = ImageName(picture.Source);
                    // An image with neither a file name nor an address, and with no tap handler,
                    // is left out of the text, though a device would still draw it.
                    if (name != null || tap)
                        Show(depth, "Image " + name, picture, tap, name);
                    break;
                case SfRating rating:
                    Labelled(Show(depth, $"Rating {rating.Value:0.#}/{rating.ItemCount}", rating, !rating.ReadOnly, "Rating"));
                    break;
                case FloatingActionButtonView fab:
                    Show(depth, "Floating button " + fab.ImageName, fab, true, fab.ImageName);
                    break;
                case Map map:
                    ShowMap(map, depth);
                    break;
                case ListView list:
                    ShowList(list, depth);
                    break;
                case SfListView rows:
                    foreach (var row in rows.Children.Where(c => c.IsVisible))
                        Group(depth, "Row", row, rows, 0, () => Walk(row, depth + 1));
                    break;
                case Layout layout when tap:
                    Group(depth, "Tap", layout, null, 0, () => WalkChildren(layout, depth + 1));
                    break;
                case Layout layout:
                    WalkChildren(layout, depth);
                    break;
            }
        }

        void WalkChildren(Layout layout, int depth)
        {
            foreach (var child in ((IElementController)layout).LogicalChildren.ToList())
                Walk(child, depth);
        }

        void ShowList(ListView list, int depth)
        {
            var refresh = list.IsRefreshing ? " (refreshing)" : list.IsPullToRefreshEnabled ? " (pull to refresh)" : "";
            var items = list.TemplatedItems;
            Show(depth, $"List of {items.Count}" + refresh, list, true, "List");
            // Every templated row is printed, while a device draws only the rows scrolled into
            // view.
            for (var i = 0; i < items.Count; i++)
            {
                var cell = items[i];
                var hold = cell.HasContextActions ? "(hold: " + string.Join(", ", cell.ContextActions.Select(a => a.Text)) + ")" : null;
                Group(depth + 1, "Row", cell, list, i, () =>
                {
                    if (cell is ViewCell viewCell)
                        Walk(viewCell.View, depth + 2);
                    else if (cell is TextCell textCell)
                    {
                        Show(depth + 2, textCell.Text, textCell, false, textCell.Text);
                        Show(depth + 2, textCell.Detail, textCell, false, textCell.Detail);
                    }
                }, hold);
            }
        }

        void ShowMap(Map map, int depth)
        {
            Maps.Add(map);
            Show(depth, map.VisibleRegion == null ? "Map (not moved yet)" : "Map centre " + map.VisibleRegion.Center, map, false, "Map");
            var pins = (map as ExtendedMapView)?.CustomPins?.Select(c => c.Pin).Where(p => p != null) ?? Enumerable.Empty<Pin>();
            foreach (var pin in pins.Concat(map.Pins).Distinct())
                Show(depth + 1, $"Pin {Quote(pin.Label)} at {pin.Position}", pin, true, pin.Label, pin.Address);
        }
    }
}
