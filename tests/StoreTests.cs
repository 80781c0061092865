/*
 * Buys packs, fails store purchases, pays for a revive from the store and doubles gift and daily
 * rewards through the host's taps, then checks the coin and Edgar balances and the analytics log.
 * TestBilling is swapped into the live StoreManager after setup and answers every purchase at
 * once, paid or not as its pays flag says. FailingStore rejects every purchase synchronously. Each
 * test calls FirstLaunch or StartRun first, because the balances it asserts start from the state
 * those leave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RSG;
using TabTale;
using TabTale.RunnerCore.HollywoodRush;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StoreTests : TestGame
    {
        /// <summary>Billing that records the products asked for and answers as the test says: not paid, or paid.</summary>
        private class TestBilling : BillingService, IBillingService
        {
            public readonly List<string> asked = new List<string>();
            public bool pays;

            public new IPromise<PurchaseIAPResult> PurchaseItem(string productId)
            {
                asked.Add(productId);
                Promise<PurchaseIAPResult> promise = new Promise<PurchaseIAPResult>();
                // The promise is already resolved when it is returned, so the caller's handlers
                // see the result at once.
                promise.Resolve(new PurchaseIAPResult { result = pays ? GameServiceResult.Success : GameServiceResult.Failed, purchasedItem = new PurchasedItemData() });
                return promise;
            }
        }

        /// <summary>A store that fails every purchase with an error.</summary>
        private class FailingStore : IStoreManager, IPromise<BuyItemResult>
        {
            public IPromise<BuyItemResult> BuyItem(string itemConfigId) { return this; }
            public IPromise<BuyItemResult> BuyItemGroup(string itemGroupConfigId) { return this; }
            public void Done(Action<BuyItemResult> onResolved) { }
            /// <summary>
            /// Only the two-handler Done reports anything: it calls the rejection handler at once.
            /// Because BuyItem returns this, that call is the purchase's failure.
            /// </summary>
            public void Done(Action<BuyItemResult> onResolved, Action<Exception> onRejected) { onRejected(new Exception("store error")); }
        }

        /// <summary>The store's billing replaced by the test's own.</summary>
        private static TestBilling UseTestBilling()
        {
            TestBilling billing = new TestBilling();
            ((StoreManager)Get<IStoreManager>()).billingService = billing;
            return billing;
        }

        [Fact]
        public void PaidPacksAreCreditedOnceWithTheirAmountsAndUnpaidOnesNot()
        {
            FirstLaunch();
            OpenMap();
            host.Execute("tap ShopButton");
            TestBilling billing = UseTestBilling();
            string[] packs = { "Heap of Coins", "Bunch of Edgars", "Starter Pack" };

            foreach (string pack in packs)
            {
                // With pays false every tap must still find its button, while the balances stay at
                // 1000 coins and no Edgars.
                Assert.True(host.Tap("StoreListItem (" + pack + ")/PackBuyButton"));
            }
            Assert.Equal(1000, Coins);
            Assert.Equal(0, Edgars);

            billing.pays = true;
            foreach (string pack in packs)
            {
                host.Tap("StoreListItem (" + pack + ")/PackBuyButton");
            }
            // Paid once each, the three packs together add 5000 and 10000 coins and 20 and 50
            // Edgars.
            Assert.Equal(1000 + 5000 + 10000, Coins);
            Assert.Equal(20 + 50, Edgars);
        }

        [Fact]
        public void AStoreErrorTakesTheContactingOverlayDown()
        {
            FirstLaunch();
            OpenMap();
            host.Execute("tap ShopButton");
            host.Execute("tap StoreTab");
            TTShop.instance.storeManager = new FailingStore();

            foreach (string button in new[] { "PermaDoubleButton", "StoreListItem (Heap of Coins)/PackBuyButton", "StoreListItem (Starter Pack)/PackBuyButton" })
            {
                Assert.True(host.Tap(button));
                Assert.DoesNotContain("ContactingStore", host.Screen());
            }
        }

        [Fact]
        public void AReviveShortOfEdgarsAsksTheStoreForTheRecommendedPackAndRevivesOnlyOncePaid()
        {
            StartRun("4");
            TestBilling billing = UseTestBilling();
            WaitForState(LevelUI.State.REVIVE1);

            host.Execute("tap ReviveButton");
            // With no Edgars the revive asks billing for edgars_bunch. Unpaid, the run stays at
            // REVIVE1 with the screen unlocked and no revive counted.
            Assert.Equal(new[] { "edgars_bunch" }, billing.asked);
            Assert.Equal(LevelUI.State.REVIVE1, LevelUI.instance.state);
            Assert.False(LevelUI.instance.screenLock.activeSelf);
            Assert.Equal(0, Edgars);
            Assert.Equal(0, GameRuntime.Runtime.reviveCount);

            billing.pays = true;
            host.Execute("tap ReviveButton");
            Assert.Equal(LevelUI.State.RUN, LevelUI.instance.state);
            // This is the 20 Edgars bought, less the 1 the revive spends.
            Assert.Equal(20 - 1, Edgars);
            Assert.Contains(File.ReadAllLines(Path.Combine(saveDir, "analytics.log")), l => l.Contains("\"revive\"") && l.Contains("\"fromStore\":true"));
        }

        [Fact]
        public void AGiftsVideoDoublePaysTheGiftOnceMore()
        {
            // The results screen's gift, reached by letting the run's revive offer go.
            StartRun("4");
            WaitForState(LevelUI.State.REVIVE1);
            host.Execute("tap SkipButton");
            WaitForState(LevelUI.State.RUN_OVER);
            host.Execute("tap GiftButton");
            host.Wait(3f);
            int before = Coins + Edgars;

            host.Execute("tap TapToOpen");
            host.Wait(1f);
            int gift = Coins + Edgars - before;
            host.Execute("tap VideoDoubleButton");

            Assert.True(gift > 0);
            // The gift is the balance change after opening, and the video double must add that
            // same amount once more.
            Assert.Equal(before + 2 * gift, Coins + Edgars);
        }

        [Fact]
        public void ADoubledDailyRewardPaysTwiceThePlainCollect()
        {
            FirstLaunch();
            // Another day of the month, as in the plain collect's test, which pays 100 coins.
            PlayerPrefs.SetInt("presentDay", DateTime.Now.Day == 1 ? 2 : 1);
            OpenMap();

            host.Execute("tap DailyDoubleButton");
            host.Wait(1f);

            Assert.Equal(1000 + 2 * 100, Coins);
        }
    }
}
