// Stands in for the phone: starts the app the way GALNOREL's Android and iOS projects do, passes
// the user's taps and typing on, and shows the screen as text (see Screen).
using GALNOREL.Interfaces;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GALNOREL.Host
{
    /// <summary>
    /// The phone. Program and the tests start it the same way: Start, then Do a command at a time
    /// and read the screen that it returns; Stop before starting again in the same process.
    /// </summary>
    public class Phone
    {
        private readonly List<string> _outputs = new List<string>();
        private readonly List<AlertArguments> _alerts = new List<AlertArguments>();
        private readonly Screen _screen = new Screen();
        private List<Page> _shown = new List<Page>();
        private int _adsShowing;

        /// <summary>
        /// The main thread on which all of the app's code runs.
        /// </summary>
        public MainThread MainThread { get; private set; }

        /// <summary>
        /// How long the main thread must be quiet before the screen is read, and how long to wait
        /// at most.
        /// </summary>
        public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(300);
        public TimeSpan MaxWait { get; set; } = TimeSpan.FromSeconds(10);

        /// <summary>
        /// What the phone did outside the app (opened addresses, ads, played audio and video,
        /// shared files), in order, as printed.
        /// </summary>
        public IReadOnlyList<string> Outputs
        {
            get { lock (_outputs) return _outputs.ToList(); }
        }

        /// <summary>
        /// Starts the app on "Android" or "iOS", with the web service at serviceUrl when given
        /// (e.g. http://127.0.0.1:5080).
        /// </summary>
        public void Start(string platform = "Android", string serviceUrl = null)
        {
            if (serviceUrl != null)
            {
                var uri = new Uri(serviceUrl);
                ConfigurationManager.AppSettings.WebServiceProtocol = uri.Scheme + "://";
                ConfigurationManager.AppSettings.WebServiceHost = uri.Host;
                ConfigurationManager.AppSettings.WebServicePort = uri.Port;
            }

            platform = string.Equals(platform, Device.iOS, StringComparison.OrdinalIgnoreCase) ? Device.iOS : Device.Android;
            MainThread = new MainThread { AfterEach = Track, OnError = e => Output("error: " + e) };
            Device.PlatformServices = new PlatformServices(platform, MainThread, Output);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResourcesProvider());
            DependencyService.RegisterSingleton<ILocalize>(new Localize());
            DependencyService.RegisterSingleton<IExternalAudioService>(new ExternalAudioService(this));
            DependencyService.RegisterSingleton<IExternalVideosService>(new ExternalVideosService(this));
            DependencyService.RegisterSingleton<IImageResizer>(new ImageResizer());
            DependencyService.RegisterSingleton<IAdmobInterstitial>(new AdmobInterstitial(this));
            DependencyService.RegisterSingleton<IAdmobRewarded>(new AdmobRewarded(this));
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => MainThread.Enqueue(() => _alerts.Add(alert)));

            MainThread.Invoke(() =>
            {
                new App(new PlatformInitializer(this)).SendStart();
                return 0;
            });
            MainThread.WaitIdle(Quiet, MaxWait);
        }

        /// <summary>
        /// Closes the app and stops its main thread.
        /// </summary>
        public void Stop()
        {
            MainThread.Invoke(() =>
            {
                PopupNavigation.PopAllAsync(false);
                Application.Current?.SendSleep();
                Application.Current = null;
                _alerts.Clear();
                _shown.Clear();
                return 0;
            });
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MainThread.Stop();
        }

        /// <summary>
        /// The screen as it is now.
        /// </summary>
        public string Screen()
        {
            return MainThread.Invoke(() => _screen.Render(_alerts.FirstOrDefault()));
        }

        /// <summary>
        /// Runs a command (tap N, type N TEXT, toggle N, tab NAME, menu, back, ok, cancel, show)
        /// and returns the screen once the app is idle.
        /// </summary>
        public string Do(string command)
        {
            string[] words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0].ToLowerInvariant() : "show";
            string error = MainThread.Invoke(() => Run(verb, words));
            MainThread.WaitIdle(Quiet, MaxWait);
            return (error != null ? error + "\n" : "") + Screen();
        }

        /// <summary>
        /// Reads the screen until it shows what onScreen looks for, and returns it; throws a
        /// TimeoutException with the last screen after the timeout.
        /// </summary>
        public string WaitFor(Func<string, bool> onScreen, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (true)
            {
                string screen = Screen();
                if (onScreen(screen))
                    return screen;
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("Not on the screen after " + timeout + ":\n" + screen);
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Prints a line of what the phone does and keeps it in Outputs.
        /// </summary>
        public void Output(string line)
        {
            lock (_outputs)
                _outputs.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>
        /// A full-screen ad: the shown page disappears, and appears again when the ad closes right
        /// after, through the main thread.
        /// </summary>
        internal void ShowAd(string ad)
        {
            Output(ad);
            MainThread.Invoke(() =>
            {
                _adsShowing++;
                Track();
                MainThread.Enqueue(() => _adsShowing--);
                return 0;
            });
        }

        private string Run(string verb, string[] words)
        {
            AlertArguments alert = _alerts.FirstOrDefault();
            if (verb == "ok" || verb == "cancel" || (verb == "back" && alert != null))
            {
                if (alert == null)
                    return "no alert is open";
                _alerts.Remove(alert);
                alert.SetResult(verb == "ok" && alert.Accept != null);
                return null;
            }
            if (verb == "show")
                return null;
            if (alert != null)
                return "answer the alert first: ok or cancel";

            var menu = Application.Current?.MainPage as MasterDetailPage;
            var navigation = menu?.Detail as NavigationPage ?? Application.Current?.MainPage as NavigationPage;
            switch (verb)
            {
                case "menu":
                    if (menu == null)
                        return "no menu";
                    menu.IsPresented = !menu.IsPresented;
                    return null;
                case "back":
                    var popups = PopupNavigation.PopupStack;
                    if (popups.Count > 0)
                        PopupNavigation.RemovePageAsync(popups[popups.Count - 1]);
                    else if (menu != null && menu.IsPresented)
                        menu.IsPresented = false;
                    else if (navigation != null && navigation.Navigation.NavigationStack.Count > 1)
                        navigation.PopAsync();
                    else
                        return "nothing to go back to";
                    return null;
                case "tab":
                    var tabbedPage = navigation?.CurrentPage as TabbedPage;
                    var tab = tabbedPage?.Children.FirstOrDefault(p => words.Length > 1 && (p.Title ?? "").StartsWith(string.Join(" ", words.Skip(1)), StringComparison.OrdinalIgnoreCase));
                    if (tab == null)
                        return "no such tab";
                    tabbedPage.CurrentPage = tab;
                    return null;
                case "tap":
                case "type":
                case "toggle":
                    object target = words.Length > 1 && int.TryParse(words[1], out int number) ? _screen.Target(number) : null;
                    return Act(verb, target, words.Length > 2 ? words[2] : "") ? null : "no such [N] for " + verb + " on the screen";
                default:
                    return "commands: tap N, type N TEXT, toggle N, tab NAME, menu, back, ok, cancel, show, quit";
            }
        }

        private static bool Act(string verb, object target, string text)
        {
            switch (target)
            {
                case Entry entry when verb == "type":
                    // Key by key, as a keyboard types, so that behaviours see each change.
                    entry.Text = "";
                    foreach (char key in text)
                        entry.Text += key;
                    return true;
                case Switch toggle when verb != "type":
                    toggle.IsToggled = !toggle.IsToggled;
                    return true;
                case Button button when verb == "tap":
                    ((IButtonController)button).SendClicked();
                    return true;
                case Gesture gesture when verb == "tap":
                    gesture.Recognizer.SendTapped(gesture.View);
                    return true;
                case ToolbarItem item when verb == "tap":
                    ((IMenuItemController)item).Activate();
                    return true;
                case Row row when verb == "tap":
                    row.List.NotifyRowTapped(row.Index, row.Cell);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Sends Disappearing to the pages that left the screen and Appearing to those that came
        /// into view: the main page, the menu while presented, the navigation page's current page
        /// and a tabbed page's selected tab. Popups and alerts leave the page below as it is; an
        /// ad covers everything.
        /// </summary>
        private void Track()
        {
            var shown = new List<Page>();
            Page page = _adsShowing > 0 ? null : Application.Current?.MainPage;
            while (page != null)
            {
                shown.Add(page);
                if (page is MasterDetailPage menu)
                {
                    if (menu.IsPresented)
                        shown.Add(menu.Master);
                    page = menu.Detail;
                }
                else
                {
                    page = (page as IPageContainer<Page>)?.CurrentPage;
                }
            }

            List<Page> old = _shown;
            _shown = shown;
            foreach (Page left in old.Except(shown).Reverse())
                left.SendDisappearing();
            foreach (Page came in shown.Except(old))
            {
                ((IVisualElementController)came).IsPlatformEnabled = true;
                came.SendAppearing();
            }
        }
    }
}
