/*
 * Drives the Store tab through Start, tab commands and TapProduct, and marks a product paid in
 * CrossInAppBilling before each tap that should succeed. Rows are recognised by their lock colour
 * or by the Bought background. The tests cover the listing, restoring on iOS, removing ads, a
 * consumable that can be bought again, and a package that stays bought across a restart. Ads
 * counts interstitial outputs so that ad-free flows can be checked.
 */
using Plugin.InAppBilling;
using Xunit;

namespace GALNOREL.Tests
{
    /// <summary>
    /// The store and what its purchases change. Only galnorel_package_2 stays unpaid in the
    /// billing stand-in for the whole run.
    /// </summary>
    public class StoreTests : AppTest
    {
        // Package 1's lock colour; a bought row is light green.
        private const string Package1Lock = "button: ic_lock_outline_white_18dp (background #439DD7)";
        private const string Bought = "background: #90EE90";

        public StoreTests(WebService service) : base(service) { }

        [Fact]
        public void TheStoreListsTheProductsAndTappingAnUnpaidOneChangesNothing()
        {
            Start();
            var store = Do("tab Store");
            // Each row lists title, description and price in that order, as the exact substring
            // requires.
            Assert.Contains("label: Remove ads\n    label: No more ads in the app.\n    label: 1.99EUR", Row(store, "Remove ads"));
            Assert.Contains("label: 0.99EUR", Row(store, "10 shared videos more"));
            Assert.Contains(Package1Lock, Row(store, "Package 1"));
            Assert.Contains("button: ic_lock_outline_white_18dp (background #6BBE45)", Row(store, "Package 2"));
            // On the default platform there is no Restore purchases; it appears in the iOS test
            // below.
            Assert.DoesNotContain("Restore purchases", store);

            // Tapping an unpaid product leaves the rendered store identical to the screen before
            // the tap.
            Assert.Equal(store, TapProduct("Package 2"));
        }

        [Fact]
        public void RestorePurchasesOnIOSBringsBackAPaidPackage()
        {
            CrossInAppBilling.MarkPaid("galnorel_package_1");
            Start("iOS");
            var store = Do("tab Store");
            // On iOS the 10 shared videos more product is not listed.
            Assert.DoesNotContain("10 shared videos more", store);
            // Although marked paid, Package 1 stays locked until the restore runs.
            Assert.Contains(Package1Lock, Row(store, "Package 1"));

            Tap("button: Restore purchases");
            var row = Row(WaitFor(Bought), "Package 1");
            Assert.Contains(Bought, row);
            Assert.DoesNotContain(Package1Lock, row);
        }

        [Fact]
        public void InterstitialAdsStopOnceAdsAreRemoved()
        {
            Start();
            MakeVideo("Before");
            Tap("ic_share");
            Do("ok");
            Assert.Equal(3, Ads()); // photo chosen, OK, share

            CrossInAppBilling.MarkPaid("galnorel_remove_ads");
            Do("tab Store");
            TapProduct("Remove ads");
            // The purchase succeeds because the product was marked paid first, and WaitFor blocks
            // until the row turns bought.
            Assert.Contains(Bought, Row(WaitFor(Bought), "Remove ads"));
            Do("tab My videos");
            Tap("ic_share");
            Assert.Contains("== alert: Share video ==", Phone.Screen());
            Do("ok");
            OpenOptions();
            // Sharing again and opening options add no interstitial, while the share itself still
            // happens, for two shares in total.
            Assert.Equal(3, Ads());
            Assert.Equal(2, Phone.Outputs.Count(o => o.StartsWith("shares ")));
        }

        [Fact]
        public void TheTenSharesMoreAreAddedAndConsumedSoTheyCanBeBoughtAgain()
        {
            CrossInAppBilling.MarkPaid("galnorel_10_shared_more");
            Start();
            Do("tab Store");
            TapProduct("10 shared videos more");
            Do("tab My videos");
            WaitFor("label: Shared videos:\nlabel: 10\n");

            Do("tab Store");
            TapProduct("10 shared videos more"); // consumed, so unpaid again: nothing is added
            CrossInAppBilling.MarkPaid("galnorel_10_shared_more");
            var store = TapProduct("10 shared videos more");
            // As a consumable, the row never turns bought, and each paid tap adds ten shares: 10
            // after the first, still 10 after the unpaid tap, then 20 after the second paid tap.
            Assert.DoesNotContain(Bought, Row(store, "10 shared videos more"));
            Do("tab My videos");
            WaitFor("label: Shared videos:\nlabel: 20\n");
        }

        [Fact]
        public void ABoughtPackageUnlocksItsOptionsAlsoAfterARestart()
        {
            Start();
            Assert.Contains("ic_lock", Area(OpenOptions(), "label: Neon"));
            Tap("button: Cancel");

            CrossInAppBilling.MarkPaid("galnorel_package_1");
            Do("tab Store");
            TapProduct("Package 1");
            WaitFor(Bought);
            Do("tab My videos");
            Assert.DoesNotContain("ic_lock", Area(OpenOptions(), "label: Neon"));

            // A second Start restarts the app, and both the bought state and the Neon unlock must
            // survive it.
            Start();
            Assert.Contains(Bought, Row(Do("tab Store"), "Package 1"));
            Do("tab My videos");
            OpenOptions();
            // Neon can now be selected, so it shows the selected background after a tap.
            Assert.Contains("tap (background #474040)", Area(TapArea("label: Neon"), "label: Neon"));
        }

        private int Ads() => Phone.Outputs.Count(o => o.StartsWith("shows the interstitial ad"));
    }
}
