/*
 * These tests drive the map and shop menus. They cover a level's objective and play button, magnet
 * upgrades with enough and with too few coins, a coin pack the store did not charge for, the
 * mystery box, the daily reward, the fame number's slap, and gates unlocked or refused with
 * Edgars. Most tests start from FirstLaunch, which leaves a balance of 1000 coins, and read
 * balances through Coins and Edgars. The worked amounts in the asserts all count from that 1000.
 */
using System;
using System.IO;
using System.Linq;
using TabTale;
using TabTale.RunnerCore;
using TabTale.RunnerCore.HollywoodRush;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class MenuTests : TestGame
    {
        private static string MagnetInUse
        {
            // Single throws when no magnet, or more than one, is in use, so either case fails the
            // calling test.
            get { return Get<InventoryStateModel>().GetItemsByCategory(UpgradeItemCategories.MAGNET).Single(i => i.inUse).itemConfigId; }
        }

        [Fact]
        public void TappingALevelOnTheMapShowsItsObjectiveAndPlayStartsIt()
        {
            FirstLaunch();
            // A star on level 1 makes level 2 reachable for the tap below.
            Get<LevelStateModel>().SetProgress("1", Objective.ProgressType.OBJECTIVE_STARS, 1, true);
            OpenMap();

            // Tapping the level hands back the screen text with its objective.
            Assert.Contains("ObjectiveText: Collect 100 coins", host.Execute("tap Level2"));
            host.Execute("tap PlayButton");
            host.Wait(1f);

            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            // The match model holds the level chosen on the map, as a string.
            Assert.Equal("2", Get<MatchStateModel>().GetLevel());
        }

        [Fact]
        public void AnUpgradeCostsItsPriceAndPutsTheNextLevelInUse()
        {
            // The map's unlocks have handed out the first magnet level for nothing.
            FirstLaunch();
            OpenMap();

            host.Execute("tap ShopButton");
            host.Execute("tap UpgradeButton");

            // The upgrade takes 500 of the starting 1000, leaving 500, and puts the next magnet
            // level, Magnet1, in use.
            Assert.Equal(1000 - 500, Coins);
            Assert.Equal("Magnet1", MagnetInUse);
        }

        [Fact]
        public void AnUpgradeShortOfCoinsChargesNothingAndOpensTheStore()
        {
            FirstLaunch();
            OpenMap();
            host.Execute("tap ShopButton");
            host.Execute("tap UpgradeButton");

            // The next level costs 1000 and 500 are left.
            string screen = host.Execute("tap UpgradeButton");

            // The balance stays at the 500 left by the first upgrade, and the magnet level does
            // not advance.
            Assert.Equal(500, Coins);
            Assert.Equal("Magnet1", MagnetInUse);
            Assert.Contains("StoreTabOn: Store", screen);
        }

        [Fact]
        public void ACoinPackTheStoreDidNotChargeCreditsNothing()
        {
            FirstLaunch();
            OpenMap();

            host.Execute("tap ShopButton");
            // Tap returns true only when the pack's buy button was found and tapped.
            Assert.True(host.Tap("StoreListItem (Heap of Coins)/PackBuyButton"));

            // Nothing is credited, so the balance stays at the starting 1000.
            Assert.Equal(1000, Coins);
            // No store dialog is left waiting on screen.
            Assert.DoesNotContain("ContactingStore", host.Screen());
            // The shop did ask for the purchase.
            Assert.Contains(File.ReadAllLines(Path.Combine(saveDir, "analytics.log")), l => l.Contains("\"uiInteraction\"") && l.Contains("Heap of Coins"));
        }

        [Fact]
        public void TheFirstMysteryBoxBoughtInTheShopPaysFiveThousandCoins()
        {
            FirstLaunch();
            // The 500 added to the starting 1000 make 1500, which the box takes in full, as the
            // zero check below shows.
            Get<CurrencyStateModel>().IncreaseCurrency(Currency.Type.SOFT, 500);
            OpenMap();

            host.Execute("tap ShopButton");
            host.Execute("tap BuyBoxButton");
            // Buying empties the balance before the box is opened.
            Assert.Equal(0, Coins);
            host.Wait(3f);
            host.Execute("tap TapToOpen");

            // Opening the box pays 5000 onto the zero balance.
            Assert.Equal(5000, Coins);
        }

        [Fact]
        public void OnANewDayTheDailyRewardPopsUpAndCollectPaysTheFirstTier()
        {
            FirstLaunch();
            // The day saved at the first launch becomes another day of the month.
            PlayerPrefs.SetInt("presentDay", DateTime.Now.Day == 1 ? 2 : 1);
            // With the saved day changed, the map shows the reward's collect button when it opens.
            OpenMap();

            Assert.Contains("[CollectButton]", host.Screen());
            host.Execute("tap CollectButton");
            host.Wait(1f);

            // The first tier pays 100 onto the starting 1000.
            Assert.Equal(1000 + 100, Coins);
            Assert.DoesNotContain("[CollectButton]", host.Screen());
        }

        [Fact]
        public void ASecondSlapOfTheFameLevelNumberEndsAtItsNormalSize()
        {
            FirstLaunch();
            OpenMap();
            // The number's transform is reached through the map's fame bar and is checked once
            // both slaps have ended.
            Transform number = GameObject.Find("MapFameBar").GetComponent<FameBar>().fameLevelNum.transform;
            // The L key slaps the number, here a second time before the first slap has ended.
            for (int press = 0; press < 2; press++)
            {
                // The key is held for one frame and then released, so each press counts once. The
                // 0.2-second wait puts the second press inside the first slap.
                Input.SetKey(KeyCode.L, true);
                host.Frame();
                Input.SetKey(KeyCode.L, false);
                host.Wait(0.2f);
            }
            host.Wait(1f);

            // Assert.Equal compares exactly per component, so a scale left even slightly off one
            // fails.
            Assert.Equal(Vector3.one, number.localScale);
        }

        [Fact]
        public void TwentyEdgarsOpenTheFirstGateShortOfStars()
        {
            // Ten stars, short of the gate's twenty.
            OpenMapWithAStarOnLevels(10);
            // Exactly 20 Edgars make up the gate's price, so the balance must end at zero.
            Get<CurrencyStateModel>().IncreaseCurrency(Currency.Type.HARD, 20);
            host.Execute("tap Gate1");
            host.Execute("tap UnlockGateButton");
            host.Wait(2f);

            Assert.Equal(0, Edgars);
            // Level 11, the first level beyond the gate, is now labelled play.
            Assert.Contains("[Level11]\nLevel11Label: play", host.Screen());
        }

        [Fact]
        public void AGateShortOfStarsAndEdgarsStaysLockedAndOpensTheStore()
        {
            // Ten stars, short of the gate's twenty.
            OpenMapWithAStarOnLevels(10);
            // This leaves the balance one Edgar short of the 20 needed.
            Get<CurrencyStateModel>().IncreaseCurrency(Currency.Type.HARD, 19);
            host.Execute("tap Gate1");
            string screen = host.Execute("tap UnlockGateButton");

            // Nothing is charged, so all 19 Edgars remain.
            Assert.Equal(19, Edgars);
            Assert.Contains("StoreTabOn: Store", screen);
            // The store is scrolled to the Edgar packs.
            Assert.Equal(2550f, TTShop.instance.currentView.rootPanel.localPosition.y);
            // The locked gate's panel stays open under the store.
            Assert.Contains("GateLockedStars: 10/20", screen);
        }
    }
}
