namespace TabTale.Views
{
    using System.Collections.Generic;
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The run's results screen (RunEndScreen), built inactive: LevelUI opens it after setting it up. The level
    /// friends board and the fame bar are views on the screen's own object, ahead of RunEndScreen, so they are
    /// injected before its OnEnable uses them.
    /// </summary>
    internal static class RunUIResults
    {
        internal static RunEndScreen Build(RectTransform canvas, LevelUI ui, ObjectiveProgressBar objectiveBar)
        {
            RectTransform root = RunUI.Rect("RunEndScreen", canvas, Vector2.zero);
            root.sizeDelta = new Vector2(1080f, 1920f);
            MapPlayerLeaderboardView board = root.gameObject.AddComponent<MapPlayerLeaderboardView>();
            FameBar fame = root.gameObject.AddComponent<FameBar>();
            RunEndScreen screen = root.gameObject.AddComponent<RunEndScreen>();
            screen.LeaderboardsObject = board;
            screen.fameBar = fame;
            screen.winColor = new Color(1f, 0.75f, 0f, 1f);
            screen.loseColor = new Color(0.8f, 0.1f, 0.1f, 1f);

            screen.playerCamera = RunUI.Rect("ResultsCamera", root, Vector2.zero).gameObject.AddComponent<Camera>();
            screen.topFilmLabel = RunUI.Label("ResultTitle", root, string.Empty);
            screen.objectiveIconFrame = RunUI.Picture("ResultObjectiveFrame", root, "objective_frame");
            screen.objectiveIcon = RunUI.Picture("ResultObjectiveIcon", screen.objectiveIconFrame.transform, "objective_run");
            screen.objectiveDescription = RunUI.Label("ResultObjective", root, string.Empty);
            objectiveBar.runEndPosition = RunUI.Rect("ResultObjectiveAnchor", root, new Vector2(0f, 450f));

            RunUI.Label("ScoreLabel", root, "SCORE");
            screen.scoreText = RunUI.Label("ScoreText", root, "0");
            screen.newHighScore = RunUI.Rect("NewHighScore", root, new Vector2(0f, 200f));
            RunUI.Label("NewHighScoreLabel", screen.newHighScore, "NEW HIGH SCORE!");
            screen.newHighScore.gameObject.SetActive(false);
            RunUI.Label("CoinsLabel", root, "COINS");
            screen.currencyText = RunUI.Label("CoinsText", root, "0");

            BuildFameBar(fame, root);
            BuildDoubler(screen, root);
            BuildBoard(board, root);
            screen.giftButton = BuildGift(root);

            screen.continueButton = RunUI.Button("ContinueButton", root, "CONTINUE", ui.ButtonContinue);
            screen.tryAgainButton = RunUI.Button("TryAgainButton", root, "TRY AGAIN", ui.ButtonRestart);
            screen.backToMapButton = RunUI.Button("BackToMapButton", root, "MAP", ui.ButtonBackToMenu);
            screen.tutorialMask = RunUI.Picture("ResultsTutorialMask", root, "tutorial_mask").gameObject;
            screen.tutorialMask.SetActive(false);

            root.gameObject.SetActive(false);
            return screen;
        }

        private static void BuildFameBar(FameBar fame, RectTransform parent)
        {
            RectTransform root = RunUI.Rect("FameBar", parent, new Vector2(0f, -150f));
            fame.fillBar = RunUI.Picture("FameFill", root, "fame_fill").rectTransform;
            fame.fillBar.sizeDelta = new Vector2(0f, 60f);
            fame.glowRoot = RunUI.Rect("FameGlowRoot", root, Vector2.zero);
            fame.glowImage = RunUI.Picture("FameGlow", fame.glowRoot, "fame_glow");
            fame.glowRoot.gameObject.SetActive(false);
            fame.explosionGlow = RunUI.Picture("FameExplosion", root, "fame_explosion");
            fame.explosionGlow.gameObject.SetActive(false);
            fame.fameRankName = RunUI.Label("FameRankName", root, string.Empty);
            fame.fameLevelNum = RunUI.Label("FameLevelNum", root, string.Empty);
            fame.fillEaseType = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
            fame.colorEaseType = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
            fame.explosionEase = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
            fame.explosionColorEase = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            fame.levelNumEaseType = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        }

