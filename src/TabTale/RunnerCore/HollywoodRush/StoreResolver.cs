/*
 * Maps completed in-app purchases to inventory and currency grants, and picks a currency pack to
 * recommend for a revive. Init must run first: it reduces the full item config list to the STORE
 * items whose "type" property is "EDGAR", and only GetFirstReviveCurrencyRecomendedPack reads that
 * list. Purchase handling looks the item up by its IAP config id and branches on its category
 * string. Purchases of unlisted categories, cancels, failures and restores change nothing.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale.RunnerCore.HollywoodRush;
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class StoreResolver : ITTStoreResolver
    {
        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }

        [Inject]
        public DeltaDNAManagerEvents deltaDNAManagerEvents { get; set; }

        private List<ItemConfigData> hardCurrencyPacks = new List<ItemConfigData>();

        /// <summary>
        /// Walks the list backwards so that removing index i never shifts an entry that has not
        /// been checked yet.
        /// </summary>
        public void Init()
        {
            hardCurrencyPacks = itemConfigModel.GetAllConfigs() as List<ItemConfigData>;
            for (int i = hardCurrencyPacks.Count - 1; i >= 0; --i)
            {
                if (hardCurrencyPacks[i].category != ItemCategories.STORE.ToString())
                {
                    hardCurrencyPacks.Remove(hardCurrencyPacks[i]);
                    continue;
                }

                // An item with no "type" property is dropped, as is one whose type is not "EDGAR".
                GenericPropertyData data = hardCurrencyPacks[i].properties.FirstOrDefault(x => x.id == "type");

                if (data == null)
                {
                    hardCurrencyPacks.Remove(hardCurrencyPacks[i]);
                    continue;
                }

                if (data.value != "EDGAR")
                {
                    hardCurrencyPacks.Remove(hardCurrencyPacks[i]);
                }
            }
        }

        public void OnPurchaseSuccesfullResolve(string iapConfigId)
        {
            ItemConfigData data = itemConfigModel.GetItemByIapConfigId(iapConfigId);
            switch (data.category)
            {
                // Characters and permanent upgrades are granted only if not already owned, so a
                // repeated purchase adds nothing.
                case "char":
                    if (!inventoryStateModel.HasItem(data.id))
                        inventoryStateModel.IncreaseQuantity(data.id, 1);
                    break;
                case "PERMANENT_UPGRADE":
                    if (!inventoryStateModel.HasItem(data.id))
                    {
                        inventoryStateModel.IncreaseQuantity(data.id, 1);

                        // The transaction event reports the first cost entry's value, so an
                        // upgrade needs at least one cost.
                        deltaDNAManagerEvents.TransactionEvent(data.id, 1, data.name, "PermanentUpgrade", data.costs[0].value, "Edgars", "GRIND", "PermanentUpgrade", "PURCHASE");
                    }
                    break;
                case "STORE":
                    // A STORE item without an "amount" property grants nothing.
                    GenericPropertyData amount = data.properties.FirstOrDefault(x => x.id == "amount");
                    if (amount != null)
                    {
                        // val1 becomes soft currency and val2 hard currency. INT credits soft,
                        // FLOAT credits hard, and RANGE "100,5" credits 100 soft and 5 hard.
                        int val1 = 0; int val2 = 0;
                        switch (amount.type)
                        {
                            case GenericPropertyData.PropertyType.INT:
                                int.TryParse(amount.value, out val1);
                                break;

                            case GenericPropertyData.PropertyType.FLOAT:
                                int.TryParse(amount.value, out val2);
                                break;

                            case GenericPropertyData.PropertyType.RANGE:
                                // RANGE expects two comma-separated parts.
                                string[] val = amount.value.Split(',');
                                int.TryParse(val[0], out val1);
                                int.TryParse(val[1], out val2);
                                break;
                        }

                        // Unparsed, zero or negative values leave the currency unchanged.
                        if (val1 > 0)
                        {
                            currencyStateModel.IncreaseCurrency(Currency.Type.SOFT, val1);
                        }

                        if (val2 > 0)
                        {
                            currencyStateModel.IncreaseCurrency(Currency.Type.HARD, val2);
                        }
                    }
                    break;
            }
        }

        public void OnPurchaseCanceledResolve(string iapConfigId)
        {
        }

        public void OnPurchaseFailedResolve(string iapConfigId)
        {
        }

        public void OnRestorePurchaseComplete(bool done)
        {
        }

        /// <summary>
        /// Returns the id of the first pack, in config order, whose integer amount is at least the
        /// amount asked for. For packs of 50 and 100 and a request of 80, that is the 100 pack. The
        /// shop event fires only when a pack is found. If Init has not run or no pack is large
        /// enough, the result is an empty string.
        /// </summary>
        public string GetFirstReviveCurrencyRecomendedPack(int amount)
        {
            for (int i = 0, length = this.hardCurrencyPacks.Count; i < length; ++i)
            {
                GenericPropertyData data = this.hardCurrencyPacks[i].properties.FirstOrDefault(x => x.id == "amount");
                int iAmount = 0;
                if (data != null && int.TryParse(data.value, out iAmount))
                {
                    if (amount <= iAmount)
                    {
                        deltaDNAManagerEvents.ShopEnteredEvent("4", "ReviveShop", "Real", Application.loadedLevelName);
                        return this.hardCurrencyPacks[i].id;
                    }
                }
            }

            return string.Empty;
        }
    }
}
