using System;
using System.IO;
using System.Linq;
using Play;
using strange.extensions.context.impl;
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
        private Host host;

        private static T Get<T>()
        {
            return Context.firstContext.injectionBinder.GetInstance<T>();
        }

        private static int Coins
        {
            get { return Get<CurrencyStateModel>().GetCurrencyAmount(Currency.Type.SOFT); }
        }

        /// <summary>First launch: the starter pick grants the starters and 1000 coins and runs level 1.</summary>
        private void FirstLaunch()
        {
            host = new Host();
            host.Execute("tap PickGirl");
            host.Wait(2f);
        }

        private void OpenMap()
        {
            SceneManager.LoadScene("Map");
            host.Wait(1f);
        }

        [Fact]
        public void TappingALevelOnTheMapShowsItsObjectiveAndPlayStartsIt()
        {
            FirstLaunch();
            Get<LevelStateModel>().SetProgress("1", Objective.ProgressType.OBJECTIVE_STARS, 1, true);
            OpenMap();

            Assert.Contains("ObjectiveText: Collect 100 coins", host.Execute("tap Level2"));
            host.Execute("tap PlayButton");
            host.Wait(1f);

            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.Equal("2", Get<MatchStateModel>().GetLevel());
        }

        [Fact]
        public void AnUpgradeCostsItsPriceAndPutsTheNextLevelInUse()
        {
            FirstLaunch();
            // The first magnet level, which the unlock service hands out once a run has ended.
            var inventory = Get<InventoryStateModel>();
            inventory.IncreaseQuantity("Magnet0", 1);
            inventory.SetItemInUse("Magnet0");
            OpenMap();

            host.Execute("tap ShopButton");
            host.Execute("tap UpgradeButton");

            Assert.Equal(1000 - 500, Coins);
            Assert.Equal("Magnet1", inventory.GetItemsByCategory(UpgradeItemCategories.MAGNET).Single(i => i.inUse).itemConfigId);
        }

        [Fact]
        public void ACoinPackTheStoreDidNotChargeCreditsNothing()
        {
            FirstLaunch();
            OpenMap();

            host.Execute("tap ShopButton");
            Assert.True(host.Tap("StoreListItem (Heap of Coins)/PackBuyButton"));

            Assert.Equal(1000, Coins);
            Assert.DoesNotContain("ContactingStore", host.Screen());
            // The shop did ask for the purchase.
            Assert.Contains(File.ReadAllLines(Path.Combine(saveDir, "analytics.log")), l => l.Contains("\"uiInteraction\"") && l.Contains("Heap of Coins"));
        }

        [Fact]
        public void TheFirstMysteryBoxBoughtInTheShopPaysFiveThousandCoins()
        {
            FirstLaunch();
            Get<CurrencyStateModel>().IncreaseCurrency(Currency.Type.SOFT, 500);
            OpenMap();

            host.Execute("tap ShopButton");
            host.Execute("tap BuyBoxButton");
            Assert.Equal(0, Coins);
            host.Wait(3f);
            host.Execute("tap TapToOpen");

            Assert.Equal(5000, Coins);
        }

        [Fact]
        public void OnANewDayTheDailyRewardPopsUpAndCollectPaysTheFirstTier()
        {
            FirstLaunch();
            // The day saved at the first launch becomes another day of the month.
            PlayerPrefs.SetInt("presentDay", DateTime.Now.Day == 1 ? 2 : 1);
            OpenMap();

            Assert.Contains("[CollectButton]", host.Screen());
            host.Execute("tap CollectButton");
            host.Wait(1f);

            Assert.Equal(1000 + 100, Coins);
            Assert.DoesNotContain("[CollectButton]", host.Screen());
        }

        [Fact]
        public void TwentyEdgarsOpenTheFirstGateShortOfStars()
        {
            FirstLaunch();
            for (int level = 1; level <= 10; level++)
            {
                Get<LevelStateModel>().SetProgress(level.ToString(), Objective.ProgressType.OBJECTIVE_STARS, 1, true);
            }
            Get<CurrencyStateModel>().IncreaseCurrency(Currency.Type.HARD, 20);
            OpenMap();
            // The map scrolls to the gate.
            host.Wait(1f);

            host.Execute("tap Gate1");
            host.Execute("tap UnlockGateButton");
            host.Wait(2f);

            Assert.Equal(0, Get<CurrencyStateModel>().GetCurrencyAmount(Currency.Type.HARD));
            Assert.Contains("[Level11]\nLevel11Label: play", host.Screen());
        }
    }
}
