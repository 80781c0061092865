// Stand-in for the maker's framework inventory and currency state (not available here): owned
// items with one in use per category, and currency balances keyed by the currency's name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale
{
    /// <summary>
    /// An owned item: how many, and whether it is the one in use in its category.
    /// </summary>
    public class ItemData
    {
        public string itemConfigId;
        public int quantity;
        public bool inUse;
        public string category;
    }

    /// <summary>
    /// Saved owned items.
    /// </summary>
    public class InventoryStateData : IStateData
    {
        public List<ItemData> items = new List<ItemData>();

        public string GetStateName()
        {
            return "inventoryState";
        }
    }

    /// <summary>
    /// The player's items. An item's category comes from its config when first added.
    /// </summary>
    public class InventoryStateModel : StateModel<InventoryStateData>
    {
        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }

        /// <summary>
        /// The owned entry, or null if the item was never added.
        /// </summary>
        public ItemData GetItem(string id)
        {
            return _data.items.FirstOrDefault(i => i.itemConfigId == id);
        }

        public bool HasItem(string id)
        {
            ItemData item = GetItem(id);
            return item != null && item.quantity > 0;
        }

        public List<ItemData> GetItemsInUse()
        {
            return _data.items.Where(i => i.inUse).ToList();
        }

        public IEnumerable<ItemData> GetItemsByCategory(Enum category)
        {
            string name = category.ToString();
            return _data.items.Where(i => i.category == name).ToList();
        }

        /// <summary>
        /// Adds the item if new; a negative amount takes some away.
        /// </summary>
        public void IncreaseQuantity(string id, int amount)
        {
            ItemData item = GetItem(id);
            if (item == null)
            {
                ItemConfigData config = itemConfigModel.GetItem(id);
                item = new ItemData { itemConfigId = id, category = config == null ? null : config.category };
                _data.items.Add(item);
            }
            item.quantity += amount;
            Save();
        }

        /// <summary>
        /// Puts an owned item in use and takes the others of its category out of use.
        /// </summary>
        public void SetItemInUse(string id)
        {
            ItemData item = GetItem(id);
            if (item == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(item.category))
            {
                foreach (ItemData other in _data.items.Where(i => i.category == item.category))
                {
                    other.inUse = false;
                }
            }
            item.inUse = true;
            Save();
        }
    }

    /// <summary>
    /// Saved currency balances.
    /// </summary>
    public class CurrencyStateData : IStateData
    {
        public List<GameElementData> currencies = new List<GameElementData>();

        public string GetStateName()
        {
            return "currencyState";
        }
    }

    /// <summary>
    /// Currency balances keyed by the currency's name; a currency never earned reads as 0.
    /// </summary>
    public class CurrencyStateModel : StateModel<CurrencyStateData>
    {
        public GameElementData GetCurrency(Enum currency)
        {
            return Find(currency.ToString());
        }

        public int GetCurrencyAmount(Enum currency)
        {
            return Find(currency.ToString()).value;
        }

        public void IncreaseCurrency(Enum currency, int amount)
        {
            Change(currency.ToString(), amount);
        }

        public void IncreaseCurrency(GameElementData amount)
        {
            Change(amount.key, amount.value);
        }

        public void DecreaseCurrency(Enum currency, int amount)
        {
            Change(currency.ToString(), -amount);
        }

        public void DecreaseCurrency(GameElementData amount)
        {
            Change(amount.key, -amount.value);
        }

        public bool SufficientCurrency(GameElementData amount)
        {
            return Find(amount.key).value >= amount.value;
        }

        private GameElementData Find(string key)
        {
            GameElementData currency = _data.currencies.FirstOrDefault(c => c.key == key);
            if (currency == null)
            {
                currency = new GameElementData(GameElementType.Currency, key, 0);
                _data.currencies.Add(currency);
            }
            return currency;
        }

        private void Change(string key, int amount)
        {
            Find(key).value += amount;
            Save();
        }
    }
}
