// Stand-in for the maker's framework rewards (not available here): timed and daily rewards from
// reward_config and reward_item_config, the reward history, mystery boxes and granting elements.
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace TabTale
{
    /// <summary>
    /// The unit of a reward's delay.
    /// </summary>
    public enum DelayType
    {
        Days,
        Hours,
        Minutes
    }

    /// <summary>
    /// One reward of reward_config: how long to wait between two collections (delays[0]).
    /// </summary>
    public class RewardConfigData : IConfigData
    {
        public string id;
        public DelayType delayType;
        public List<int> delays = new List<int>();

        public string GetTableName()
        {
            return "reward_config";
        }

        public string GetId()
        {
            return id;
        }
    }

    /// <summary>
    /// The reward table.
    /// </summary>
    public class RewardConfigModel : ConfigModel<RewardConfigData>
    {
    }

    /// <summary>
    /// One choice of a reward (a daily tier in table order, or one possible prize of a gift or box).
    /// </summary>
    public class RewardItemConfigData : IConfigData
    {
        public string id;
        public string rewardConfigId;
        public List<GameElementData> rewards = new List<GameElementData>();

        public string GetTableName()
        {
            return "reward_item_config";
        }

        public string GetId()
        {
            return id;
        }
    }

    /// <summary>
    /// The reward choice table.
    /// </summary>
    public class RewardItemConfigModel : ConfigModel<RewardItemConfigData>
    {
    }

    /// <summary>
    /// One reward's last collection (UTC ticks) and the tiers collected in the current streak.
    /// </summary>
    public class RewardRecord
    {
        public string id;
        public long lastRewardedTicks;
        public List<int> history = new List<int>();
    }

    /// <summary>
    /// Saved reward records.
    /// </summary>
    public class RewardStateData : IStateData
    {
        public List<RewardRecord> rewards = new List<RewardRecord>();

        public string GetStateName()
        {
            return "rewardState";
        }
    }

    /// <summary>
    /// When each reward was last collected and which tiers were collected.
    /// </summary>
    public class RewardStateModel : StateModel<RewardStateData>
    {
        /// <summary>
        /// UTC time of the last collection, DateTime.MinValue if never.
        /// </summary>
        public DateTime GetLastRewardedDate(string id)
        {
            RewardRecord record = Find(id);
            return record == null ? DateTime.MinValue : new DateTime(record.lastRewardedTicks, DateTimeKind.Utc);
        }

        public List<int> GetRewardIndexHistory(string id)
        {
            RewardRecord record = Find(id);
            return record == null ? new List<int>() : record.history;
        }

        public void SetLastRewardedDate(string id, DateTime utc)
        {
            Get(id).lastRewardedTicks = utc.Ticks;
            Save();
        }

        public void AddRewardIndex(string id, int index)
        {
            Get(id).history.Add(index);
            Save();
        }

        public void ClearRewardIndexHistory(string id)
        {
            Get(id).history.Clear();
            Save();
        }

        private RewardRecord Find(string id)
        {
            return _data.rewards.FirstOrDefault(r => r.id == id);
        }

        private RewardRecord Get(string id)
        {
            RewardRecord record = Find(id);
            if (record == null)
            {
                record = new RewardRecord { id = id };
                _data.rewards.Add(record);
            }
            return record;
        }
    }

    /// <summary>
    /// Collects rewards: a reward may be collected once its delay has passed since the last time; a
    /// daily reward pays its tiers in table order and restarts when a whole delay is missed. Granted
    /// elements go to the currency or the inventory.
    /// </summary>
    public class RewardService
    {
        [Inject]
        public RewardConfigModel rewardConfigModel { get; set; }

        [Inject]
        public RewardStateModel rewardStateModel { get; set; }

        [Inject]
        public RewardItemConfigModel rewardItemConfigModel { get; set; }

        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }

        [Inject]
        public ItemGroupConfigModel itemGroupConfigModel { get; set; }

        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        public bool EligbleForReward(string id)
        {
            return DateTime.UtcNow >= NextDate(id, 1);
        }

        public List<RewardItemConfigData> RewardsList(string id)
        {
            return rewardItemConfigModel.GetAllConfigs().Where(r => r.rewardConfigId == id).ToList();
        }

        /// <summary>
        /// Grants one of the reward's choices at random and stamps the collection time.
        /// </summary>
        public List<GameElementData> CollectRandomReward(string id)
        {
            List<GameElementData> rewards = GrantRandomReward(id);
            rewardStateModel.SetLastRewardedDate(id, DateTime.UtcNow);
            return rewards;
        }

        public List<GameElementData> CollectImmediateRandomReward(string id)
        {
            return CollectRandomReward(id);
        }

        /// <summary>
        /// Grants the next tier of the streak (the last tier once all were collected).
        /// </summary>
        public void CollectReward(string id)
        {
            List<RewardItemConfigData> tiers = RewardsList(id);
            int index = Math.Min(rewardStateModel.GetRewardIndexHistory(id).Count, tiers.Count - 1);
            Grant(tiers[index].rewards);
            rewardStateModel.AddRewardIndex(id, index);
            rewardStateModel.SetLastRewardedDate(id, DateTime.UtcNow);
        }

        public void UpdateConsecutiveStatus(string id)
        {
            if (rewardStateModel.GetRewardIndexHistory(id).Count > 0 && DateTime.UtcNow >= NextDate(id, 2))
            {
                rewardStateModel.ClearRewardIndexHistory(id);
            }
        }

        /// <summary>
        /// Grants one of the choices whose rewardConfigId is id, picked with UnityEngine.Random, and
        /// returns copies of its elements.
        /// </summary>
        internal List<GameElementData> GrantRandomReward(string id)
        {
            List<RewardItemConfigData> choices = RewardsList(id);
            if (choices.Count == 0)
            {
                return new List<GameElementData>();
            }
            RewardItemConfigData choice = choices[UnityEngine.Random.Range(0, choices.Count)];
            Grant(choice.rewards);
            return choice.rewards.Select(r => new GameElementData(r.type, r.key, r.value)).ToList();
        }

        /// <summary>
        /// Currency and Virtual elements credit the currency named by key; an Item of ItemType.Currency
        /// is paid out by GrantItem; other items and State elements add their value to the inventory.
        /// </summary>
        public void Grant(List<GameElementData> elements)
        {
            foreach (GameElementData element in elements)
            {
                ItemConfigData item = element.type == GameElementType.Item ? itemConfigModel.GetItem(element.key) : null;
                if (element.type == GameElementType.Currency || element.type == GameElementType.Virtual)
                {
                    currencyStateModel.IncreaseCurrency(element);
                }
                else if (item != null && item.itemType == ItemType.Currency)
                {
                    GrantItem(item);
                }
                else
                {
                    inventoryStateModel.IncreaseQuantity(element.key, Math.Max(1, element.value));
                }
            }
        }

        /// <summary>
        /// Pays out an item: a Currency item credits its quantity of itemTypeKey, a PackCost item pays out
        /// the other items of the group that itemTypeKey names, any other item adds its quantity (at least 1)
        /// to the inventory.
        /// </summary>
        public void GrantItem(ItemConfigData item)
        {
            if (item.itemType == ItemType.Currency)
            {
                currencyStateModel.IncreaseCurrency(new GameElementData(GameElementType.Currency, item.itemTypeKey, item.quantity));
            }
            else if (item.itemType == ItemType.PackCost)
            {
                foreach (string id in itemGroupConfigModel.GetGroup(item.itemTypeKey).items)
                {
                    ItemConfigData content = itemConfigModel.GetItem(id);
                    if (content.itemType != ItemType.PackCost)
                    {
                        GrantItem(content);
                    }
                }
            }
            else
            {
                inventoryStateModel.IncreaseQuantity(item.id, Math.Max(1, item.quantity));
            }
        }

        /// <summary>
        /// UTC time when the given number of the reward's delays will have passed since its last collection
        /// (the last collection itself if never collected or without a delay).
        /// </summary>
        internal DateTime NextDate(string id, int delays)
        {
            DateTime last = rewardStateModel.GetLastRewardedDate(id);
            RewardConfigData config = rewardConfigModel.GetConfig(id);
            if (last == DateTime.MinValue || config == null || config.delays.Count == 0)
            {
                return last;
            }
            int amount = config.delays[0] * delays;
            switch (config.delayType)
            {
                case DelayType.Days:
                    return last.AddDays(amount);
                case DelayType.Hours:
                    return last.AddHours(amount);
                default:
                    return last.AddMinutes(amount);
            }
        }
    }

    /// <summary>
    /// The rewards found in an opened mystery box.
    /// </summary>
    public class MysteryBoxData
    {
        public List<GameElementData> rewards = new List<GameElementData>();
    }

    /// <summary>
    /// Opens a mystery box (its item config).
    /// </summary>
    public class OpenMysteryBoxSignal : Signal<ItemConfigData>
    {
    }

    /// <summary>
    /// Sent, inside the open signal's Dispatch, with what the box gave.
    /// </summary>
    public class MysteryBoxOpenedSignal : Signal<MysteryBoxData>
    {
    }

    /// <summary>
    /// Grants the elements it carries.
    /// </summary>
    public class CollectGameElementsSignal : Signal<List<GameElementData>>
    {
    }

    /// <summary>
    /// Uses up one owned box (a box not owned, such as one found on the map, opens all the same),
    /// grants one of its prizes (reward_item_config rows whose rewardConfigId is the box id) and sends
    /// MysteryBoxOpenedSignal.
    /// </summary>
    public class OpenMysteryBoxCommand : Command
    {
        [Inject]
        public ItemConfigData box { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public RewardService rewardService { get; set; }

        [Inject]
        public MysteryBoxOpenedSignal mysteryBoxOpenedSignal { get; set; }

        public override void Execute()
        {
            if (inventoryStateModel.HasItem(box.id))
            {
                inventoryStateModel.IncreaseQuantity(box.id, -1);
            }
            MysteryBoxData opened = new MysteryBoxData();
            opened.rewards = rewardService.GrantRandomReward(box.id);
            mysteryBoxOpenedSignal.Dispatch(opened);
        }
    }

    /// <summary>
    /// Grants the elements of a CollectGameElementsSignal.
    /// </summary>
    public class CollectGameElementsCommand : Command
    {
        [Inject]
        public List<GameElementData> elements { get; set; }

        [Inject]
        public RewardService rewardService { get; set; }

        public override void Execute()
        {
            rewardService.Grant(elements);
        }
    }
}

namespace RewardCore
{
    using System.Collections.Generic;
    using TabTale;

    /// <summary>
    /// A collectible that a prize can be: its properties (Rarity, Desc) and assets (Icon).
    /// </summary>
    public class CollectibleConfigData : IConfigData
    {
        public string id;
        public List<GenericPropertyData> properties = new List<GenericPropertyData>();
        public List<AssetData> assets = new List<AssetData>();

        public string GetTableName()
        {
            return "collectible_config";
        }

        public string GetId()
        {
            return id;
        }
    }

    /// <summary>
    /// The collectible table.
    /// </summary>
    public class CollectibleConfigModel : ConfigModel<CollectibleConfigData>
    {
    }
}
