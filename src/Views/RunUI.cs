/*
 * Builds the run scene's UI in code around one LevelUI on the level canvas. Each sub-view goes
 * into a LevelUI field, and most buttons go to LevelUI handlers. Build works top-down: HUD,
 * count-down, tips, tutorial, pause, revive and results, then the flash and screen lock, which are
 * added last so they draw above the rest. The tweet canvas is a separate root built at the end.
 * The objective bar is built first because the revive and results builders need it, and the revive
 * builder hands it a second anchor. Almost every part is deactivated right after it is built.
 */
namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The run scene's UI canvas: LevelUI with the HUD (pause button, objective bar, power-up bar), the count-down,
    /// tips, the tutorial hints, the pause and revive screens, the results (RunUIResults), the white flash and the
    /// screen lock; then the fan tweet canvas. What LevelUI shows by state is built hidden: the views among it are
    /// injected when first shown (the pause screen needs its services only once awake; the results are registered by
    /// LevelUI).
    /// </summary>
    internal static class RunUI
    {
        internal static void Build()
        {
            RectTransform canvas = MapUi.Canvas("LevelCanvas");
            LevelUI ui = canvas.gameObject.AddComponent<LevelUI>();
            // Each power-up icon is a sprite loaded by name and stored on LevelUI.
            ui.carIcon = MapUi.Art("icon_fame");
            ui.costumeIcon = MapUi.Art("icon_costume");
            ui.doubleIcon = MapUi.Art("icon_double");
            ui.magnetIcon = MapUi.Art("icon_magnet");
            ui.shoesIcon = MapUi.Art("icon_shoes");

            RectTransform hud = MapUi.Rect("HUD", canvas, Vector2.zero);
            ui.pauseButton = MapUi.Button("PauseButton", hud, "PAUSE", ui.ButtonPause, art: "button", sized: false).gameObject;
            // The pause button is placed at (440, 860) and starts hidden.
            ui.pauseButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(440f, 860f);
            ui.pauseButton.SetActive(false);
            // The anchor stays in the HUD and becomes the bar's hudPosition, and the bar is built
            // as its child at zero offset.
            RectTransform hudAnchor = MapUi.Rect("HudObjectiveAnchor", hud, new Vector2(0f, 820f));
            ObjectiveProgressBar objectiveBar = BuildObjectiveBar(hudAnchor);
            ui.objectiveProgressBar = objectiveBar;
            // PowerupBar is returned as a plain object and stored on LevelUI.
            ui.powerupBar = BuildPowerupBar(hud);

            // The count-down text starts reading 3 and hidden.
            ui.countDownText = MapUi.Label("CountDownText", canvas, "3", sized: false);
            ui.countDownText.gameObject.SetActive(false);
            BuildTips(canvas);
            BuildTutorial(canvas);
            // The pause and revive builders return their components while leaving their roots
            // inactive.
            ui.pauseScreen = BuildPause(canvas, ui);
            ui.reviveScreen = BuildRevive(canvas, ui, objectiveBar);
            // The results screen receives the same objective bar as the revive screen.
            ui.runEndScreen = RunUIResults.Build(canvas, ui, objectiveBar);

            RectTransform flash = MapUi.Rect("WhiteFlash", canvas, Vector2.zero);
            // The flash covers 1080 by 1920. ColorFader is a plain object that holds the panel and
            // its image.
            flash.sizeDelta = new Vector2(1080f, 1920f);
            ui.whiteFlash = new ColorFader { rootPanel = flash, image = MapUi.Picture("WhiteFlashImage", flash, "white") };
            flash.gameObject.SetActive(false);
            // The screen lock is a picture built after the flash and before the tweets, and it
            // starts hidden.
            ui.screenLock = MapUi.Picture("ScreenLock", canvas, "blocker").gameObject;
            ui.screenLock.SetActive(false);

            // The tweets get their own canvas instead of the level canvas.
            BuildTweets();
        }

        private static ObjectiveProgressBar BuildObjectiveBar(RectTransform hudAnchor)
        {
            RectTransform root = MapUi.Rect("ObjectiveBar", hudAnchor, Vector2.zero);
            ObjectiveProgressBar bar = root.gameObject.AddComponent<ObjectiveProgressBar>();
            bar.selfRectTransform = root;
            bar.hudPosition = hudAnchor;
            // One sprite for each objective and power-up kind, all loaded by name into fields on
            // the bar.
            bar.collect = MapUi.Art("objective_collect");
            bar.jump = MapUi.Art("objective_jump");
            bar.run = MapUi.Art("objective_run");
            bar.slide = MapUi.Art("objective_slide");
            bar.multiplier = MapUi.Art("objective_multiplier");
            bar.paparazzi = MapUi.Art("objective_paparazzi");
            bar.photos = MapUi.Art("objective_photos");
            bar.powerBubblegum = MapUi.Art("objective_bubblegum");
            bar.powerCostume = MapUi.Art("objective_costume");
            bar.powerMagnet = MapUi.Art("objective_magnet");
            bar.powerRocket = MapUi.Art("objective_rocket");
            bar.powerFame = MapUi.Art("objective_fame");
            bar.powerStarDouble = MapUi.Art("objective_double");
            bar.powerupCoinCostume = MapUi.Art("objective_coin_costume");
            bar.powerupCoinBubblegum = MapUi.Art("objective_coin_bubblegum");
            bar.powerupCoinMagnet = MapUi.Art("objective_coin_magnet");
            bar.powerupCoinRocket = MapUi.Art("objective_coin_rocket");
            bar.powerupCoinFame = MapUi.Art("objective_coin_fame");
            bar.powerupCoinStarDouble = MapUi.Art("objective_coin_double");
            bar.duration = MapUi.Art("objective_duration");
            bar.powerAll = MapUi.Art("objective_all");
            // Win uses amber (1, 0.75, 0) and lose uses a dark red, both fully opaque.
            bar.win = new Color(1f, 0.75f, 0f, 1f);
            bar.lose = new Color(0.8f, 0.1f, 0.1f, 1f);

            bar.objectiveIcon = MapUi.Picture("ObjectiveIcon", root, "objective_run");
            bar.objectiveIcon.gameObject.SetActive(false);
            // Three milestones in order. Star numbers them from 1, so milestones[0] is
            // ObjectiveStar1.
            bar.milestones = new ObjectiveStar[3];
            for (int i = 0; i < 3; i++)
            {
                bar.milestones[i] = Star(i + 1, root);
            }
            // Under the bar root, the progress text sits 100 below, the star-reached label 250
            // below and the banner 600 below, and each is hidden as it is built.
            bar.panelProgress = MapUi.Rect("ObjectiveProgressPanel", root, new Vector2(0f, -100f));
            bar.progress = MapUi.Label("ObjectiveProgress", bar.panelProgress, string.Empty, sized: false);
            bar.progress.gameObject.AddComponent<Shadow>();
            bar.progress.gameObject.SetActive(false);

            bar.starReached = MapUi.Rect("StarReached", root, new Vector2(0f, -250f));
            MapUi.Label("StarReachedLabel", bar.starReached, "STAR REACHED!", sized: false);
            bar.starReached.gameObject.SetActive(false);

            bar.banner = MapUi.Rect("ObjectiveBanner", root, new Vector2(0f, -600f));
            bar.bannerObjectiveIcon = MapUi.Picture("BannerObjectiveIcon", bar.banner, "objective_run");
            bar.description = MapUi.Label("BannerDescription", bar.banner, string.Empty, sized: false);
            // The objective bar wires its own "got it" listener (ObjectiveProgressBar.Subscribe).
            bar.gotItButton = MapUi.Button("GotItButton", bar.banner, "GOT IT!", art: "button", sized: false);
            bar.gotItButton.gameObject.SetActive(false);
            bar.banner.gameObject.SetActive(false);
            return bar;
        }

        /// <summary>
        /// The running power-up's icon, its shine and a bar 320 wide that empties over the power-up's time; built
        /// hidden. Its root is an empty text, so the host lists the bar while it shows.
        /// </summary>
        private static PowerupBar BuildPowerupBar(RectTransform hud)
        {
            // The root is a text label with an empty string, and the shine, icon and fill are its
            // children.
            RectTransform root = MapUi.Label("PowerupBar", hud, string.Empty, sized: false).rectTransform;
            root.anchoredPosition = new Vector2(0f, 640f);
            PowerupBar powerupBar = new PowerupBar
            {
                rootPanel = root,
                shine = MapUi.Picture("PowerupShine", root, "shine").rectTransform,
                icon = MapUi.Picture("PowerupIcon", root),
                bar = MapUi.Picture("PowerupBarFill", root, "powerup_bar").rectTransform
            };
            // The fill starts at PowerupBar.BarWidth wide and 40 high.
            powerupBar.bar.sizeDelta = new Vector2(PowerupBar.BarWidth, 40f);
            root.gameObject.SetActive(false);
            return powerupBar;
        }

        private static ObjectiveStar Star(int number, RectTransform parent)
        {
            // Stars are spaced 160 apart starting at -200: star 1 at x=-200, star 2 at -40 and
            // star 3 at 120.
            RectTransform root = MapUi.Rect("ObjectiveStar" + number, parent, new Vector2(-200f + 160f * (number - 1), 0f));
            ObjectiveStar star = root.gameObject.AddComponent<ObjectiveStar>();
            star.selfTransform = root;
            star.mask = MapUi.Rect("StarMask" + number, root, Vector2.zero);
            // The mask starts with zero width, and its height is set to ObjectiveStar.MAX_WIDTH.
            star.mask.sizeDelta = new Vector2(0f, ObjectiveStar.MAX_WIDTH);
            MapUi.Picture("StarFill" + number, star.mask, "star_full");
            star.glow = MapUi.Picture("StarGlow" + number, root, "star_glow").rectTransform;
            GameObject sfx = new GameObject("StarSparkle" + number);
            sfx.transform.SetParent(root, false);
            // The ParticleSystem is added to a bare child object and keeps its default settings.
            star.sfx = sfx.AddComponent<ParticleSystem>();
            // The ease goes from 0 to 1 over one unit of time, with flat tangents at both ends.
            star.easeType = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
            return star;
        }

        private static void BuildTips(RectTransform canvas)
        {
            // The tips sit at (0, 450). No reference to the tips view is returned or stored on
            // LevelUI.
            RectTransform root = MapUi.Rect("LevelTips", canvas, new Vector2(0f, 450f));
            LevelTipsView tips = root.gameObject.AddComponent<LevelTipsView>();
            tips.wrapper = MapUi.Rect("TipWrapper", root, Vector2.zero);
            tips.tipBanner = MapUi.Picture("TipBanner", tips.wrapper, "tip_banner").rectTransform;
            tips.tipText = MapUi.Label("TipText", tips.wrapper, string.Empty, sized: false);
            // The show curve eases from 0 to 1 over 0.3 units of time.
            tips.showCurve = AnimationCurve.EaseInOut(0f, 0f, 0.3f, 1f);
        }

        /// <summary>
        /// The swipe hints of the tutorial level (TutorialUI hides the panel on Awake; the tips go through LevelTips).
        /// </summary>
        private static void BuildTutorial(RectTransform canvas)
        {
            RectTransform root = MapUi.Rect("TutorialUI", canvas, Vector2.zero);
            TutorialUI tutorial = root.gameObject.AddComponent<TutorialUI>();
            RectTransform panel = MapUi.Rect("TutorialPanel", root, Vector2.zero);
            // TutorialPanel is a plain object. The arrow targets are left (-300, -300), right
            // (300, -300), up at (0, 0) and down (0, -600). Each text except the intro carries one
            // {0} placeholder, and the banner lasts 3.
            tutorial.tutorialPanel = new TutorialPanel
            {
                rootPanel = panel,
                left = MapUi.Picture("TutorialArrowLeft", panel, "arrow_left"),
                right = MapUi.Picture("TutorialArrowRight", panel, "arrow_right"),
                up = MapUi.Picture("TutorialArrowUp", panel, "arrow_up"),
                down = MapUi.Picture("TutorialArrowDown", panel, "arrow_down"),
                leftPos = MapUi.Rect("TutorialLeftPos", panel, new Vector2(-300f, -300f)),
                rightPos = MapUi.Rect("TutorialRightPos", panel, new Vector2(300f, -300f)),
                upPos = MapUi.Rect("TutorialUpPos", panel, new Vector2(0f, 0f)),
                downPos = MapUi.Rect("TutorialDownPos", panel, new Vector2(0f, -600f)),
                hand = MapUi.Picture("TutorialHand", panel, "hand"),
                banner = MapUi.Rect("TutorialBanner", panel, new Vector2(0f, 300f)),
                introText = "You're a star now! Keep running and grab the coins!",
                leftText = "Swipe {0} to change lanes!",
                rightText = "Swipe {0} to change lanes!",
                jumpText = "Swipe up to {0}!",
                jumpAgainText = "{0} again!",
                rollText = "Swipe down to {0}!",
                rollAgainText = "{0} again!",
                fanText = "Run into your {0} to boost your fame!",
                bannerDuration = 3f
            };
            // The message is added after the initializer, because its parent is the banner rect
            // created inside it.
            tutorial.tutorialPanel.message = MapUi.Label("TutorialMessage", tutorial.tutorialPanel.banner, "FOLLOW THE HAND", sized: false);
        }

        private static PauseScreen BuildPause(RectTransform canvas, LevelUI ui)
        {
            RectTransform root = MapUi.Rect("PauseScreen", canvas, Vector2.zero);
            root.sizeDelta = new Vector2(1080f, 1920f);
            // PauseScreen receives only its root. Resume and map go to LevelUI handlers.
            PauseScreen pause = root.gameObject.AddComponent<PauseScreen>();
            MapUi.Label("PausedLabel", root, "PAUSED", sized: false);
            MapUi.Button("ResumeButton", root, "RESUME", ui.ButtonResume, art: "button", sized: false);
            MapUi.Button("MenuButton", root, "MAP", ui.ButtonBackToMenu, art: "button", sized: false);
            root.gameObject.SetActive(false);
            return pause;
        }

        private static ReviveScreen BuildRevive(RectTransform canvas, LevelUI ui, ObjectiveProgressBar objectiveBar)
        {
            RectTransform root = MapUi.Rect("ReviveScreen", canvas, Vector2.zero);
            root.sizeDelta = new Vector2(1080f, 1920f);
            ReviveScreen revive = root.gameObject.AddComponent<ReviveScreen>();
            MapUi.Label("ReviveTitle", root, "DON'T GIVE UP!", sized: false);
            // The revive screen holds the objective bar's second anchor at (0, 500); it is stored
            // on the bar, not on the screen.
            objectiveBar.revivePosition = MapUi.Rect("ReviveObjectiveAnchor", root, new Vector2(0f, 500f));
            revive.bannerMessage = MapUi.Label("ReviveBanner", root, string.Empty, sized: false);
            revive.shine = MapUi.Picture("ReviveShine", root, "shine").rectTransform;
            revive.counter = MapUi.Label("ReviveCounter", root, string.Empty, sized: false);
            revive.bar = MapUi.Rect("ReviveBar", root, new Vector2(0f, -100f));
            revive.progress = MapUi.Picture("ReviveProgress", revive.bar, "revive_bar");
            revive.reviveButton = MapUi.Button("ReviveButton", root, "REVIVE", ui.ButtonRevive, art: "button", sized: false);
            // The price label and Edgar icon are children of the revive button, and the price
            // starts at 1.
            revive.revivePrice = MapUi.Label("RevivePrice", revive.reviveButton.transform, "1", sized: false);
            MapUi.Picture("RevivePriceIcon", revive.reviveButton.transform, "icon_edgar");
            // The free revive button is offset to (186, -286), and the skip button below is offset
            // to (0, -500) and calls the revive screen itself.
            revive.videoReward = MapUi.Button("ReviveVideoButton", root, "FREE REVIVE", ui.ButtonReviveVideo, art: "button", sized: false).GetComponent<RectTransform>();
            revive.videoReward.anchoredPosition = new Vector2(186f, -286f);
            MapUi.Button("SkipButton", root, "NO THANKS", revive.SkipRevive, art: "button", sized: false).GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -500f);
            revive.hardCurrencyCountText = MapUi.Label("HardCurrencyCount", root, "0", sized: false);
            // The pulse rises from 1 to 1.1 at the midpoint and returns to 1 at the end.
            revive.pulseCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.1f), new Keyframe(1f, 1f));
            root.gameObject.SetActive(false);
            return revive;
        }

        /// <summary>
        /// The fan tweets, which slide in beside the runner when a fan is collected.
        /// </summary>
        private static void BuildTweets()
        {
            RectTransform canvas = MapUi.Canvas("TweetCanvas");
            // TweetCanvas gets one avatar sprite per tourist kind and one panel per side.
            TweetCanvas tweets = canvas.gameObject.AddComponent<TweetCanvas>();
            tweets.stacheAvatar = MapUi.Art("avatar_stache");
            tweets.teenAvatar = MapUi.Art("avatar_teen");
            tweets.hipsterAvatar = MapUi.Art("avatar_hipster");
            tweets.leftTwitterPanel = Tweet("Left", canvas, -1f);
            tweets.rightTwitterPanel = Tweet("Right", canvas, 1f);
        }

        private static TwitterPanel Tweet(string side, RectTransform canvas, float sign)
        {
            // The sign mirrors the side: left (-1) hides at x=-900 and shows at x=-300, and right
            // (+1) hides at 900 and shows at 300, both at y=300.
            RectTransform hidden = MapUi.Rect(side + "TweetHidden", canvas, new Vector2(sign * 900f, 300f));
            RectTransform shown = MapUi.Rect(side + "TweetShown", canvas, new Vector2(sign * 300f, 300f));
            // The panel starts at the hidden anchor's position, and the two anchors are stored as
            // the ends it moves between.
            RectTransform panel = MapUi.Rect(side + "Tweet", canvas, hidden.anchoredPosition);
            // TwitterPanel and Panel are plain objects. Both speeds are set to 3000 and the
            // duration to 2, and the avatar starts with the teen art.
            TwitterPanel tweet = new TwitterPanel
            {
                element = new Panel { rootPanel = panel },
                inactiveAnchore = hidden,
                activeAnchore = shown,
                activateSpeed = 3000f,
                deactivateSpeed = 3000f,
                duration = 2f,
                avatar = MapUi.Picture(side + "TweetAvatar", panel, "avatar_teen"),
                userText = MapUi.Label(side + "TweetUser", panel, "Your #1 fan", sized: false),
                contentText = MapUi.Label(side + "TweetText", panel, string.Empty, sized: false)
            };
            // The tweet panel stays inactive until it is shown.
            panel.gameObject.SetActive(false);
            return tweet;
        }
    }
}
