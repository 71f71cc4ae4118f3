/*
 * Checks the option buttons of the New video page by matching text-rendered screens for labels,
 * lock icons and background colours. Selected and Locked look only at the screen area under one
 * label, so each check concerns a single button. The tests cover one choice per option, sound and
 * image previews, and what unlocks a locked choice: three shared videos, a package or a rewarded
 * ad. They also cover program-name truncation, refused permissions and cancelling generation.
 */
using GALNOREL.Interfaces;
using Xunit;

namespace GALNOREL.Tests
{
    public class OptionsTests : AppTest
    {
        public OptionsTests(WebService service) : base(service) { }

        /// <summary>
        /// A selected option button shows on the dark background.
        /// </summary>
        private static bool Selected(string screen, string title) => Area(screen, "label: " + title).Split('\n')[0].EndsWith("tap (background #474040)");

        /// <summary>
        /// A button counts as locked when an ic_lock button appears anywhere in its area, not only
        /// on its first line.
        /// </summary>
        private static bool Locked(string screen, string title) => Area(screen, "label: " + title).Contains("button: ic_lock");

        [Fact]
        public void OptionButtonsSelectOneChoicePerOptionAndPreviewItsImageOrSound()
        {
            Start();
            var screen = OpenOptions();
            Assert.True(Selected(screen, "Classic"));
            Assert.True(Selected(screen, "Silence"));

            screen = TapArea("label: Tone");
            Assert.True(Selected(screen, "Tone"));
            // Tone and Silence belong to one option, so picking Tone clears Silence, while
            // Classic, in the other option, stays selected.
            Assert.False(Selected(screen, "Silence"));
            Assert.True(Selected(screen, "Classic"));
            // The sound plays off the main thread.
            Assert.True(SpinWait.SpinUntil(() => Phone.Outputs.Any(o => o.StartsWith("plays audio of ")), 5000));
            // Once the wait succeeds, exactly one play must be recorded, so a tap previews the
            // sound once.
            Assert.Single(Phone.Outputs, o => o.StartsWith("plays audio of "));

            // Classic previews its image in a popup that a tap closes.
            var preview = TapArea("label: Classic");
            Assert.Contains("== popup: ImagePopupPage ==", preview);
            Assert.Contains("== New video ==", TapArea("image: image"));
        }

        [Fact]
        public void LockedOptionButtonsTellWhatUnlocksThem()
        {
            Start();
            var screen = OpenOptions();
            Assert.False(Locked(screen, "Classic"));
            Assert.True(Locked(screen, "Retro"));
            Assert.True(Locked(screen, "Neon"));

            var alert = TapArea("label: Retro");
            Assert.Contains("== alert: More shared videos needed ==", alert);
            Assert.Contains("once you have shared 3 videos", alert);
            Assert.False(Selected(Do("ok"), "Retro"));

            var popup = TapArea("label: Neon");
            Assert.Contains("== popup: PackageNeededPopupPage ==", popup);
            Assert.Contains("the package \"Package 1\"", popup);
            screen = Tap("button: OK");
            Assert.Contains("== New video ==", screen);
            Assert.False(Selected(screen, "Neon"));

            // Opening the Neon popup again and choosing Go to store leaves the New video page for
            // the store listing.
            TapArea("label: Neon");
            var store = Tap("button: Go to store");
            Assert.Contains("label: Package 1\n", store);
            Assert.DoesNotContain("== New video ==", store);
        }

        [Fact]
        public void ThreeSharedVideosUnlockRetroButNotThePackageOption()
        {
            Start();
            var options = Resolve<IOptionsService>();
            // The call runs on the app's main thread, and Wait blocks until it finishes, before
            // the options page is opened.
            Phone.MainThread.Invoke(() => options.AddSharedVideoAsync(3)).Wait();

            var screen = OpenOptions();
            Assert.False(Locked(screen, "Retro"));
            Assert.True(Locked(screen, "Neon"));
            // The unlocked choice of lowest priority starts selected.
            Assert.True(Selected(screen, "Classic"));
            Assert.False(Selected(screen, "Retro"));
            Assert.True(Selected(TapArea("label: Retro"), "Retro"));
        }

        [Fact]
        public void WatchingTheRewardedVideoUnlocksEveryOption()
        {
            Start();
            Tap("toolbar: ic_add");
            Tap("image: none");
            Tap("Gallery");
            // The unlock offer appears after a gallery photo is chosen, so WaitFor blocks until
            // that alert shows.
            Assert.Contains("Watch a short video to unlock every option", WaitFor("== alert: Unlock all options =="));

            var rewarded = Do("ok");
            Assert.Contains(Phone.Outputs, o => o.StartsWith("shows the rewarded video ad"));
            Assert.Contains("== alert: Options unlocked ==", rewarded);
            var screen = Do("ok");
            // After the ad has played, no button on the page shows a lock.
            Assert.DoesNotContain("ic_lock", screen);
            Assert.True(Selected(TapArea("label: Neon"), "Neon"));
        }

        [Fact]
        public void TheProgramNameKeeps15CharactersAndTheVideoCarriesItWithTheSelection()
        {
            Start();
            OpenOptions();
            TapArea("label: Tone");
            // Typing twenty letters leaves only the first fifteen, ABCDEFGHIJKLMNO, in the entry.
            Assert.Contains("entry: ABCDEFGHIJKLMNO\n", Type("entry:", "ABCDEFGHIJKLMNOPQRST"));

            Tap("button: OK");
            WaitFor("label: ABCDEFGHIJKLMNO\n");
            // The service stand-in writes the options it was sent at the head of the video.
            var video = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(Storage, "Videos"))));
            // The stored file must carry the truncated text, the default Classic style and the
            // Tone music picked earlier.
            Assert.Contains("PROGRAM_TEXT=ABCDEFGHIJKLMNO\n", video);
            Assert.Contains("STYLE=CLASSIC\n", video);
            Assert.Contains("MUSIC=TONE\n", video);
        }

        [Fact]
        public void ARefusedPermissionShowsTheAlertAndLoadsNoOptions()
        {
            Start();
            // With PERMISSIONS set to denied, both photo sources must refuse; each loop pass
            // checks one source.
            Environment.SetEnvironmentVariable("PERMISSIONS", "denied");
            Tap("toolbar: ic_add");
            foreach (var source in new[] { "Gallery", "Camera" })
            {
                Tap("image: none");
                Assert.Contains("== alert: Permission needed ==", Tap(source));
                var screen = Do("ok");
                Assert.Contains("== New video ==", screen);
                // Without permission, the options area headed by the Style label never loads.
                Assert.DoesNotContain("label: Style", screen);
            }
        }

        [Fact]
        public void CancelInTheGeneratingPopupMakesNoVideo()
        {
            Start();
            OpenOptions();
            Tap("button: OK");
            WaitFor("label: Creating your video");
            var screen = Tap("button: Cancel");
            Assert.Contains("== New video ==", screen);
            // Cancel returns to the page with its OK button still present.
            Assert.Contains("button: OK\n", screen);

            // Longer than the service takes to make the video.
            Thread.Sleep(4000);
            // After the wait, the page must still be New video and the Videos folder must be
            // empty.
            Assert.Contains("== New video ==", Do("show"));
            Assert.Empty(Directory.GetFiles(Path.Combine(Storage, "Videos")));
        }
    }
}
