/*
 * Fills the mystery-box prize list view from reward configuration. Start builds a sprite table
 * keyed by name, registers the back-button handler and calls Populate for mysteryBoxId. Populate
 * scans the reward items of the chosen box, sets the jackpot texts and sorts listed prizes into
 * fixed common, special and rare slots by their Rarity property. Closing the view destroys it and
 * clears the static prizeListActive flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RewardCore;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class PrizeList : GameView
    {
        /// <summary>
        /// Set to true in Start and back to false only in ClosePrizeListView.
        /// </summary>
        public static bool prizeListActive = false;

        [Inject]
        public BackButtonManager backButtonManager { get; set; }
        [Inject]
        public RewardService rewardService { get; set; }
        [Inject]
        public RewardConfigModel rewardConfigModel { get; set; }
        [Inject]
        public RewardItemConfigModel rewardItemConfigModel { get; set; }

        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }

        [Inject]
        public CollectibleConfigModel collectibleConfigModel { get; set; }

        public string mysteryBoxId = "NormalMysteryBox";

        [Header("Jackpot")]
        public Text jackpotAmount;
        public Text jackpotDesc;

        [Header("List Items")]
        public PrizeListItem[] commonItems = new PrizeListItem[4];
        public PrizeListItem[] specialItems = new PrizeListItem[3];
        public PrizeListItem[] rareItems = new PrizeListItem[3];

        [Header("SpriteIcons")]
        public List<Sprite> spritesTemplate = new List<Sprite>();
        /// <summary>
        /// Filled in Start from spritesTemplate, keyed by sprite name. Two sprites with the same
        /// name make Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, Sprite> iconsResources = new Dictionary<string, Sprite>();

        void Start()
        {
            // The sprite table has to be built before Populate runs, because Populate looks up
            // icons by the Icon asset value.
            base.Start();

            var count = spritesTemplate.Count;
            for (int i = 0; i < count; i++)
            {
                iconsResources.Add(spritesTemplate[i].name, spritesTemplate[i]);
            }
            backButtonManager.AddBackButtonHandler(OnButtonBackTapAndroid);
            Populate(mysteryBoxId);
            prizeListActive = true;
        }

        /// <summary>
        /// Only the first reward of each matching reward item is considered. Item rewards are
        /// placed into slots as they are met. State rewards are collected by key first, so each key
        /// appears once, and they are appended after all items. Within a rarity, items therefore
        /// come before states.
        /// </summary>
        public void Populate(string whichMysteryBox = "NormalMysteryBox")
        {
            mysteryBoxId = whichMysteryBox;

            List<PrizeData> commonData = new List<PrizeData>();
            List<PrizeData> specialData = new List<PrizeData>();
            List<PrizeData> rareData = new List<PrizeData>();

            Dictionary<string, RewardItemConfigData> states = new Dictionary<string, RewardItemConfigData>();

            var rewardItemConfigs = rewardItemConfigModel.GetAllConfigs().ToList();

            var count = rewardItemConfigs.Count;
            for (int i = 0; i < count; i++)
            {
                if (rewardItemConfigs[i].rewardConfigId == mysteryBoxId && rewardItemConfigs[i].rewards.Count > 0)
                {
                    var reward = rewardItemConfigs[i].rewards[0];

                    if (reward.type == GameElementType.State)
                    {
                        var config = collectibleConfigModel.GetConfig(reward.key);
                        if (!states.ContainsKey(reward.key))
                        {
                            states.Add(reward.key, rewardItemConfigs[i]);
                        }

                    }
                    else if (reward.type == GameElementType.Item)
                    {
                        var config = itemConfigModel.GetConfig(reward.key);

                        var jackpot = config.properties.FirstOrDefault(x => x.id == "Jackpot");
                        // Each item with a Jackpot property overwrites the jackpot texts, so the
                        // last one in configuration order is the one shown.
                        if (jackpot != null)
                        {
                            jackpotAmount.text = FormatUtility.GetCommaFormatedPrice(config.quantity.ToString()) + " COINS!";
                            var desc = config.properties.FirstOrDefault(x => x.id == "Desc");
                            jackpotDesc.text = desc == null ? string.Empty : desc.value;
                        }

                        var inPrizeList = config.properties.FirstOrDefault(x => x.id == "InPrizeList");
                        if (inPrizeList != null)
                        {
                            // A listed prize must have a Rarity property. Otherwise FirstOrDefault
                            // returns null and reading value throws.
                            var rarity = config.properties.FirstOrDefault(x => x.id == "Rarity").value;
                            var data = new PrizeData()
                            {
                                assetData = config.assets.FirstOrDefault(x => x.id == "Icon"),
                                propertyData = config.properties.FirstOrDefault(x => x.id == "Desc"),
                            };

                            // Prizes with an unknown rarity, or beyond the cap for their rarity,
                            // are dropped silently. For example, a fifth common prize never
                            // appears.
                            switch (rarity)
                            {
                                case "Common":
                                    if (commonData.Count < 4)
                                        commonData.Add(data);
                                    break;
                                case "Special":
                                    if (specialData.Count < 3)
                                        specialData.Add(data);
                                    break;
                                case "Rare":
                                    if (rareData.Count < 3)
                                        rareData.Add(data);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }

            foreach (var pair in states)
            {
                var config = collectibleConfigModel.GetConfig(pair.Key);
                var rarity = config.properties.FirstOrDefault(x => x.id == "Rarity").value;
                var data = new PrizeData()
                {
                    assetData = config.assets.FirstOrDefault(x => x.id == "Icon"),
                    propertyData = config.properties.FirstOrDefault(x => x.id == "Desc"),
                };

                switch (rarity)
                {
                    case "Common":
                        if (commonData.Count < 4)
                            commonData.Add(data);
                        break;
                    case "Special":
                        if (specialData.Count < 3)
                            specialData.Add(data);
                        break;
                    case "Rare":
                        if (rareData.Count < 3)
                            rareData.Add(data);
                        break;
                    default:
                        break;
                }
            }

            var icons = iconsResources;

            // Fills slots in order and hides the ones left over. Set reactivates a slot, so
            // calling Populate again for a box with more prizes brings hidden slots back. An Icon
            // value missing from the sprite table throws KeyNotFoundException.
            for (int x = 0, y = commonItems.Length; x < y; x++)
            {
                if (x < commonData.Count)
                {
                    commonItems[x].Set(icons[commonData[x].assetData.value], commonData[x].propertyData == null ? string.Empty : commonData[x].propertyData.value);
                }
                else commonItems[x].root.gameObject.SetActive(false);
            }

            for (int x = 0, y = specialItems.Length; x < y; x++)
            {
                if (x < specialData.Count)
                {
                    specialItems[x].Set(icons[specialData[x].assetData.value], specialData[x].propertyData == null ? string.Empty : specialData[x].propertyData.value);
                }
                else specialItems[x].root.gameObject.SetActive(false);
            }

            for (int x = 0, y = rareItems.Length; x < y; x++)
            {
                if (x < rareData.Count)
                {
                    rareItems[x].Set(icons[rareData[x].assetData.value], rareData[x].propertyData == null ? string.Empty : rareData[x].propertyData.value);
                }
                else rareItems[x].root.gameObject.SetActive(false);
            }
        }

        void OnDestroy()
        {
            // ClosePrizeListView also removes this handler, so closing through the view removes it
            // twice.
            backButtonManager.RemoveBackButtonHandler(OnButtonBackTapAndroid);
        }

        /// <summary>
        /// Returns true to the back-button manager after closing the view.
        /// </summary>
        public bool OnButtonBackTapAndroid()
        {
            ClosePrizeListView();

            return true;
        }

        public void ClosePrizeListView()
        {
            // Unity destroys the object at the end of the frame, so the lines after this call
            // still run.
            Destroy(gameObject);
            backButtonManager.RemoveBackButtonHandler(OnButtonBackTapAndroid);
            prizeListActive = false;
        }

    }

    /// <summary>
    /// Pairs a prize's icon asset with its optional description property.
    /// </summary>
    public class PrizeData
    {
        public AssetData assetData;
        public GenericPropertyData propertyData;
    }

    [Serializable]
    public class PrizeListItem
    {
        public Transform root;
        public Image icon;
        public Text text;

        /// <summary>
        /// Shows the slot. A null sprite keeps the current icon, and the text is written only when
        /// a Text component is assigned.
        /// </summary>
        public void Set(Sprite icon, string text)
        {
            root.gameObject.SetActive(true);
            if (icon != null)
                this.icon.sprite = icon;

            if (this.text != null)
            {
                this.text.text = text;
            }
        }
    }
}
