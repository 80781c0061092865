/*
 * Drives three screen components on bare GameObjects, without loading a scene, and checks the
 * analytics lines or label text they produce. Each component gets only the fields its path reads,
 * and private state is set by reflection. Calls expected to fail later in their method are wrapped
 * in Record.Exception, so only what happens before the failure is asserted. Analytics reads the
 * log in saveDir as one JSON object per line and keeps the lines whose event field matches.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using TabTale;
using TabTale.RunnerCore.HollywoodRush;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ScreenComponentTests : TestGame
    {
        /// <summary>An item table holding the given rows.</summary>
        private class Items : ItemConfigModel
        {
            /// <summary>
            /// Fills the protected _configs list directly, so lookups see exactly these rows.
            /// </summary>
            public Items(params ItemConfigData[] rows)
            {
                foreach (ItemConfigData row in rows)
                {
                    _configs.Add(row);
                }
            }
        }

        private string[] Analytics(string eventName)
        {
            return File.ReadAllLines(Path.Combine(saveDir, "analytics.log")).Where(l => (string)JsonMapper.ToObject(l)["event"] == eventName).ToArray();
        }

        [Fact]
        public void AHeldPressClosesTheStartLevelTutorialOnce()
        {
            new GameObject("GameRoot").AddComponent<GameRoot>();
            var tutorial = new GameObject("Tutorial").AddComponent<TutorialStartLevel>();
            tutorial.panel = new GameObject("Panel").transform;
            tutorial.panel2 = new GameObject("Panel2").transform;
            tutorial.handPointer = new GameObject("Hand").transform;
            tutorial.handPos = new GameObject("HandPos").transform;
            tutorial.ShowTutorialScreen();

            Input.SetMouseButton(0, true);
            // Thirty frames pass with the button held, and the tutorial must report its step once,
            // not once per frame of the press.
            for (int i = 0; i < 30; i++)
            {
                Engine.Frame();
            }

            Assert.Single(Analytics("tutorialStepCompleted"));
        }

        [Fact]
        public void AGiftedCurrencyItemNamesItsCurrencyByTheAmountShown()
        {
            var screen = new GameObject("Unlock").AddComponent<UnlockScreen>();
            screen.name = new GameObject("Name").AddComponent<Text>();
            screen.itemConfigModel = new Items(new ItemConfigData { id = "Coins500", itemType = ItemType.Currency, itemTypeKey = "SOFT", quantity = 500 });
            // giftData is private, so reflection sets it to one unit of Coins500. The label is
            // expected to show the item's quantity of 500, not the gift count of 1.
            typeof(UnlockScreen).GetField("giftData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(screen, new GameElementData(GameElementType.Item, "Coins500", 1));

            // The preview prefab is not needed for the label, which is set before it is loaded.
            Record.Exception(() => screen.GenerateGiftContent());

            Assert.Equal("+500 Coins", screen.name.text);
        }

        [Fact]
        public void AnUpgradeTransactionReportsTheLevelBought()
        {
            new GameObject("GameRoot").AddComponent<GameRoot>();
            var shop = new GameObject("Shop").AddComponent<TTShop>();
            var row = new GameObject("Row").AddComponent<UpgradeListItem>();
            row.level = 0;
            // The row owns level 0 with Magnet1 as its next upgrade. The report is expected to
            // name Magnet1 and its 500 SOFT cost, not the owned level's zero cost.
            row.itemGroupConfigData = new ItemGroupConfigData { id = "Magnet", items = { "Magnet0", "Magnet1" } };
            row.itemConfigData = new ItemConfigData { id = "Magnet0", costs = { new GameElementData(GameElementType.Currency, "SOFT", 0) } };
            row.nextUpgrade = new ItemConfigData { id = "Magnet1", costs = { new GameElementData(GameElementType.Currency, "SOFT", 500) } };

            // The row's own refresh needs its widgets; the report is sent before it.
            Record.Exception(() => shop.OnBuyUpgradeResolved(new BuyItemResult { resultCode = BuyItemResultCode.Success }, row));

            // Single throws unless exactly one transaction line was logged.
            JsonData parameters = JsonMapper.ToObject(Analytics("transaction").Single())["parameters"];
            Assert.Equal("Magnet1", (string)parameters["productID"]);
            Assert.Equal(500, (int)parameters["productsSpent"]["virtualCurrencies"][0]["virtualCurrency"]["virtualCurrencyAmount"]);
        }
    }
}
