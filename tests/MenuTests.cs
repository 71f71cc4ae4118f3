/*
 * Drives the running app through its side menu. Each test starts the app with Start, opens the
 * menu with "menu", taps rows by their text, and checks both the screen text and the Phone.Outputs
 * lines the app records for what it hands off to the phone. The three tests cover the store and
 * About links, the default-player switch kept across restarts over the same storage, and the
 * developer page, which is reached by publishing a navigation event because the menu has no row
 * for it.
 */
using GALNOREL.ConfigurationManager;
using GALNOREL.Events;
using GALNOREL.Interfaces;
using GALNOREL.ModelViewModels;
using Prism.Events;
using Xunit;

namespace GALNOREL.Tests
{
    public class MenuTests : AppTest
    {
        public MenuTests(WebService service) : base(service) { }

        [Fact]
        public void RateOpensTheAppsStorePageAndAboutShowsTheVersionAndOpensItsLinks()
        {
            Start();
            Do("menu");
            Assert.Contains("tab: My videos (selected)", TapRow("Rate this app"));
            // The last output must be the app's store page, built from the AppId that IAppInfo
            // gives in the app's own container.
            Assert.Equal("opens https://play.google.com/store/apps/details?id=" + Resolve<IAppInfo>().AppId, Phone.Outputs.Last());

            Do("menu");
            var about = TapRow("About");
            Assert.Contains("== About ==", about);
            // The trailing newline keeps a longer version string from matching as well.
            Assert.Contains("label: Version\nlabel: " + typeof(App).Assembly.GetName().Version + "\n", about);
            Tap("label: " + AppSettings.Email);
            Tap("button: Privacy policy");
            // Each tap adds one output line, so the last two outputs are checked in tap order.
            Assert.Equal(new[] { "opens mailto:" + AppSettings.Email, "opens " + AppSettings.PrivacyPolicyURL }, Phone.Outputs.TakeLast(2));
        }

        [Fact]
        public void TheDefaultPlayerSettingIsKeptAcrossARestartAndChoosesThePlayer()
        {
            Start();
            MakeVideo("Beach");
            Tap("ic_play_arrow");
            // With the switch in its starting on state, play hands the file to the phone's default
            // player.
            Assert.EndsWith(" in the default player", Phone.Outputs.Last());

            Do("menu");
            Assert.Contains("switch: on", TapRow("Settings"));
            Do("toggle " + Number("switch:"));

            // Start builds a new app over the same storage, so the off state here can only come
            // from the saved settings.
            Start();
            Do("menu");
            Assert.Contains("switch: off", TapRow("Settings"));
            Do("back");
            Tap("ic_play_arrow");
            Assert.EndsWith(" in the VLC player", Phone.Outputs.Last());

            // Settings given to the service whole are the ones kept.
            Resolve<ISettingsService>().SettingsViewModel = new SettingsViewModel { UseDefaultVideoPlayer = true };
            // A settings view model given whole to ISettingsService is saved, so the restart reads
            // the switch as on again.
            Start();
            Do("menu");
            Assert.Contains("switch: on", TapRow("Settings"));
        }

        [Fact]
        public void TheDevPageHasNoMenuItemAndWritesItsEditsIntoTheSettings()
        {
            Start();
            Assert.DoesNotContain("Developer", Do("menu"));
            Do("menu");

            var events = Resolve<IEventAggregator>();
            // The event is published on the app's main thread, and Invoke takes a function, hence
            // the unused return value.
            Phone.MainThread.Invoke(() =>
            {
                events.GetEvent<NavigateToPageEvent>().Publish(new NavigateToPageEventArgs { PageName = "DevPage" });
                return 0;
            });
            Assert.Contains("== Developer ==", Do("show"));

            // AppSettings is static and shared by every test in the process, so the host and port
            // are put back in finally even when an assertion fails.
            var host = AppSettings.WebServiceHost;
            var port = AppSettings.WebServicePort;
            try
            {
                // Each entry is found by its current text, the present host or port, and typing
                // into it writes straight into AppSettings, with the port stored as a number.
                Type("entry: " + host, "videos.test");
                Type("entry: " + port, "8443");
                Assert.Equal("videos.test", AppSettings.WebServiceHost);
                Assert.Equal(8443, AppSettings.WebServicePort);
            }
            finally
            {
                AppSettings.WebServiceHost = host;
                AppSettings.WebServicePort = port;
            }
        }
    }
}
