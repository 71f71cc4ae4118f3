using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using GALNOREL.ConfigurationManager;
using GALNOREL.Host;
using SkiaSharp;
using Unity;
using Xamarin.Forms;
using Xunit;

namespace GALNOREL.Tests
{
    /// <summary>
    /// All app tests share one process-wide Xamarin.Forms, so they run one at a time, with the
    /// web-service stand-in started once on this machine.
    /// </summary>
    [CollectionDefinition("App", DisableParallelization = true)]
    public class AppCollection : ICollectionFixture<WebService>
    {
    }

    /// <summary>
    /// The web-service stand-in (stubs/VideoService), run in this process on a free local port.
    /// </summary>
    public class WebService
    {
        public string Url { get; }

        public WebService()
        {
            Url = "http://127.0.0.1:" + FreePort();
            var entryPoint = Assembly.Load("VideoService").EntryPoint;
            new Thread(() => entryPoint.Invoke(null, new object[] { new[] { "--urls", Url } })) { IsBackground = true }.Start();
            var port = new Uri(Url).Port;
            for (var tries = 0; tries < 300; tries++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("The web-service stand-in did not start");
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>
    /// Starts the app as the host does, in a fresh local storage, with a photo for the camera
    /// and the gallery, and drives it through the text screen.
    /// </summary>
    [Collection("App")]
    public abstract class AppTest : IDisposable
    {
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "GALNOREL.Tests", Guid.NewGuid().ToString("N"));

        protected readonly WebService Service;
        protected Phone Phone;
        protected string Storage { get; }
        protected string Photo { get; }

        protected AppTest(WebService service)
        {
            Service = service;
            Storage = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Storage);
            Photo = Path.Combine(Storage, "photo.jpg");
            using (var bitmap = new SKBitmap(640, 480))
            {
                bitmap.Erase(SKColors.SteelBlue);
                File.WriteAllBytes(Photo, bitmap.Encode(SKEncodedImageFormat.Jpeg, 80).ToArray());
            }
            Environment.SetEnvironmentVariable("LOCAL_STORAGE", Storage);
            Environment.SetEnvironmentVariable("MEDIA_PHOTO", Photo);
            Environment.SetEnvironmentVariable("PERMISSIONS", null);
            // The video is asked for at once and then every half second, instead of after 30 s.
            AppSettings.DelayTimeBetweenCreationAndGetVideo = 0;
            AppSettings.DelayTimeBetweenGetVideos = 500;
            AppSettings.DelayTimeBetweenPost = 100;
            AppSettings.WebServiceRelativeUrl = "/GALNORELService.svc";
        }

        /// <summary>
        /// Starts (or starts again) the app against the web-service stand-in unless another
        /// address is given.
        /// </summary>
        protected string Start(string platform = "Android", string serviceUrl = null)
        {
            Phone?.Stop();
            Phone = new Phone();
            Phone.Start(platform, serviceUrl ?? Service.Url);
            return Phone.Screen();
        }

        protected string Do(string command) => Phone.Do(command);

        /// <summary>
        /// Taps the numbered line that holds the text (the first one, or the one after skip
        /// others).
        /// </summary>
        protected string Tap(string text, int skip = 0) => Do("tap " + Number(text, skip));

        protected string Type(string text, string entryText) => Do("type " + Number(text) + " " + entryText);

        protected int Number(string text, int skip = 0)
        {
            var screen = Phone.Screen();
            var match = Regex.Matches(screen, @"^\s*\[(\d+)\] [^\n]*" + Regex.Escape(text), RegexOptions.Multiline).Skip(skip).FirstOrDefault();
            Assert.True(match != null, "No [N] line with \"" + text + "\" on the screen:\n" + screen);
            return int.Parse(match.Groups[1].Value);
        }

        /// <summary>
        /// The lines of the tap area ("[N] tap" and the lines indented below it) that holds the
        /// text: an option button over its label, the help image.
        /// </summary>
        protected static string Area(string screen, string text)
        {
            var match = Regex.Match(screen, @"^( *)\[\d+\] tap[^\n]*\n(?:\1    [^\n]*\n)*?\1    [^\n]*" + Regex.Escape(text) + @"[^\n]*\n", RegexOptions.Multiline);
            Assert.True(match.Success, "No tap area with \"" + text + "\" on the screen:\n" + screen);
            return match.Value;
        }

        protected string TapArea(string text) => Do("tap " + Regex.Match(Area(Phone.Screen(), text), @"\[(\d+)\]").Groups[1].Value);

        /// <summary>
        /// The lines of the list row ("[N] row" and all the lines indented below it) that holds
        /// the text: a menu item, a store product.
        /// </summary>
        protected static string Row(string screen, string text)
        {
            var row = Regex.Matches(screen, @"^( *)\[\d+\] row\n(?:\1    [^\n]*\n)*", RegexOptions.Multiline).Select(m => m.Value).FirstOrDefault(r => r.Contains(text));
            Assert.True(row != null, "No row with \"" + text + "\" on the screen:\n" + screen);
            return row;
        }

        protected string TapRow(string text) => Do("tap " + Regex.Match(Row(Phone.Screen(), text), @"\[(\d+)\]").Groups[1].Value);

        /// <summary>
        /// Taps a store product where a finger lands: on its row-wide button (the one without a
        /// caption).
        /// </summary>
        protected string TapProduct(string name) => Do("tap " + Regex.Match(Row(Phone.Screen(), "label: " + name + "\n"), @"\[(\d+)\] button\n").Groups[1].Value);

        protected string WaitFor(string text, int seconds = 20) => Phone.WaitFor(s => s.Contains(text), TimeSpan.FromSeconds(seconds));

        /// <summary>
        /// A service of the running app, from its own container.
        /// </summary>
        protected T Resolve<T>() => Phone.MainThread.Invoke(() => ((Prism.Unity.PrismApplication)Application.Current).Container.Resolve<T>());

        /// <summary>
        /// From My videos: "+", the gallery's photo, no rewarded video; the options loaded.
        /// </summary>
        protected string OpenOptions()
        {
            Tap("toolbar: ic_add");
            Tap("image: none");
            Tap("Gallery");
            // The options come from the service off the main thread: wait for them (or an alert).
            Phone.WaitFor(s => s.Contains("label: Style") || s.Contains("== alert:"), TimeSpan.FromSeconds(20));
            var screen = Do("show");
            if (screen.Contains("== alert: Unlock all options"))
                screen = Do("cancel");
            Assert.Contains("STYLE", screen.ToUpperInvariant());
            return screen;
        }

        /// <summary>
        /// A new video made with the default options, back on My videos.
        /// </summary>
        protected string MakeVideo(string title)
        {
            OpenOptions();
            Type("entry:", title);
            Tap("button: OK");
            return WaitFor("label: " + title);
        }

        public void Dispose()
        {
            Phone?.Stop();
            Assert.DoesNotContain(Phone?.Outputs ?? new List<string>(), o => o.StartsWith("error:"));
        }
    }
}
