// Stands in for Xamarin.Forms' renderers: writes what the phone shows as text, one line for
// each visible element, and numbers what can be tapped or typed into.
using System.Text;
using Rg.Plugins.Popup.Services;
using Rox;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GALNOREL.Host
{
    /// <summary>
    /// A tap on a view through its tap gesture.
    /// </summary>
    public record Gesture(View View, TapGestureRecognizer Recognizer);

    /// <summary>
    /// A tap on a list row.
    /// </summary>
    public record Row(ListView List, int Index, Cell Cell);

    /// <summary>
    /// The text screen. Render runs on the main thread; Target(N) gives what "[N]" stood for in
    /// the last rendering: a Button, Entry, Switch, ToolbarItem, Gesture or Row.
    /// </summary>
    public class Screen
    {
        /// <summary>
        /// Index N-1 holds what "[N]" stands for. The list is rebuilt on every Render, so a number
        /// only means something for the most recent rendering.
        /// </summary>
        private readonly List<object> _targets = new List<object>();
        private readonly StringBuilder _text = new StringBuilder();

        /// <summary>
        /// Numbers are 1-based. For example, with three targets, 3 gives _targets[2] and 0 or 4
        /// give null, which Act treats as nothing to act on.
        /// </summary>
        public object Target(int number) => number >= 1 && number <= _targets.Count ? _targets[number - 1] : null;

        /// <summary>
        /// The open alert, else the top popup, else the menu while it is presented, else the
        /// current page of the navigation page.
        /// </summary>
        public string Render(AlertArguments alert)
        {
            // Both buffers are reset so that numbering starts again at [1] and no text from the
            // previous screen remains.
            _targets.Clear();
            _text.Clear();

            Page page = Application.Current?.MainPage;
            IReadOnlyList<Rg.Plugins.Popup.Pages.PopupPage> popups = PopupNavigation.PopupStack;
            // An open alert hides everything else and numbers nothing, because it is answered with
            // ok or cancel. Without an Accept button, only the cancel line is written.
            if (alert != null)
            {
                Line(0, "== alert: " + alert.Title + " ==");
                Line(0, alert.Message);
                if (alert.Accept != null)
                    Line(0, "ok: " + alert.Accept);
                Line(0, "cancel: " + alert.Cancel);
            }
            else if (popups.Count > 0)
            {
                // Only the top popup is written, not the popups or page below it.
                Line(0, "== popup: " + popups[popups.Count - 1].GetType().Name + " ==");
                Walk(popups[popups.Count - 1], 0, false);
            }
            else if (page is MasterDetailPage menu && menu.IsPresented)
            {
                Line(0, "== menu ==");
                Walk(menu.Master, 0, false);
            }
            else
            {
                // This unwraps nested containers: a MasterDetailPage goes to its Detail and a
                // NavigationPage to its CurrentPage, until a content or tabbed page remains.
                while (page is MasterDetailPage || page is NavigationPage)
                    page = page is MasterDetailPage master ? master.Detail : ((NavigationPage)page).CurrentPage;
                if (page != null)
                    RenderPage(page);
            }
            return _text.ToString();
        }

        private void RenderPage(Page page)
        {
            Line(0, "== " + (string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title) + " ==");
            // The toolbar items are copied so that the selected tab's items can be appended
            // without changing the page's own collection.
            var toolbarItems = page.ToolbarItems.ToList();
            if (page is TabbedPage tabbedPage)
            {
                foreach (Page tab in tabbedPage.Children)
                    Line(0, "tab: " + tab.Title + (tab == tabbedPage.CurrentPage ? " (selected)" : ""));
                // After the tab list, only the selected tab's content is walked. Its toolbar items
                // come after the tabbed page's items.
                page = tabbedPage.CurrentPage;
                if (page != null)
                    toolbarItems.AddRange(page.ToolbarItems);
            }
            // Toolbar items are numbered before the page body, so they take the lowest numbers.
            // Disabled items still get a number.
            foreach (ToolbarItem item in toolbarItems)
                Line(0, Number(item) + "toolbar: " + (item.IconImageSource != null ? Source(item.IconImageSource) : item.Text) + (item.IsEnabled ? "" : " (disabled)"));
            if (page != null)
                Walk(page, 0, false);
        }

        /// <summary>
        /// Writes the element and its visible children; the children of a numbered element
        /// (a tap area or a list row) are indented below it.
        /// </summary>
        private void Walk(Element element, int indent, bool inputTransparent)
        {
            var visual = element as VisualElement;
            // An invisible element hides its whole subtree, including any numbers inside it.
            if (visual != null && !visual.IsVisible)
                return;
            // Input transparency passes down to all descendants. They are still written but get no
            // number.
            inputTransparent |= visual != null && visual.InputTransparent;

            // Only the first tap recognizer counts. A tap gesture takes precedence over a Button,
            // Entry or Switch's own number, so the target becomes a Gesture.
            var gesture = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            string number = "";
            if (!inputTransparent)
            {
                if (gesture != null)
                    number = Number(new Gesture((View)element, gesture));
                else if (element is Button || element is Entry || element is Switch)
                    number = Number(element);
            }

            // A numbered element with nothing to describe, such as a layout with a tap gesture, is
            // written as "tap".
            string text = Describe(element) ?? (number != "" ? "tap" : null);
            // Default and fully transparent backgrounds are skipped. Any other background gives a
            // line even to a silent container.
            if (visual != null && visual.BackgroundColor != Color.Default && visual.BackgroundColor.A > 0)
                text = text == null ? "background: " + Hex(visual.BackgroundColor) : text + " (background " + Hex(visual.BackgroundColor) + ")";
            if (text != null)
                Line(indent, number + text);

            // Only numbered elements indent their children, so plain layout nesting adds no
            // indentation.
            int childIndent = number != "" ? indent + 4 : indent;
            if (element is ListView list)
            {
                var cells = list.TemplatedItems;
                for (int i = 0; i < cells.Count; i++)
                {
                    Cell cell = cells[i];
                    // Each templated row gets its own number at the list's indent. A ViewCell's
                    // content is walked four spaces deeper.
                    Line(indent, Number(new Row(list, i, cell)) + "row" + (cell is TextCell textCell ? ": " + textCell.Text : ""));
                    if (cell is ViewCell viewCell && viewCell.View != null)
                        Walk(viewCell.View, indent + 4, inputTransparent);
                }
                // The return keeps the list's logical children from being walked a second time.
                return;
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
                Walk(child, childIndent, inputTransparent);
        }

        /// <summary>
        /// The element's own line, or null for a plain container.
        /// </summary>
        private static string Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    // The span texts are joined. A label that ends up empty gets no line of its
                    // own.
                    string text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    return string.IsNullOrEmpty(text) ? null : "label: " + text;
                case Entry entry:
                    return "entry: " + entry.Text;
                case Button button:
                    // The text is preferred over the image. A button with neither is written as
                    // just "button".
                    string caption = !string.IsNullOrEmpty(button.Text) ? ": " + button.Text : button.ImageSource != null ? ": " + Source(button.ImageSource) : "";
                    return "button" + caption + (button.IsEnabled ? "" : " (disabled)");
                case Switch toggle:
                    return "switch: " + (toggle.IsToggled ? "on" : "off");
                case Image image:
                    return "image: " + Source(image.Source);
                case ProgressBar progress:
                    // For example, a Progress of 0.426 becomes 42.6, which rounds to "43%".
                    return "progress: " + Math.Round(progress.Progress * 100) + "%";
                case ActivityIndicator activity:
                    return "activity indicator: " + (activity.IsRunning ? "running" : "stopped");
                case VideoView video:
                    return "video: " + video.Source + (video.IsStopped ? " (stopped)" : " (playing)");
                default:
                    return null;
            }
        }

        private static string Source(ImageSource source)
        {
            switch (source)
            {
                // A null source is written as "none". A UriImageSource without a Uri adds nothing
                // after "image: ".
                case null: return "none";
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                default: return "image";
            }
        }

        private static string Hex(Color color)
        {
            // Each 0–1 channel is scaled to 255 and truncated. For example, R=1, G=0.5, B=0 gives
            // FF, 7F, 00.
            string rgb = ((int)(color.R * 255)).ToString("X2") + ((int)(color.G * 255)).ToString("X2") + ((int)(color.B * 255)).ToString("X2");
            // Alpha is written in front only when it is below 1. For example, A=0.5 with the
            // colour above gives "#7FFF7F00".
            return "#" + (color.A < 1 ? ((int)(color.A * 255)).ToString("X2") : "") + rgb;
        }

        private string Number(object target)
        {
            // Targets are numbered in the order they are written, top to bottom.
            _targets.Add(target);
            return "[" + _targets.Count + "] ";
        }

        private void Line(int indent, string text)
        {
            // The indent is a number of spaces, and each line ends with '\n'.
            _text.Append(' ', indent).Append(text).Append('\n');
        }
    }
}
