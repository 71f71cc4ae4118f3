/*
 * Checks the My videos screen against the files the app writes under the test's storage, where the
 * Videos and Thumbnails folders each hold one file per video made. The tests make videos with
 * MakeVideo, then play, share and delete them. They compare the screen, the Phone.Outputs lines
 * and the folders. Android runs first, then iOS is started over the same storage, so the list is
 * read back from disk and each platform's own path for play and share is covered.
 */
using System.Globalization;
using GALNOREL.ConfigurationManager;
using Xunit;

namespace GALNOREL.Tests
{
    public class MyVideosTests : AppTest
    {
        public MyVideosTests(WebService service) : base(service) { }

        /// <summary>
        /// Read again on each use, so the array reflects the files after the last action.
        /// </summary>
        private string[] Videos => Directory.GetFiles(Path.Combine(Storage, "Videos"));

        private string[] Thumbnails => Directory.GetFiles(Path.Combine(Storage, "Thumbnails"));

        [Fact]
        public void MyVideosListsTheStoredVideosNewestFirstWithTitleDateAndSharedCount()
        {
            Start();
            MakeVideo("First");
            // Only the video made last carries the New mark on the screen that MakeVideo returns.
            Assert.Contains("label: New", MakeVideo("Second"));

            // Started again, the app reads the videos back from the files; none is new any more.
            // A shared count and settings cut short by an interrupted write are made anew.
            File.WriteAllText(Path.Combine(Storage, AppSettings.OptionsServiceFile), "<?xml version=\"1.0\"?>\n<SharedVideosViewModel");
            File.WriteAllText(Path.Combine(Storage, AppSettings.SettingsServiceFile), "<?xml version=\"1.0\"?>\n<SettingsViewModel");
            // Both files are cut inside the root's start tag, so neither can be parsed; the zero
            // shared count below shows the app made them anew instead of failing to start.
            Start();
            var screen = WaitFor("label: First");
            Assert.DoesNotContain("label: New", screen);
            // IndexOf gives where each label sits in the screen text, and Second, made later, must
            // come first.
            Assert.True(screen.IndexOf("label: Second") < screen.IndexOf("label: First"), "Not newest first:\n" + screen);
            foreach (var video in Videos)
            {
                // A video's file name begins with its creation time as yyyyMMddHHmmss, so its
                // first 14 characters give the date that its row must show in the short general
                // pattern g of the app's culture.
                var created = DateTime.ParseExact(Path.GetFileName(video).Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                Assert.Contains("label: " + created.ToString("g", new CultureInfo(AppSettings.CurrentCulture)) + "\n", screen);
            }
            // Labels are one per line, so the count label directly follows its caption.
            Assert.Contains("label: Shared videos:\nlabel: 0\n", screen);

            // TapArea taps the button that wraps the help image, which opens an alert explaining
            // the count.
            var help = TapArea("image: ic_help");
            Assert.Contains("== alert: Shared videos ==", help);
            Assert.Contains("Every video you share adds one to this count.", help);
        }

        [Fact]
        public void PlayUsesThePhonesDefaultPlayerOnAndroidAndTheAppsPlayerPageOnIos()
        {
            Start();
            MakeVideo("Clip");
            // Playing a video clears its New mark.
            Assert.DoesNotContain("label: New", Tap("button: ic_play_arrow"));
            var played = Assert.Single(Phone.Outputs, o => o.StartsWith("plays ") && o.EndsWith(" in the default player"));
            // The path is cut out between the fixed prefix and suffix, and its bytes must equal
            // those of the single stored video.
            var path = played.Substring("plays ".Length, played.Length - "plays ".Length - " in the default player".Length);
            Assert.Equal(File.ReadAllBytes(Assert.Single(Videos)), File.ReadAllBytes(path));

            // Start makes a new Phone, so from here on Outputs hold only lines from the iOS run.
            Start("iOS");
            WaitFor("label: Clip");
            var player = Tap("button: ic_play_arrow");
            Assert.Contains("== Video ==", player);
            Assert.Contains("video: " + Assert.Single(Videos) + " (playing)", player);
        }

        [Fact]
        public void ShareCountsTheVideoOnceConfirmedOnAndroidAndOnTheSharingPageOnIos()
        {
            Start();
            MakeVideo("Clip");
            Tap("button: ic_share");
            // Cancelling the first share prompt leaves the count at zero.
            Assert.Contains("label: Shared videos:\nlabel: 0\n", Do("cancel"));
            // Ads are counted before the second share so the check proves this tap shows exactly
            // one more interstitial ad.
            var adsBefore = Phone.Outputs.Count(o => o.StartsWith("shows the interstitial ad"));
            var confirm = Tap("button: ic_share");
            Assert.Equal(adsBefore + 1, Phone.Outputs.Count(o => o.StartsWith("shows the interstitial ad")));
            Assert.Contains("== alert: Share video ==", confirm);
            Assert.Contains("Share the video \"Clip\"?", confirm);
            // OK raises the count to one and produces a single share output.
            Assert.Contains("label: Shared videos:\nlabel: 1\n", Do("ok"));
            Assert.Single(Phone.Outputs, o => o.StartsWith("shares "));

            // The count is kept; on iOS the Sharing page asks, and only its OK shares.
            Start("iOS");
            Assert.Contains("label: Shared videos:\nlabel: 1\n", WaitFor("label: Clip"));
            var sharing = Tap("button: ic_share");
            Assert.Contains("== Share ==", sharing);
            Assert.Contains("label: Share the video \"Clip\"?", sharing);
            // Cancel on the Sharing page keeps the count at one and shares nothing.
            Assert.Contains("label: Shared videos:\nlabel: 1\n", Tap("button: Cancel"));
            Assert.DoesNotContain(Phone.Outputs, o => o.StartsWith("shares "));

            Tap("button: ic_share");
            // OK on the Sharing page raises the count from 1 to 2.
            Assert.Contains("label: Shared videos:\nlabel: 2\n", Tap("button: OK"));
            Assert.Single(Phone.Outputs, o => o.StartsWith("shares "));
        }

        [Fact]
        public void DeleteAsksFirstAndOnlyOkRemovesTheRowAndItsFiles()
        {
            Start();
            MakeVideo("Keep");
            MakeVideo("Gone");

            // The newest, "Gone", is the first row.
            var confirm = Tap("button: ic_delete");
            Assert.Contains("== alert: Delete video ==", confirm);
            Assert.Contains("Delete the video \"Gone\"?", confirm);
            // Cancel keeps the row, and both videos keep their video file and thumbnail.
            Assert.Contains("label: Gone", Do("cancel"));
            Assert.Equal(2, Videos.Length);
            Assert.Equal(2, Thumbnails.Length);

            Tap("button: ic_delete");
            var screen = Do("ok");
            Assert.DoesNotContain("label: Gone", screen);
            Assert.Contains("label: Keep", screen);
            // The files left end with the remaining title, as .mp4 for the video and .jpg for its
            // thumbnail.
            Assert.EndsWith("_Keep.mp4", Assert.Single(Videos));
            Assert.EndsWith("_Keep.jpg", Assert.Single(Thumbnails));
        }
    }
}
