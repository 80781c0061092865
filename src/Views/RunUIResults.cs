/*
 * Builds the run's results screen as one UI tree under the given canvas and hands each widget to
 * RunEndScreen, or to the board, fame bar and objective bar, through their fields. Build makes the
 * root and its components and lays out the fixed rows. It then calls the private builders for the
 * fame bar, doubler, friends board and gifts, and each of these adds children under the root and
 * hides what should start hidden. Only the objective bar's results anchor comes from here.
 */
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
        /// <summary>
        /// Returns the screen with every field set and its root inactive; the three LevelUI
        /// handlers become the bottom buttons' click actions, so ui and objectiveBar must be
        /// non-null.
        /// </summary>
        internal static RunEndScreen Build(RectTransform canvas, LevelUI ui, ObjectiveProgressBar objectiveBar)
        {
            RectTransform root = MapUi.Rect("RunEndScreen", canvas, Vector2.zero);
            // 1080 by 1920 covers a full portrait reference screen, so the root works as a
            // full-screen backdrop for the children placed by offsets from it.
            root.sizeDelta = new Vector2(1080f, 1920f);
            MapPlayerLeaderboardView board = root.gameObject.AddComponent<MapPlayerLeaderboardView>();
            FameBar fame = root.gameObject.AddComponent<FameBar>();
            RunEndScreen screen = root.gameObject.AddComponent<RunEndScreen>();
            screen.LeaderboardsObject = board;
            screen.fameBar = fame;
            // The two tints are only stored here; nothing in this file applies them.
            screen.winColor = new Color(1f, 0.75f, 0f, 1f);
            screen.loseColor = new Color(0.8f, 0.1f, 0.1f, 1f);

            // The camera is a component on a plain child rect, so it is shown and hidden together
            // with the results root.
            screen.playerCamera = MapUi.Rect("ResultsCamera", root, Vector2.zero).gameObject.AddComponent<Camera>();
            screen.topFilmLabel = MapUi.Label("ResultTitle", root, string.Empty, sized: false);
            screen.objectiveIconFrame = MapUi.Picture("ResultObjectiveFrame", root, "objective_frame");
            // The icon is a child of its frame, so moving or hiding the frame carries the icon
            // with it.
            screen.objectiveIcon = MapUi.Picture("ResultObjectiveIcon", screen.objectiveIconFrame.transform, "objective_run");
            screen.objectiveDescription = MapUi.Label("ResultObjective", root, string.Empty, sized: false);
            // The objective bar is not parented here; it only receives this rect, 450 above the
            // root, as its place on the results screen.
            objectiveBar.runEndPosition = MapUi.Rect("ResultObjectiveAnchor", root, new Vector2(0f, 450f));

            // The caption is kept in no field; only the number beside it, starting at "0", is
            // reachable through scoreText.
            MapUi.Label("ScoreLabel", root, "SCORE", sized: false);
            screen.scoreText = MapUi.Label("ScoreText", root, "0", sized: false);
            screen.newHighScore = MapUi.Rect("NewHighScore", root, new Vector2(0f, 200f));
            MapUi.Label("NewHighScoreLabel", screen.newHighScore, "NEW HIGH SCORE!", sized: false);
            // The banner and its label start hidden, so a run without a new record shows nothing
            // there.
            screen.newHighScore.gameObject.SetActive(false);
            MapUi.Label("CoinsLabel", root, "COINS", sized: false);
            screen.currencyText = MapUi.Label("CoinsText", root, "0", sized: false);

            BuildFameBar(fame, root);
            BuildDoubler(screen, root);
            BuildBoard(board, root);
            screen.giftButton = BuildGift(root);

            screen.continueButton = MapUi.Button("ContinueButton", root, "CONTINUE", ui.ButtonContinue, art: "button", sized: false);
            screen.tryAgainButton = MapUi.Button("TryAgainButton", root, "TRY AGAIN", ui.ButtonRestart, art: "button", sized: false);
            screen.backToMapButton = MapUi.Button("BackToMapButton", root, "MAP", ui.ButtonBackToMenu, art: "button", sized: false);
            // The mask is added after every other child, and Unity UI draws later siblings on top,
            // so it covers the whole screen; the tutorial gift is built inside it before it is
            // hidden, so that gift only ever shows with the mask.
            screen.tutorialMask = MapUi.Picture("ResultsTutorialMask", root, "tutorial_mask").gameObject;
            BuildTutorialGift(screen.tutorialMask.transform);
            screen.tutorialMask.SetActive(false);

            // Hiding the root comes last, once every field above is set.
            root.gameObject.SetActive(false);
            return screen;
        }

        private static void BuildFameBar(FameBar fame, RectTransform parent)
        {
            RectTransform root = MapUi.Rect("FameBar", parent, new Vector2(0f, -150f));
            MapFameBar.Fill(fame, root, "Fame", false);
        }

        /// <summary>
        /// The permanent coin doubler offer: the "double up" button opens the buy dialog.
        /// </summary>
        private static void BuildDoubler(RunEndScreen screen, RectTransform parent)
        {
            // The button is made with no caption and then gets a separate DOUBLE UP label and a
            // tick as children, so each can be shown or hidden alone; the tick starts hidden.
            screen.doubleUpButton = MapUi.Button("DoubleUpButton", parent, null, screen.ButtonDoubleUp, art: "button", sized: false);
            screen.doubleUpLabel = MapUi.Label("DoubleUpLabel", screen.doubleUpButton.transform, "DOUBLE UP", sized: false);
            screen.tick = MapUi.Picture("DoubleUpTick", screen.doubleUpButton.transform, "tick");
            screen.tick.gameObject.SetActive(false);

            // The dialog sits inside a full-size 1080 by 1920 rect, so when shown it covers the
            // results screen; buyPermaDoublerScreen is that outer layer and buyDoublerDialog the
            // box inside it.
            RectTransform dialogScreen = MapUi.Rect("BuyDoublerScreen", parent, Vector2.zero);
            dialogScreen.sizeDelta = new Vector2(1080f, 1920f);
            screen.buyPermaDoublerScreen = dialogScreen.gameObject;
            RectTransform dialog = MapUi.Rect("BuyDoublerDialog", dialogScreen, Vector2.zero);
            screen.buyDoublerDialog = dialog.gameObject;
            screen.permaDoublerMessage = MapUi.Label("DoublerMessage", dialog, string.Empty, sized: false);
            Button buy = MapUi.Button("BuyDoublerButton", dialog, null, screen.ButtonBuyPermaDoubler, art: "button", sized: false);
            screen.permaDoublerPrice = MapUi.Label("DoublerPrice", buy.transform, string.Empty, sized: false);
            GameObject dialogObject = dialogScreen.gameObject;
            // The lambda captures dialogObject, the outer full-screen layer, so CLOSE hides the
            // whole overlay and not just the box; the overlay then starts hidden.
            MapUi.Button("CloseDoublerButton", dialog, "CLOSE", () => dialogObject.SetActive(false), art: "button", sized: false);
            dialogObject.SetActive(false);
        }

        /// <summary>
        /// The level's friends board: the list (shown when signed in) or the connect button, and a row template
        /// kept under an inactive holder, whose copies the board fills.
        /// </summary>
        private static void BuildBoard(MapPlayerLeaderboardView board, RectTransform parent)
        {
            RectTransform panel = MapUi.Rect("LeaderboardPanel", parent, new Vector2(0f, -500f));
            panel.sizeDelta = new Vector2(1000f, 730f);
            // The expand script sits on the panel it controls; its arrow is a picture and its
            // ButtonPlay an empty footer rect 270 below the panel's centre.
            LeaderboardsExpandScript expand = panel.gameObject.AddComponent<LeaderboardsExpandScript>();
            expand.LeaderboardsRect = panel.gameObject;
            expand.Arrow = MapUi.Picture("LeaderboardArrow", panel, "arrow_up").gameObject;
            expand.ButtonPlay = MapUi.Rect("LeaderboardFooter", panel, new Vector2(0f, -270f)).gameObject;
            RectTransform view = MapUi.Rect("LeaderboardView", panel, Vector2.zero);
            // The template holder hangs off the screen root, not the panel, and is hidden, so the
            // row template built into it never shows itself.
            RectTransform templates = MapUi.Rect("LeaderboardTemplates", parent, Vector2.zero);
            templates.gameObject.SetActive(false);
            MapBoards.LevelBoardList(board, panel.gameObject, view, "Leaderboard", templates, "FacebookConnect", parent);
            // Turning the reward button off on the template means every row copied from it starts
            // without one, since a copy keeps its parts' active state.
            board.prefab.GetComponent<FBFriendListElement>().rewardButton.gameObject.SetActive(false);
            // GetComponentInChildren returns the first Text found under the connect button, taken
            // here as its caption; the button and then the whole panel start hidden.
            board.fbConnectButton.GetComponentInChildren<Text>().text = "CONNECT";
            board.fbConnectButton.SetActive(false);
            panel.gameObject.SetActive(false);
        }

        private static GiftButtonView BuildGift(RectTransform parent)
        {
            Image active, inactive, shine;
            Button button = GiftButton("Gift", parent, out active, out inactive, out shine);
            GiftButtonView gift = button.gameObject.AddComponent<GiftButtonView>();
            gift.gift = button;
            button.onClick.AddListener(gift.GiveGift);
            gift.iconActive = active;
            gift.iconInActive = inactive;
            gift.shine = shine;
            gift.freeText = MapUi.Label("GiftWaitLabel", button.transform, "FREE GIFT IN", sized: false);
            // Only the Text component is disabled, so the wait caption's object stays active;
            // giftCounter starts empty and the FREE GIFT! label stays on.
            gift.freeText.enabled = false;
            gift.giftCounter = MapUi.Label("GiftCounter", button.transform, string.Empty, sized: false);
            gift.freeLabel = MapUi.Label("GiftFreeLabel", button.transform, "FREE GIFT!", sized: false);
            return gift;
        }

        /// <summary>
        /// The tutorial mask's gift: level 1's first results point at it in place of the timed gift; it pays at once.
        /// </summary>
        private static void BuildTutorialGift(Transform mask)
        {
            Image active, inactive, shine;
            Button button = GiftButton("TutorialGift", mask, out active, out inactive, out shine);
            // Same button layout as the timed gift, but with GiftButtonTutorial and no wait
            // caption: its only label is the fixed FREE GIFT! text, stored in giftCounter.
            GiftButtonTutorial gift = button.gameObject.AddComponent<GiftButtonTutorial>();
            gift.gift = button;
            button.onClick.AddListener(gift.GiveGift);
            gift.iconActive = active;
            gift.iconInActive = inactive;
            gift.shine = shine;
            gift.giftCounter = MapUi.Label("TutorialGiftLabel", button.transform, "FREE GIFT!", sized: false);
        }

        /// <summary>A gift button at the lower right with its open and closed icons and its shine.</summary>
        private static Button GiftButton(string name, Transform parent, out Image active, out Image inactive, out Image shine)
        {
            Button button = MapUi.Button(name + "Button", parent, null, art: "button", sized: false);
            // Both callers get the same anchored position, so the tutorial gift inside the mask
            // lands where the timed gift is.
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2(400f, -800f);
            // The pictures are children of the button named from the prefix; for example "Gift"
            // gives GiftIconActive, GiftIconInactive and GiftShine.
            active = MapUi.Picture(name + "IconActive", button.transform, "gift_open");
            inactive = MapUi.Picture(name + "IconInactive", button.transform, "gift_closed");
            shine = MapUi.Picture(name + "Shine", button.transform, "shine");
            return button;
        }
    }
}
