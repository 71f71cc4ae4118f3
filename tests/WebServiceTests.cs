/*
 * Checks how the app reacts when its web service is unreachable, drops the connection or answers
 * on a missing path. It also checks that purchases count only after the service verifies them, and
 * that TokenService's token decrypts to the current time and this device's id. Start takes the
 * service URL, so each test points the app at the host it needs.
 */
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using GALNOREL.ConfigurationManager;
using GALNOREL.Services;
using Plugin.DeviceInfo;
using Plugin.InAppBilling;
using Xunit;

namespace GALNOREL.Tests
{
    public class WebServiceTests : AppTest
    {
        public WebServiceTests(WebService service) : base(service) { }

        /// <summary>
        /// Builds a loopback URL on the port that WebService.FreePort returns, where these tests
        /// expect nothing to answer.
        /// </summary>
        private static string NobodyListens() => "http://127.0.0.1:" + WebService.FreePort();

        [Fact]
        public void OptionsFromAnUnreachableHostShowTheServerNotReachableAlert()
        {
            Start(serviceUrl: NobodyListens());
            ChoosePhoto();
            Assert.Contains("The server could not be reached.", WaitFor("== alert: Server not reachable =="));
            var page = Do("ok");
            // After the alert is dismissed, the photo slot is empty and no options were loaded.
            Assert.Contains("[1] image: none", page);
            Assert.DoesNotContain("label: Style", page);
        }

        [Fact]
        public void AHostThatDropsTheCallShowsTheNoConnectionAlertAndAFailedAnswerTheServerAlert()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint
            // below.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Accepts every connection and closes it at once, until stopped.
            _ = Task.Run(() =>
            {
                try
                {
                    while (true)
                        listener.AcceptTcpClient().Close();
                }
                catch (Exception) { }
            });
            try
            {
                Start(serviceUrl: "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
                ChoosePhoto();
                WaitFor("== alert: No internet connection ==");
            }
            finally
            {
                // Stopping the listener makes the blocked AcceptTcpClient throw, and the empty
                // catch then ends the background loop; the finally block runs even if the wait
                // fails.
                listener.Stop();
            }

            Start();
            // With the normal service, setting the relative URL to a path it does not serve gives
            // a failed answer and the server alert.
            AppSettings.WebServiceRelativeUrl = "/Missing";
            ChoosePhoto();
            WaitFor("== alert: Server not reachable ==");
        }

        [Fact]
        public void APaidPackageCountsOnlyOnceTheServiceVerifiesIt()
        {
            CrossInAppBilling.MarkPaid("galnorel_package_1");
            Start(serviceUrl: NobodyListens());
            Do("tab Store");
            TapProduct("Package 1");
            WaitFor("== alert: Store unavailable ==");
            // Verification failed, so the row must not show the bought colour.
            Assert.DoesNotContain("#90EE90", Do("ok"));

            Start();
            Do("tab Store");
            TapProduct("Package 1");
            Assert.Contains("background: #90EE90", Row(WaitFor("#90EE90"), "Package 1"));
        }

        [Fact]
        public void TheTokenDecryptsWithTheDayAndSaltToTheTimeAndThisDevicesId()
        {
            var token = Convert.FromBase64String(new TokenService().GetToken(out var salt));

            // The key is built from the UTC date as yyyyMMdd plus the salt, so the same day and
            // salt decrypt the token.
            using (var aes = Utils.Crypto.CreateAes(DateTime.UtcNow.ToString("yyyyMMdd"), Convert.FromBase64String(salt)))
            using (var decryptor = aes.CreateDecryptor())
            {
                var text = Encoding.UTF8.GetString(decryptor.TransformFinalBlock(token, 0, token.Length));
                // The plain text is a 14-character UTC timestamp, which must lie within a minute
                // of now, followed by the device id.
                var time = DateTime.ParseExact(text.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                Assert.InRange(time, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
                Assert.Equal(CrossDeviceInfo.Current.Id, text.Substring(14));
            }
        }

        private void ChoosePhoto()
        {
            Tap("toolbar: ic_add");
            Tap("image: none");
            Tap("Gallery");
        }
    }
}
