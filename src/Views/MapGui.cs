/*
 * Builds the map scene's UI canvas in code and wires each button to handlers on the MapGuiControl
 * and MapManager passed in. Build lays out the currency header, fame bar and map buttons itself,
 * then calls one helper per group of panels. Every panel except the Facebook popup is created
 * inactive and stored on MapGuiControl. Badges, on/off labels and check marks are built as
 * children of their buttons, so they move and hide with them. MapFameBar, ShopView and MapGiftView
 * add their own parts to the same canvas.
 */
namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The map's canvas, "MapCanvas": the currency header (CurrencyPanels), the fame bar with the scene's unlocks
    /// (MapFameBar), the map buttons (settings, friends, shop with its tutorial arrow, character screen, daily video,
    /// the timed gift shown from level 3 by DisableBeforeLevel, and the debug switch), and the panels MapGuiControl
    /// opens and closes: settings (sound, music, privacy, credits, restore purchases, Google sign-in, native
    /// leaderboards and achievements, Facebook), the friends board, the cheat panel, the locked-gate and gate-key
    /// panels, the exit prompt, no internet, the video and Facebook rewards, contacting the store, and the Facebook
    /// popup, which hides itself on Awake.
    /// </summary>
    internal static class MapGui
    {
        internal static void Build(MapGuiControl gui, MapManager map)
        {
            RectTransform canvas = MapUi.Canvas("MapCanvas", null);

            RectTransform header = MapUi.Rect("CurrencyHeader", canvas, new Vector2(0f, 880f), new Vector2(1080f, 120f));
            // The header's CurrencyPanels is created before BuildCheats runs, because the cheat
            // panel wires its two add buttons straight to it.
            CurrencyPanels currency = header.gameObject.AddComponent<CurrencyPanels>();
            currency.coinsAmount = MapUi.Label("MapCoins", header, "0");
            currency.oscarsAmount = MapUi.Label("MapEdgars", header, "0");
            MapFameBar.Build(canvas);

            MapUi.Button("SettingsButton", canvas, "Settings", gui.buttonSettingsClicked);
            MapUi.Button("FriendsButton", canvas, "Friends", gui.buttonFriendsClicked);
            // The shop button calls the MapManager rather than MapGuiControl; its reference is
            // kept only to parent the badge.
            Button shop = MapUi.Button("ShopButton", canvas, "Shop", map.onShopTestTap);
            gui.RedExclamation_Shop = MapUi.Label("ShopBadge", shop.transform, "!").gameObject;
            ShopView.BuildTutorialArrow(canvas);
            Button character = MapUi.Button("CharacterButton", canvas, "Me", gui.onButtonCharacterSelectionTap);
            gui.RedExclamation_Me = MapUi.Label("CharacterBadge", character.transform, "!").gameObject;
            gui.ButtonFreeVideo = MapUi.Button("FreeVideoButton", canvas, "Free Edgars (video)", gui.ButtonClickedWatchVideo).gameObject;
            RectTransform giftHolder = MapUi.Rect("GiftHolder", canvas, new Vector2(-400f, -600f), new Vector2(220f, 220f));
            // The level gate is put on the holder before MapGiftView fills it, so everything the
            // gift view builds inside shares that gate.
            giftHolder.gameObject.AddComponent<DisableBeforeLevel>().enableOnLevelReached = 3;
            MapGiftView.Build(giftHolder);
            gui.DebugEnableButton = MapUi.Button("DebugButton", canvas, "Debug", gui.cheatButtonClicked).gameObject;
            // The version label is built empty; only its reference is handed to MapGuiControl.
            gui.versionNumber = MapUi.Label("VersionText", canvas, string.Empty);

            // The panels are added after the buttons, so as later siblings they draw over the map
            // buttons. BuildCheats must follow the header because it needs the CurrencyPanels
            // built there.
            BuildSettings(gui, canvas);
            BuildFriends(gui, canvas);
            BuildCheats(gui, map, currency, canvas);
            BuildGatePanels(gui, canvas);
            BuildPopups(gui, canvas);
        }

        private static void BuildSettings(MapGuiControl gui, Transform canvas)
        {
            RectTransform settings = MapUi.Panel("SettingsPanel", canvas, false);
            gui.SettingsPanel = settings.gameObject;
            MapUi.Label("SettingsTitle", settings, "Settings");
            // The toggle buttons get no text of their own. Both the on and off labels are built
            // under each button and stored separately, and choosing which one shows is left to
            // MapGuiControl.
            Button sound = MapUi.Button("SoundButton", settings, null, gui.soundToggleClicked);
            gui.UI_SoundOn = MapUi.Label("SoundOn", sound.transform, "Sound: on").gameObject;
            gui.UI_SoundOff = MapUi.Label("SoundOff", sound.transform, "Sound: off").gameObject;
            Button music = MapUi.Button("MusicButton", settings, null, gui.musicToggleClicked);
            gui.UI_MusicOn = MapUi.Label("MusicOn", music.transform, "Music: on").gameObject;
            gui.UI_MusicOff = MapUi.Label("MusicOff", music.transform, "Music: off").gameObject;
            MapUi.Button("PrivacyButton", settings, "Privacy policy", gui.onPolicyButtonClick);
            MapUi.Button("CreditsButton", settings, "Credits", gui.onCreditsButtonClick);
            gui.ButtonRestorePurchases = MapUi.Button("RestorePurchasesButton", settings, "Restore purchases", gui.OnButtonRestorePurchase).gameObject;

            Button google = MapUi.Button("GooglePlayButton", settings, "Google Play sign-in", gui.ButtonGooglePlayClicked);
            gui.GooglePlayButton = google.gameObject;
            gui.GooglePlayCheck = MapUi.Label("GooglePlayCheck", google.transform, "signed in").gameObject;
            // The signed-in mark starts hidden.
            gui.GooglePlayCheck.SetActive(false);

            Button gameCenter = MapUi.Button("GameCenterButton", settings, "Games", gui.gameCenterButtonClicked);
            // Both platform icons are built on the one button, with no art named, and both are
            // stored.
            gui.GameCenterIconAndroid = MapUi.Picture("GameCenterIconAndroid", gameCenter.transform).gameObject;
            gui.GameCenterIconIOS = MapUi.Picture("GameCenterIconIOS", gameCenter.transform).gameObject;
            // The leaderboards and achievements panel is nested inside the settings panel, so it
            // cannot be visible while the settings panel is inactive.
            RectTransform games = MapUi.Panel("GameCenterPanel", settings, false);
            gui.GameCenterPanel = games.gameObject;
            MapUi.Button("LeaderboardsButton", games, "Leaderboards", gui.ButtonLeaderboardsClicked);
            MapUi.Button("AchievementsButton", games, "Achievements", gui.ButtonAchievementsClicked);

            RectTransform facebook = MapUi.Rect("FacebookSettings", settings, Vector2.zero, new Vector2(300f, 120f));
            // The Facebook row carries its own FacebookTickButton, which gets the GUI control and
            // owns both the connect handler and the connected mark.
            FacebookTickButton tick = facebook.gameObject.AddComponent<FacebookTickButton>();
            tick.mapGuiControl = gui;
            MapUi.Button("FacebookButton", facebook, "Facebook", tick.ButtonConnect);
            tick.tickIcon = MapUi.Label("FacebookConnected", facebook, "connected").gameObject;
            // The connected mark starts hidden.
            tick.tickIcon.SetActive(false);

            MapUi.Button("CloseSettingsButton", settings, "Close", gui.buttonCloseSettingsClicked);
        }

        private static void BuildFriends(MapGuiControl gui, Transform canvas)
        {
            RectTransform friends = MapUi.Panel("FriendsLeaderboardPanel", canvas, false);
            gui.FriendsLeaderboardPanel = friends.gameObject;
            MapUi.Label("FriendsTitle", friends, "Friends");
            // MapBoards builds the board inside the panel. The back button calls the board's Hide
            // rather than a MapGuiControl handler.
            TopScoreLeaderboardView board = MapBoards.BuildTopScore(friends, gui);
            gui.topScoreLeaderboardView = board;
            MapUi.Button("FriendsBackButton", friends, "Back", board.Hide);
        }

        /// <summary>
        /// The debug panel: stars for the next level, match currency, clear and win all (MapCheatManager), and the
        /// header's +10 Edgars and +5000 coins.
        /// </summary>
        private static void BuildCheats(MapGuiControl gui, MapManager map, CurrencyPanels currency, Transform canvas)
        {
            RectTransform panel = MapUi.Panel("CheatPanel", canvas, false);
            gui.CheatPanel = panel.gameObject;
            // The cheat component lives on the panel itself and is given the MapManager.
            MapCheatManager cheats = panel.gameObject.AddComponent<MapCheatManager>();
            cheats.mapManager = map;
            MapUi.Button("Cheat1StarButton", panel, "1 star", cheats.Cheat1star);
            MapUi.Button("Cheat2StarsButton", panel, "2 stars", cheats.Cheat2star);
            MapUi.Button("Cheat3StarsButton", panel, "3 stars", cheats.Cheat3star);
            MapUi.Button("CheatHardButton", panel, "+10 Edgars earned", cheats.CheatAddHardCurrency);
            MapUi.Button("CheatSoftButton", panel, "+10000 coins earned", cheats.CheatAddSoftCurrency);
            MapUi.Button("CheatClearButton", panel, "Clear", cheats.CheatClear);
            MapUi.Button("CheatWinAllButton", panel, "Win all", cheats.CheatWinAll);
            // These two buttons call the header's CurrencyPanels directly rather than the cheat
            // component.
            MapUi.Button("AddEdgarsButton", panel, "+10 Edgars", currency.onButtonAddOscars);
            MapUi.Button("AddCoinsButton", panel, "+5000 coins", currency.onButtonAddCoins);
        }

        private static void BuildGatePanels(MapGuiControl gui, Transform canvas)
        {
            // The stars label is created empty and stored on MapGuiControl, like the one on the
            // key panel.
            RectTransform locked = MapUi.Panel("UnlockGatePanel", canvas, false);
            gui.UnlockGatePanel = locked.gameObject;
            MapUi.Label("GateLockedTitle", locked, "Gate locked: collect more stars");
            gui.numberOfStarsGateLocked = MapUi.Label("GateLockedStars", locked, string.Empty);
            MapUi.Button("UnlockGateButton", locked, "Open for 20 Edgars", gui.ClickedUnlockGateForEdgars);
            MapUi.Button("CloseGateButton", locked, "Close", gui.buttonCloseGateLockedClicked);

            RectTransform key = MapUi.Panel("KeyScreenPanel", canvas, false);
            gui.KeyScreenPanel = key.gameObject;
            MapUi.Label("GateKeyTitle", key, "You have the stars to open the gate!");
            gui.numberOfStarsKey = MapUi.Label("GateKeyStars", key, string.Empty);
            Button keyButton = MapUi.Button("GateKeyButton", key, "Use the key", gui.Key_Clicked);
            // An Animator is added with no controller assigned here, and the key button itself is
            // stored as keyObject.
            keyButton.gameObject.AddComponent<Animator>();
            gui.keyObject = keyButton.gameObject;

            // The gate effect sits under a holder that is deactivated right away, so the particles
            // stay inactive until something activates them. The effect is stored on MapGuiControl.
            GameObject effects = MapUi.Node("MapGuiPrefabs", canvas);
            effects.SetActive(false);
            gui.gateOpenTsunamiEffect = MapUi.Particles("GateOpenEffect", effects.transform);
        }

        private static void BuildPopups(MapGuiControl gui, Transform canvas)
        {
            RectTransform exit = MapUi.Panel("ExitGamePanel", canvas, false);
            gui.ExitGamePanel = exit.gameObject;
            MapUi.Label("ExitGameText", exit, "Are you sure you want to quit?");
            MapUi.Button("ExitYesButton", exit, "Yes", gui.ButtonClickedAreYouSure_YES);
            MapUi.Button("ExitNoButton", exit, "No", gui.ButtonClickedAreYouSure_NO);

            RectTransform offline = MapUi.Panel("NoInternetConnectionPanel", canvas, false);
            gui.NoInternetConnectionPanel = offline.gameObject;
            MapUi.Label("NoInternetText", offline, "No internet connection");
            MapUi.Button("NoInternetOkButton", offline, "OK", gui.ButtonOkNoInternetClicked);

            RectTransform video = MapUi.Panel("EdgarRewardPanel", canvas, false);
            gui.EdgarRewardPanel = video.gameObject;
            MapUi.Label("EdgarRewardText", video, "You got free Edgars!");
            MapUi.Button("EdgarRewardOkButton", video, "OK", gui.ButtonOkEdgarRewardClicked);

            RectTransform facebookReward = MapUi.Panel("FacebookLoginRewardPanel", canvas, false);
            gui.FacebookLoginRewardPanel = facebookReward.gameObject;
            MapUi.Label("FacebookRewardText", facebookReward, "Thanks for connecting!");
            MapUi.Button("FacebookRewardOkButton", facebookReward, "OK", gui.ButtonOkFacebookLoginRewardClicked);

            // The sign-in and store panels have no buttons of their own.
            RectTransform login = MapUi.Panel("PleaseLoginIosPanel", canvas, false);
            gui.PleaseLoginIosPanel = login.gameObject;
            MapUi.Label("PleaseLoginText", login, "Please sign in to Game Center");

            RectTransform store = MapUi.Panel("ContactingStorePanel", canvas, false);
            // This panel is stored as a RectTransform, whereas the other panels are stored as
            // GameObjects.
            gui.contactingStorePanel = store;
            MapUi.Label("ContactingStoreText", store, "Contacting the store...");

            // This is the only panel created active, so its FacebookPopup receives Awake. The
            // popup and MapGuiControl are linked both ways.
            RectTransform popup = MapUi.Panel("FacebookPopup", canvas, true);
            FacebookPopup facebook = popup.gameObject.AddComponent<FacebookPopup>();
            facebook.mapGuiControl = gui;
            gui.facebookPopup = facebook;
            MapUi.Label("FacebookPopupText", popup, "Connect with Facebook to play with your friends!");
            MapUi.Button("FacebookConnectButton", popup, "Connect", facebook.ButtonConnect);
            MapUi.Button("FacebookPopupCloseButton", popup, "Close", facebook.ButtonClose);
        }
    }
}
