/*
 * Checks the first screen after start: both tabs, the plus button in the toolbar and the menu
 * entries. It also checks that the plus shows only while My videos is the selected tab.
 */
using Xunit;

namespace GALNOREL.Tests
{
    public class StartTests : AppTest
    {
        public StartTests(WebService service) : base(service) { }

        [Fact]
        public void StartShowsTheMenuBothTabsAndThePlusOnMyVideosOnly()
        {
            var screen = Start();
            Assert.Contains("tab: My videos (selected)", screen);
            Assert.Contains("tab: Store", screen);
            Assert.Contains("toolbar: ic_add_white_36dp.png", screen);

            var menu = Do("menu");
            Assert.Contains("== menu ==", menu);
            Assert.Contains("Settings", menu);
            Assert.Contains("Rate this app", menu);
            Assert.Contains("About", menu);

            // A second menu command comes before the tab switch, and the Store screen then has no
            // toolbar line at all.
            Do("menu");
            var store = Do("tab Store");
            Assert.Contains("tab: Store (selected)", store);
            Assert.DoesNotContain("toolbar:", store);
            Assert.Contains("toolbar: ic_add", Do("tab My videos"));
        }
    }
}
