// Stand-in for the maker's framework item tables (not available here): game elements, items and
// item groups from item_config and item_group_config, and the check of an item's restrictions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale
{
    /// <summary>
    /// What a game element counts: a currency, a virtual amount, an item, or a state counter.
    /// </summary>
    public enum GameElementType
    {
        Currency,
        Virtual,
        Item,
        State
    }

    /// <summary>
    /// An amount of something: currency by key ("SOFT", "HARD"), an item by id, a progress value.
    /// </summary>
    public class GameElementData
    {
        public GameElementType type;
        public string key;
        public int value;

        public GameElementData()
        {
        }

        public GameElementData(GameElementType type, string key, int value)
        {
            this.type = type;
            this.key = key;
            this.value = value;
        }

        public static GameElementData CreateCurrency(Enum currency, int value)
        {
            return new GameElementData(GameElementType.Currency, currency.ToString(), value);
        }
    }

    /// <summary>
    /// How an item is handed out: as itself, as currency (itemTypeKey, quantity), or as a pack of the
    /// group named by itemTypeKey.
    /// </summary>
    public enum ItemType
    {
        Item,
        Currency,
        PackCost
    }

    /// <summary>
    /// A named value of an item or group.
    /// </summary>
    public class GenericPropertyData
    {
        /// <summary>
        /// The kind of value: a whole number, a number, or "a,b".
        /// </summary>
        public enum PropertyType
        {
            INT,
            FLOAT,
            RANGE
        }

        /// <summary>
        /// The other names of PropertyType's members.
        /// </summary>
        public static class Type
        {
            public const PropertyType TYPE_INT = PropertyType.INT;
            public const PropertyType TYPE_FLOAT = PropertyType.FLOAT;
            public const PropertyType TYPE_RANGE_INT = PropertyType.RANGE;
        }

        public string id;
        public string value;
        public PropertyType type;
    }

    /// <summary>
    /// A named asset path of an item.
    /// </summary>
    public class AssetData
    {
        public string id;
        public string value;
    }

    /// <summary>
    /// One item of item_config.
    /// </summary>
    public class ItemConfigData : IConfigData
    {
        public string id;
        public string name;
        public string category;
        public ItemType itemType;
        public string itemTypeKey;
        public string iapConfigId;
        public int quantity;
        public List<GameElementData> costs = new List<GameElementData>();
        public List<GenericPropertyData> properties = new List<GenericPropertyData>();
        public List<AssetData> assets = new List<AssetData>();
        public List<GameElementData> restrictions = new List<GameElementData>();

        public string GetTableName()
        {
            return "item_config";
        }

        public string GetId()
        {
            return id;
        }
    }

    /// <summary>
    /// The item table.
    /// </summary>
    public class ItemConfigModel : ConfigModel<ItemConfigData>
    {
        public ItemConfigData GetItem(string id)
        {
            return GetConfig(id);
        }

        public List<ItemConfigData> GetAllItems()
        {
            return GetAllConfigs();
        }

        public ItemConfigData GetItemByIapConfigId(string iapConfigId)
        {
            return _configs.FirstOrDefault(i => i.iapConfigId == iapConfigId);
        }

        /// <summary>
        /// The item's asset with that id, or null.
        /// </summary>
        public AssetData GetAsset(string itemId, string assetId)
        {
            ItemConfigData item = GetConfig(itemId);
            return item == null ? null : item.assets.FirstOrDefault(a => a.id == assetId);
        }
    }

    /// <summary>
    /// One group of item_group_config: the levels of an upgrade, or the contents of a pack.
    /// </summary>
    public class ItemGroupConfigData : IConfigData
    {
        public string id;
        public string name;
        public string category;
        public List<string> items = new List<string>();
        public List<GenericPropertyData> properties = new List<GenericPropertyData>();

        public string GetTableName()
        {
            return "item_group_config";
        }

        public string GetId()
        {
            return id;
        }
    }

    /// <summary>
    /// The item group table; unknown ids give null.
    /// </summary>
    public class ItemGroupConfigModel : ConfigModel<ItemGroupConfigData>
    {
        public ItemGroupConfigData GetGroup(string id)
        {
            return GetConfig(id);
        }

        public List<ItemGroupConfigData> GetAllGroups()
        {
            return GetAllConfigs();
        }
    }

    /// <summary>
    /// Checks an item's restrictions, each a game element that must be reached: a currency balance
    /// (Currency, Virtual), an owned quantity (Item), or a completed level number (State).
    /// </summary>
    public class RestrictionVerifier
    {
        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public ProgressStateModel progressStateModel { get; set; }

        public bool VerifyRestrictions(List<GameElementData> restrictions)
        {
            return restrictions.All(IsMet);
        }

        private bool IsMet(GameElementData restriction)
        {
            switch (restriction.type)
            {
                case GameElementType.Item:
                    ItemData item = inventoryStateModel.GetItem(restriction.key);
                    return item != null && item.quantity >= restriction.value;
                case GameElementType.State:
                    return progressStateModel.GetMaxLevel() >= restriction.value;
                default:
                    return currencyStateModel.SufficientCurrency(restriction);
            }
        }
    }
}
