/*
 * Builds the shop's whole object tree in code and wires each piece into a TTShop or row field, so
 * those components get ready references instead of searching. Build creates the root with TTShop
 * and a LookMapper and hangs everything visible under a hidden holder and its canvas. It adds the
 * header, tabs, three panels, overlays and tutorial mask in drawing order, then makes the row
 * templates under a separate hidden node. The private helpers each build and return or assign one
 * piece. BuildTutorialArrow stands apart and is used for the map.
 */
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
        /// <summary>
        /// Returns a fully wired shop whose canvas is hidden, because the holder above it is
        /// inactive; no list has rows yet.
        /// </summary>
        public static TTShop Build()
        {
            GameObject root = new GameObject("Shop", typeof(RectTransform));
            TTShop shop = root.AddComponent<TTShop>();
            LookMapper looks = root.AddComponent<LookMapper>();
            // Sprites are looked up by enum name, skipping the first name: Images[i - 1] holds the
            // art for name i, so for names A, B, C the array is {art of B, art of C}, one shorter
            // than the name count.
            string[] images = System.Enum.GetNames(typeof(LookMapper.ImageType));
            looks.Images = new Sprite[images.Length - 1];
            for (int i = 1; i < images.Length; i++)
            {
                looks.Images[i - 1] = MapUi.Art(images[i]);
            }

            // Everything built under the holder inherits its inactive state, so the canvas, panels
            // and overlays stay hidden until the holder is turned on.
            RectTransform holder = MapUi.Rect("ShopHolder", root.transform, Vector2.zero, Vector2.zero);
            holder.gameObject.SetActive(false);
            shop.holder = holder;
            RectTransform canvas = MapUi.Canvas("ShopCanvas", holder);
            shop.shopCanvas = canvas.gameObject;

            shop.coinsAmount = MapUi.Label("CoinsAmount", canvas, "0");
            shop.oscarsAmount = MapUi.Label("EdgarsAmount", canvas, "0");
            // Each plus button is given both the store tab handler and the slide for its own
            // currency, coins or Edgars.
            shop.coinsButton = MapUi.Button("MoreCoinsButton", canvas, "+", shop.OnBTNStoreTap, shop.SlideToCoinsStorePanel, art: "button");
            shop.oscarsButton = MapUi.Button("MoreEdgarsButton", canvas, "+", shop.OnBTNStoreTap, shop.SlideToEdgarsStorePanel, art: "button");
            shop.buttonUpgrades = Tab("Upgrades", canvas, shop.OnBTNUpgradesTap);
            shop.buttonStore = Tab("Store", canvas, shop.OnBTNStoreTap);
            shop.buttonFree = Tab("Free", canvas, shop.OnBTNFreeTap);

            // Upgrades sits at x 0, store at 1500 and free at 3000; each is 1080 wide like the
            // Panels rect, leaving a 420 gap between neighbours, so only the panel at offset 0
            // lines up with Panels itself.
            RectTransform panels = MapUi.Rect("Panels", canvas, Vector2.zero, new Vector2(1080f, 1500f));
            shop.panelsHolder = panels;
            RectTransform upgrades = MapUi.Rect("UpgradesPanel", panels, Vector2.zero, new Vector2(1080f, 1500f));
            shop.upgradeListView = ListOf(upgrades, "UpgradeList");
            // The box and prizes buttons exist only on the upgrades panel; the box price is fixed
            // caption text, read from no value.
            MapUi.Button("BuyBoxButton", upgrades, "Mystery Box: 1,500 coins", shop.OnMysteryBoxBuy, art: "button");
            MapUi.Button("PrizesButton", upgrades, "Prizes", shop.ShowPrizes, art: "button");

            RectTransform store = MapUi.Rect("StorePanel", panels, new Vector2(1500f, 0f), new Vector2(1080f, 1500f));
            // The doubler row is added before the store list rect, so it comes first among the
            // store panel's children.
            BuildPermaDouble(shop, store);
            shop.storeListView = ListOf(store, "StoreList");
            RectTransform free = MapUi.Rect("FreePanel", panels, new Vector2(3000f, 0f), new Vector2(1080f, 1500f));
            shop.freeListView = ListOf(free, "FreeList");

            shop.backButton = (RectTransform)MapUi.Button("ShopBackButton", canvas, "Back", shop.OnButtonBackTap, art: "button").transform;
            // Both overlays start hidden through MapUi.Hide; the no-internet panel holds its own
            // text and an OK button bound to OnButtonNoInternetTap.
            shop.ContactingStorePanel = MapUi.Hide(MapUi.Label("ContactingStore", canvas, "Contacting the store...").gameObject).transform;
            RectTransform noInternet = MapUi.Rect("ShopNoInternetPanel", canvas, Vector2.zero, new Vector2(800f, 600f));
            MapUi.Label("ShopNoInternetText", noInternet, "No internet connection");
            MapUi.Button("ShopNoInternetOkButton", noInternet, "OK", shop.OnButtonNoInternetTap, art: "button");
            shop.noInternetPanel = MapUi.Hide(noInternet.gameObject).transform;
            // The tutorial mask is built after the other canvas children, so, as Unity UI draws
            // later siblings on top, it covers tabs, panels and overlays when shown.
            BuildTutorial(shop, canvas);

            // The templates are parented to the shop root with worldPositionStays false rather
            // than to the canvas, so they stay outside the visible tree and are hidden on their
            // own as well.
            Transform templates = MapUi.Hide(new GameObject("RowTemplates")).transform;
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
            RectTransform root = MapUi.Rect("ShopTutorialArrow", parent, Vector2.zero, new Vector2(200f, 200f));
            TutorialShopArrow arrow = root.gameObject.AddComponent<TutorialShopArrow>();
            arrow.activateOnLevelReached = 4;
            arrow.tutorialStep = TutorialShopArrow.TutorialStep.Step4;
            arrow.animate = true;
            // Mask, arrow and text are siblings built in that order, so the arrow and text draw
            // over the mask.
            arrow.mask = MapUi.Picture("ShopArrowMask", root, "tutorial_mask");
            arrow.arrow = MapUi.Picture("ShopArrow", root, "tutorial_arrow");
            arrow.description = MapUi.Label("ShopArrowText", root, "Visit the shop!");
            return arrow;
        }

        /// <summary>
        /// Element 0 is the tab button, element 1 what shows while the tab is open.
        /// </summary>
        private static GameObject[] Tab(string name, Transform parent, UnityEngine.Events.UnityAction open)
        {
            GameObject button = MapUi.Button(name + "Tab", parent, name, open, art: "button").gameObject;
            // The TabOn label is a sibling of the tab button, not its child, and starts hidden, so
            // hiding one never takes the other with it.
            GameObject selected = MapUi.Hide(MapUi.Label(name + "TabOn", parent, name).gameObject);
            return new[] { button, selected };
        }

        private static ListView ListOf(Transform panel, string name)
        {
            // The list root is 1000 wide to match the 1000-wide row templates and starts at zero
            // height, holding no rows until TTShop fills it.
            return new ListView { rootPanel = MapUi.Rect(name, panel, Vector2.zero, new Vector2(1000f, 0f)) };
        }

        private static void BuildPermaDouble(TTShop shop, Transform panel)
        {
            // The whole row is one button bound to OnButtonBuyPermaDoubleTap; its name and
            // description labels start empty.
            shop.doubleCoinListButton = MapUi.Button("PermaDoubleButton", panel, null, shop.OnButtonBuyPermaDoubleTap, art: "button");
            Transform row = shop.doubleCoinListButton.transform;
            shop.permaDoubleName = MapUi.Label("PermaDoubleName", row, string.Empty);
            shop.permaDoubleDescription = MapUi.Label("PermaDoubleDescription", row, string.Empty);
            // buttonBuy is only a 300 by 100 rect holding the price label, not a separate button
            // with its own handler; the "Active" label beside it starts hidden.
            RectTransform buy = MapUi.Rect("PermaDoubleBuy", row, Vector2.zero, new Vector2(300f, 100f));
            shop.buttonBuy = buy;
            shop.buttonBuyText = MapUi.Label("PermaDoublePrice", buy, string.Empty);
            shop.buttonActive = MapUi.Hide(MapUi.Label("PermaDoubleActive", row, "Active").gameObject).transform;
        }

        private static void BuildTutorial(TTShop shop, Transform canvas)
        {
            RectTransform mask = MapUi.Rect("TutorialMask", canvas, Vector2.zero, new Vector2(1080f, 1920f));
            // The mask gets its own Image with the tutorial_mask art; both texts and arrows hang
            // under it, so turning the mask on or off carries them along, and it starts off.
            mask.gameObject.AddComponent<Image>().sprite = MapUi.Art("tutorial_mask");
            shop.tutorialMask = mask;
            shop.magnetTutorialDesc = (RectTransform)MapUi.Label("MagnetTutorialText", mask, "Upgrade your magnet!").transform;
            shop.backTutorialDesc = (RectTransform)MapUi.Label("BackTutorialText", mask, "Now back to the map!").transform;
            shop.magnetArrow = (RectTransform)MapUi.Picture("MagnetArrow", mask, "tutorial_arrow").transform;
            shop.backArrow = (RectTransform)MapUi.Picture("BackArrow", mask, "tutorial_arrow").transform;
            mask.gameObject.SetActive(false);
        }

        private static UpgradeListItem UpgradeRow(Transform templates)
        {
            RectTransform row = MapUi.Rect("UpgradeListItem", templates, Vector2.zero, new Vector2(1000f, 300f));
            UpgradeListItem item = row.gameObject.AddComponent<UpgradeListItem>();
            item.name = MapUi.Label("UpgradeName", row, string.Empty);
            item.powerupIcon = MapUi.Picture("UpgradeIcon", row, "upgrade_icon");
            item.description = MapUi.Label("UpgradeDescription", row, string.Empty);
            item.currentDuration = MapUi.Label("UpgradeSeconds", row, string.Empty);
            item.tooltip = MapUi.Label("UpgradeNext", row, string.Empty);
            item.tinyClock = MapUi.Picture("TinyClock", row, "tiny_clock");
            item.starIconsImage = new Image[5];
            item.starSlotsImage = new Image[5];
            // Each star is a child of its slot, so a hidden star leaves its slot showing; for i =
            // 0 the names are StarSlot1 and Star1, and every star carries a "*" label.
            for (int i = 0; i < 5; i++)
            {
                item.starSlotsImage[i] = MapUi.Picture("StarSlot" + (i + 1), row, "star_slot");
                item.starIconsImage[i] = MapUi.Picture("Star" + (i + 1), item.starSlotsImage[i].transform, "star");
                MapUi.Label("LevelStar", item.starIconsImage[i].transform, "*");
            }
            Button upgrade = MapUi.Button("UpgradeButton", row, null, art: "button");
            item.buttonUnlock = upgrade.gameObject;
            item.price = MapUi.Label("UpgradePrice", upgrade.transform, string.Empty);
            item.buttonMax = MapUi.Label("UpgradeMax", row, "Max").gameObject;
            // The locked block pairs a fixed caption with UpgradeRequirement, left empty;
            // buttonUnlock, buttonMax and buttonLocked are three separate objects, none hidden at
            // build.
            RectTransform locked = MapUi.Rect("UpgradeLocked", row, Vector2.zero, new Vector2(300f, 120f));
            MapUi.Label("UpgradeLockedText", locked, "Get a star on level");
            item.lockedDescription = MapUi.Label("UpgradeRequirement", locked, string.Empty);
            item.buttonLocked = locked.gameObject;
            // GetComponent gives null if the object MapUi.Particles returns has no ParticleSystem.
            item.yellowParticle = MapUi.Particles("UpgradeParticles", row).GetComponent<ParticleSystem>();
            return item;
        }

        private static StoreListItem StoreRow(Transform templates)
        {
            RectTransform row = MapUi.Rect("StoreListItem", templates, Vector2.zero, new Vector2(1000f, 420f));
            StoreListItem item = row.gameObject.AddComponent<StoreListItem>();
            item.background = MapUi.Picture("PackBackground", row, "pack_background");
            item.icon = MapUi.Picture("PackIcon", row, "pack_icon");
            item.description = MapUi.Label("PackDescription", row, string.Empty);
            item.popularFlag = MapUi.Label("Popular", row, "Most popular!").gameObject;
            Button buy = MapUi.Button("PackBuyButton", row, null, art: "button");
            item.buttonUnlock = buy.gameObject;
            // Both looks are pictures under the one buy button, each with its own price label, so
            // a price shows whichever look is on.
            item.buttonEnabled = MapUi.Picture("PackBuyEnabled", buy.transform, "buy_enabled");
            item.price = MapUi.Label("PackPrice", item.buttonEnabled.transform, string.Empty);
            item.buttonDisabled = MapUi.Picture("PackBuyDisabled", buy.transform, "buy_disabled");
            item.priceDisabled = MapUi.Label("PackPriceDisabled", item.buttonDisabled.transform, string.Empty);
            return item;
        }

        /// <summary>
        /// The video row (template 0) and the follow-link row (template 1), whose claimed button reopens the link.
        /// </summary>
        private static FreeListItem FreeRow(Transform templates, bool video)
        {
            RectTransform row = MapUi.Rect(video ? "FreeVideoListItem" : "FreeLinkListItem", templates, Vector2.zero, new Vector2(1000f, 300f));
            FreeListItem item = row.gameObject.AddComponent<FreeListItem>();
            item.icon = MapUi.Picture("FreeIcon", row, "free_icon");
            // Only the video row gets fixed description text; the link row's description and both
            // rows' amounts start empty.
            item.description = MapUi.Label("FreeDescription", row, video ? "Watch a video and get 500 coins!" : string.Empty);
            item.goldText = MapUi.Label("FreeAmount", row, string.Empty);
            item.buttonEnabled = MapUi.Button(video ? "WatchVideoButton" : "FollowButton", row, video ? "Watch" : "Follow", art: "button");
            if (video)
            {
                // For video rows the disabled state is a picture with its own text; for link rows
                // it is the Image of a second button, so buttonDisabled is an Image either way.
                item.buttonDisabled = MapUi.Picture("VideoUnavailable", row, "buy_disabled");
                MapUi.Label("VideoUnavailableText", item.buttonDisabled.transform, "No video right now");
            }
            else
            {
                // The Followed button is given no click action here.
                Button claimed = MapUi.Button("FollowedButton", row, "Followed", art: "button");
                item.buttonDisabled = claimed.GetComponent<Image>();
            }
            return item;
        }
    }
}
