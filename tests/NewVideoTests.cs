/*
 * Runs the new-video flow from start to finish. Options open with Classic and Silence chosen, and
 * a typed name plus OK shows the loading popup. The finished video then appears on the selected My
 * videos tab, marked New.
 */
using Xunit;

namespace GALNOREL.Tests
{
    public class NewVideoTests : AppTest
    {
        public NewVideoTests(WebService service) : base(service) { }

        [Fact]
        public void NewVideoFromTheGalleryGoesOnTopOfMyVideos()
        {
            Start();
            var options = OpenOptions();
            Assert.Contains("label: Classic", options);
            Assert.Contains("label: Silence", options);

            Type("entry:", "Holiday");
            var loading = Tap("button: OK");
            Assert.Contains("== popup: LoadingPopupPage ==", loading);

            var myVideos = WaitFor("label: Holiday");
            Assert.Contains("tab: My videos (selected)", myVideos);
            Assert.Contains("label: New", myVideos);
            // Making one video must write exactly one video file and one thumbnail to storage.
            Assert.Single(Directory.GetFiles(Path.Combine(Storage, "Videos")));
            Assert.Single(Directory.GetFiles(Path.Combine(Storage, "Thumbnails")));
        }
    }
}