        /// <summary>
        /// The permanent coin doubler offer: the "double up" button opens the buy dialog.
        /// </summary>
        private static void BuildDoubler(RunEndScreen screen, RectTransform parent)
        {
            screen.doubleUpButton = RunUI.Button("DoubleUpButton", parent, null, screen.ButtonDoubleUp);
            screen.doubleUpLabel = RunUI.Label("DoubleUpLabel", screen.doubleUpButton.transform, "DOUBLE UP");
            screen.tick = RunUI.Picture("DoubleUpTick", screen.doubleUpButton.transform, "tick");
            screen.tick.gameObject.SetActive(false);

            RectTransform dialogScreen = RunUI.Rect("BuyDoublerScreen", parent, Vector2.zero);
            dialogScreen.sizeDelta = new Vector2(1080f, 1920f);
            screen.buyPermaDoublerScreen = dialogScreen.gameObject;
            RectTransform dialog = RunUI.Rect("BuyDoublerDialog", dialogScreen, Vector2.zero);
            screen.buyDoublerDialog = dialog.gameObject;
            screen.permaDoublerMessage = RunUI.Label("DoublerMessage", dialog, string.Empty);
            Button buy = RunUI.Button("BuyDoublerButton", dialog, null, screen.ButtonBuyPermaDoubler);
            screen.permaDoublerPrice = RunUI.Label("DoublerPrice", buy.transform, string.Empty);
            GameObject dialogObject = dialogScreen.gameObject;
            RunUI.Button("CloseDoublerButton", dialog, "CLOSE", () => dialogObject.SetActive(false));
            dialogObject.SetActive(false);
        }

        /// <summary>
        /// The level's friends board: the list (shown when signed in) or the connect button, and a row template
        /// kept under an inactive holder, whose copies the board fills.
        /// </summary>
        private static void BuildBoard(MapPlayerLeaderboardView board, RectTransform parent)
        {
            RectTransform panel = RunUI.Rect("LeaderboardPanel", parent, new Vector2(0f, -500f));
            panel.sizeDelta = new Vector2(1000f, 730f);
            board.panel = panel.gameObject;
            LeaderboardsExpandScript expand = panel.gameObject.AddComponent<LeaderboardsExpandScript>();
            expand.LeaderboardsRect = panel.gameObject;
            expand.Arrow = RunUI.Picture("LeaderboardArrow", panel, "arrow_up").gameObject;
            expand.ButtonPlay = RunUI.Rect("LeaderboardFooter", panel, new Vector2(0f, -270f)).gameObject;
            RectTransform view = RunUI.Rect("LeaderboardView", panel, Vector2.zero);
            ScrollRect scroll = view.gameObject.AddComponent<ScrollRect>();
            scroll.horizontal = false;
            RectTransform content = RunUI.Rect("LeaderboardContent", view, Vector2.zero);
            scroll.content = content;
            board.scrollRect = scroll;
            board.parent = content.gameObject;
            panel.gameObject.SetActive(false);

            Button connect = RunUI.Button("FacebookConnectButton", parent, "CONNECT", null);
            FacebookLeaderboardButton facebook = connect.gameObject.AddComponent<FacebookLeaderboardButton>();
            connect.onClick.AddListener(facebook.ButtonConnect);
            board.fbConnectButton = connect.gameObject;
            connect.gameObject.SetActive(false);

            board.fbEmptyUserImage = RunUI.Art("avatar_empty");
            board.fakeFriendsAvatars = new List<Sprite>();
            for (int i = 1; i <= 12; i++)
            {
                board.fakeFriendsAvatars.Add(RunUI.Art("avatar_fake_" + i));
            }

            RectTransform templates = RunUI.Rect("LeaderboardTemplates", parent, Vector2.zero);
            RectTransform row = RunUI.Rect("LeaderboardRow", templates, Vector2.zero);
            row.sizeDelta = new Vector2(1000f, 143f);
            FBFriendListElement element = row.gameObject.AddComponent<FBFriendListElement>();
            element.background = row.gameObject.AddComponent<Image>();
            element.rank = RunUI.Label("Rank", row, string.Empty);
            element.avatar = RunUI.Picture("Avatar", row, "avatar_empty");
            element.name = RunUI.Label("Name", row, string.Empty);
            element.score = RunUI.Label("Score", row, string.Empty);
            element.rewardButton = RunUI.Button("RewardButton", row, "CLAIM", null);
            element.rewardButton.gameObject.SetActive(false);
            board.prefab = row.gameObject;
            templates.gameObject.SetActive(false);
        }

        private static GiftButtonView BuildGift(RectTransform parent)
        {
            Button button = RunUI.Button("GiftButton", parent, null, null);
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2(400f, -800f);
            GiftButtonView gift = button.gameObject.AddComponent<GiftButtonView>();
            gift.gift = button;
            button.onClick.AddListener(gift.GiveGift);
            gift.iconActive = RunUI.Picture("GiftIconActive", button.transform, "gift_open");
            gift.iconInActive = RunUI.Picture("GiftIconInactive", button.transform, "gift_closed");
            gift.shine = RunUI.Picture("GiftShine", button.transform, "shine");
            gift.freeText = RunUI.Label("GiftWaitLabel", button.transform, "FREE GIFT IN");
            gift.freeText.enabled = false;
            gift.giftCounter = RunUI.Label("GiftCounter", button.transform, string.Empty);
            gift.freeLabel = RunUI.Label("GiftFreeLabel", button.transform, "FREE GIFT!");
            return gift;
        }
    }
}
