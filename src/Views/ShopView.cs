namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The shop, a map scene object (TTShop.instance, opened by MapManager.onShopTestTap): its canvas is parked
    /// under the hidden "ShopHolder" while closed. Three panels 1500 apart (upgrades, store, free) hold the lists
    /// TTShop fills from the hidden row templates; tabs, currency shortcuts, the box and prize buttons, the
    /// permanent doubler row, the store and no-internet overlays and the shop tutorial's mask. The LookMapper the
    /// rows take their icons from sits on the shop. Also the map's shop tutorial arrow.
    /// </summary>
    public static class ShopView
    {
        public static TTShop Build(Transform parent)
        {
            GameObject root = new GameObject("Shop", typeof(RectTransform));
            root.transform.SetParent(parent, false);
            TTShop shop = root.AddComponent<TTShop>();
            LookMapper looks = root.AddComponent<LookMapper>();
            string[] images = System.Enum.GetNames(typeof(LookMapper.ImageType));
            looks.Images = new Sprite[images.Length - 1];
            for (int i = 1; i < images.Length; i++)
            {
                looks.Images[i - 1] = MetaUi.Art(images[i]);
            }

            RectTransform holder = MetaUi.Rect("ShopHolder", root.transform, Vector2.zero, Vector2.zero);
            holder.gameObject.SetActive(false);
            shop.holder = holder;
            RectTransform canvas = MetaUi.Canvas("ShopCanvas", holder);
            shop.shopCanvas = canvas.gameObject;

            shop.coinsAmount = MetaUi.Label("CoinsAmount", canvas, "0");
            shop.oscarsAmount = MetaUi.Label("EdgarsAmount", canvas, "0");
            shop.coinsButton = MetaUi.Button("MoreCoinsButton", canvas, "+", shop.OnBTNStoreTap, shop.SlideToCoinsStorePanel);
            shop.oscarsButton = MetaUi.Button("MoreEdgarsButton", canvas, "+", shop.OnBTNStoreTap, shop.SlideToEdgarsStorePanel);
            shop.buttonUpgrades = Tab("Upgrades", canvas, shop.OnBTNUpgradesTap);
            shop.buttonStore = Tab("Store", canvas, shop.OnBTNStoreTap);
            shop.buttonFree = Tab("Free", canvas, shop.OnBTNFreeTap);

            RectTransform panels = MetaUi.Rect("Panels", canvas, Vector2.zero, new Vector2(1080f, 1500f));
            shop.panelsHolder = panels;
            RectTransform upgrades = MetaUi.Rect("UpgradesPanel", panels, Vector2.zero, new Vector2(1080f, 1500f));
            shop.upgradeListView = ListOf(upgrades, "UpgradeList");
            MetaUi.Button("BuyBoxButton", upgrades, "Mystery Box: 1,500 coins", shop.OnMysteryBoxBuy);
            MetaUi.Button("PrizesButton", upgrades, "Prizes", shop.ShowPrizes);

            RectTransform store = MetaUi.Rect("StorePanel", panels, new Vector2(1500f, 0f), new Vector2(1080f, 1500f));
            BuildPermaDouble(shop, store);
            shop.storeListView = ListOf(store, "StoreList");
            RectTransform free = MetaUi.Rect("FreePanel", panels, new Vector2(3000f, 0f), new Vector2(1080f, 1500f));
            shop.freeListView = ListOf(free, "FreeList");

            shop.backButton = (RectTransform)MetaUi.Button("ShopBackButton", canvas, "Back", shop.OnButtonBackTap).transform;
            shop.ContactingStorePanel = MetaUi.Hide(MetaUi.Label("ContactingStore", canvas, "Contacting the store...").gameObject).transform;
            RectTransform noInternet = MetaUi.Rect("ShopNoInternetPanel", canvas, Vector2.zero, new Vector2(800f, 600f));
            MetaUi.Label("ShopNoInternetText", noInternet, "No internet connection");
            MetaUi.Button("ShopNoInternetOkButton", noInternet, "OK", shop.OnButtonNoInternetTap);
            shop.noInternetPanel = MetaUi.Hide(noInternet.gameObject).transform;
            BuildTutorial(shop, canvas);

            Transform templates = MetaUi.Hide(new GameObject("RowTemplates")).transform;
            templates.SetParent(root.transform, false);
            shop.upgradeListItemTemplate = UpgradeRow(templates);
            shop.storeListItemTemplate = StoreRow(templates);
            shop.freeListItemTemplate = new ListItem[] { FreeRow(templates, true), FreeRow(templates, false) };
            return shop;
        }

        /// <summary>
        /// The map's arrow to the shop button: shown once level 4 is reached, it puts the shop in tutorial mode.
        /// </summary>
        public static TutorialShopArrow BuildTutorialArrow(Transform parent)
        {
            RectTransform root = MetaUi.Rect("ShopTutorialArrow", parent, Vector2.zero, new Vector2(200f, 200f));
            TutorialShopArrow arrow = root.gameObject.AddComponent<TutorialShopArrow>();
            arrow.activateOnLevelReached = 4;
            arrow.tutorialStep = TutorialShopArrow.TutorialStep.Step4;
            arrow.animate = true;
            arrow.mask = MetaUi.Picture("ShopArrowMask", root, "tutorial_mask");
            arrow.arrow = MetaUi.Picture("ShopArrow", root, "tutorial_arrow");
            arrow.description = MetaUi.Label("ShopArrowText", root, "Visit the shop!");
            return arrow;
        }

        /// <summary>
        /// Element 0 is the tab button, element 1 what shows while the tab is open.
        /// </summary>
        private static GameObject[] Tab(string name, Transform parent, UnityEngine.Events.UnityAction open)
        {
            GameObject button = MetaUi.Button(name + "Tab", parent, name, open).gameObject;
            GameObject selected = MetaUi.Hide(MetaUi.Label(name + "TabOn", parent, name).gameObject);
            return new[] { button, selected };
        }

        private static ListView ListOf(Transform panel, string name)
        {
            return new ListView { rootPanel = MetaUi.Rect(name, panel, Vector2.zero, new Vector2(1000f, 0f)) };
        }

        private static void BuildPermaDouble(TTShop shop, Transform panel)
        {
            shop.doubleCoinListButton = MetaUi.Button("PermaDoubleButton", panel, null, shop.OnButtonBuyPermaDoubleTap);
            Transform row = shop.doubleCoinListButton.transform;
            shop.permaDoubleName = MetaUi.Label("PermaDoubleName", row, string.Empty);
            shop.permaDoubleDescription = MetaUi.Label("PermaDoubleDescription", row, string.Empty);
            RectTransform buy = MetaUi.Rect("PermaDoubleBuy", row, Vector2.zero, new Vector2(300f, 100f));
            shop.buttonBuy = buy;
            shop.buttonBuyText = MetaUi.Label("PermaDoublePrice", buy, string.Empty);
            shop.buttonActive = MetaUi.Hide(MetaUi.Label("PermaDoubleActive", row, "Active").gameObject).transform;
        }

        private static void BuildTutorial(TTShop shop, Transform canvas)
        {
            RectTransform mask = MetaUi.Rect("TutorialMask", canvas, Vector2.zero, new Vector2(1080f, 1920f));
            mask.gameObject.AddComponent<Image>().sprite = MetaUi.Art("tutorial_mask");
            shop.tutorialMask = mask;
            shop.magnetTutorialDesc = (RectTransform)MetaUi.Label("MagnetTutorialText", mask, "Upgrade your magnet!").transform;
            shop.backTutorialDesc = (RectTransform)MetaUi.Label("BackTutorialText", mask, "Now back to the map!").transform;
            shop.magnetArrow = (RectTransform)MetaUi.Picture("MagnetArrow", mask, "tutorial_arrow").transform;
            shop.backArrow = (RectTransform)MetaUi.Picture("BackArrow", mask, "tutorial_arrow").transform;
            mask.gameObject.SetActive(false);
        }

        private static UpgradeListItem UpgradeRow(Transform templates)
        {
            RectTransform row = MetaUi.Rect("UpgradeListItem", templates, Vector2.zero, new Vector2(1000f, 300f));
            UpgradeListItem item = row.gameObject.AddComponent<UpgradeListItem>();
            item.name = MetaUi.Label("UpgradeName", row, string.Empty);
            item.powerupIcon = MetaUi.Picture("UpgradeIcon", row, "upgrade_icon");
            item.description = MetaUi.Label("UpgradeDescription", row, string.Empty);
            item.currentDuration = MetaUi.Label("UpgradeSeconds", row, string.Empty);
            item.tooltip = MetaUi.Label("UpgradeNext", row, string.Empty);
            item.tinyClock = MetaUi.Picture("TinyClock", row, "tiny_clock");
            item.starIconsImage = new Image[5];
            item.starSlotsImage = new Image[5];
            for (int i = 0; i < 5; i++)
            {
                item.starSlotsImage[i] = MetaUi.Picture("StarSlot" + (i + 1), row, "star_slot");
                item.starIconsImage[i] = MetaUi.Picture("Star" + (i + 1), item.starSlotsImage[i].transform, "star");
                MetaUi.Label("LevelStar", item.starIconsImage[i].transform, "*");
            }
            Button upgrade = MetaUi.Button("UpgradeButton", row, null);
            item.buttonUnlock = upgrade.gameObject;
            item.price = MetaUi.Label("UpgradePrice", upgrade.transform, string.Empty);
            item.buttonMax = MetaUi.Label("UpgradeMax", row, "Max").gameObject;
            RectTransform locked = MetaUi.Rect("UpgradeLocked", row, Vector2.zero, new Vector2(300f, 120f));
            MetaUi.Label("UpgradeLockedText", locked, "Get a star on level");
            item.lockedDescription = MetaUi.Label("UpgradeRequirement", locked, string.Empty);
            item.buttonLocked = locked.gameObject;
            item.yellowParticle = MetaUi.Particles("UpgradeParticles", row);
            return item;
        }

        private static StoreListItem StoreRow(Transform templates)
        {
            RectTransform row = MetaUi.Rect("StoreListItem", templates, Vector2.zero, new Vector2(1000f, 420f));
            StoreListItem item = row.gameObject.AddComponent<StoreListItem>();
            item.background = MetaUi.Picture("PackBackground", row, "pack_background");
            item.icon = MetaUi.Picture("PackIcon", row, "pack_icon");
            item.description = MetaUi.Label("PackDescription", row, string.Empty);
            item.popularFlag = MetaUi.Label("Popular", row, "Most popular!").gameObject;
            Button buy = MetaUi.Button("PackBuyButton", row, null);
            item.buttonUnlock = buy.gameObject;
            item.buttonEnabled = MetaUi.Picture("PackBuyEnabled", buy.transform, "buy_enabled");
            item.price = MetaUi.Label("PackPrice", item.buttonEnabled.transform, string.Empty);
            item.buttonDisabled = MetaUi.Picture("PackBuyDisabled", buy.transform, "buy_disabled");
            item.priceDisabled = MetaUi.Label("PackPriceDisabled", item.buttonDisabled.transform, string.Empty);
            return item;
        }

        /// <summary>
        /// The video row (template 0) and the follow-link row (template 1), whose claimed button reopens the link.
        /// </summary>
        private static FreeListItem FreeRow(Transform templates, bool video)
        {
            RectTransform row = MetaUi.Rect(video ? "FreeVideoListItem" : "FreeLinkListItem", templates, Vector2.zero, new Vector2(1000f, 300f));
            FreeListItem item = row.gameObject.AddComponent<FreeListItem>();
            item.icon = MetaUi.Picture("FreeIcon", row, "free_icon");
            item.description = MetaUi.Label("FreeDescription", row, video ? "Watch a video and get 500 coins!" : string.Empty);
            item.goldText = MetaUi.Label("FreeAmount", row, string.Empty);
            item.buttonEnabled = MetaUi.Button(video ? "WatchVideoButton" : "FollowButton", row, video ? "Watch" : "Follow");
            if (video)
            {
                item.buttonDisabled = MetaUi.Picture("VideoUnavailable", row, "buy_disabled");
                MetaUi.Label("VideoUnavailableText", item.buttonDisabled.transform, "No video right now");
            }
            else
            {
                Button claimed = MetaUi.Button("FollowedButton", row, "Followed");
                item.buttonDisabled = claimed.GetComponent<Image>();
            }
            return item;
        }
    }
}
