namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// The run scene's UI canvas: LevelUI with the HUD (pause button, objective bar), the count-down, tips, the
    /// tutorial hints, the pause and revive screens, the results (RunUIResults), the white flash and the screen lock;
    /// then the fan tweet canvas. What LevelUI shows by state is built hidden: the views among it are injected when
    /// first shown (the pause screen needs its services only once awake; the results are registered by LevelUI).
    /// Also the small UI builders the run scene shares.
    /// </summary>
    internal static class RunUI
    {
        internal static void Build()
        {
            RectTransform canvas = Canvas("LevelCanvas");
            LevelUI ui = canvas.gameObject.AddComponent<LevelUI>();
            ui.carIcon = Art("icon_fame");
            ui.costumeIcon = Art("icon_costume");
            ui.doubleIcon = Art("icon_double");
            ui.magnetIcon = Art("icon_magnet");
            ui.shoesIcon = Art("icon_shoes");

            RectTransform hud = Rect("HUD", canvas, Vector2.zero);
            ui.pauseButton = Button("PauseButton", hud, "PAUSE", ui.ButtonPause).gameObject;
            ui.pauseButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(440f, 860f);
            ui.pauseButton.SetActive(false);
            RectTransform hudAnchor = Rect("HudObjectiveAnchor", hud, new Vector2(0f, 820f));
            ObjectiveProgressBar objectiveBar = BuildObjectiveBar(hudAnchor);
            ui.objectiveProgressBar = objectiveBar;

            ui.countDownText = Label("CountDownText", canvas, "3");
            ui.countDownText.gameObject.SetActive(false);
            BuildTips(canvas);
            BuildTutorial(canvas);
            ui.pauseScreen = BuildPause(canvas, ui);
            ui.reviveScreen = BuildRevive(canvas, ui, objectiveBar);
            ui.runEndScreen = RunUIResults.Build(canvas, ui, objectiveBar);

            RectTransform flash = Rect("WhiteFlash", canvas, Vector2.zero);
            flash.sizeDelta = new Vector2(1080f, 1920f);
            ui.whiteFlash = new ColorFader { rootPanel = flash, image = Picture("WhiteFlashImage", flash, "white") };
            flash.gameObject.SetActive(false);
            ui.screenLock = Picture("ScreenLock", canvas, "blocker").gameObject;
            ui.screenLock.SetActive(false);

            BuildTweets();
        }

        private static ObjectiveProgressBar BuildObjectiveBar(RectTransform hudAnchor)
        {
            RectTransform root = Rect("ObjectiveBar", hudAnchor, Vector2.zero);
            ObjectiveProgressBar bar = root.gameObject.AddComponent<ObjectiveProgressBar>();
            bar.selfRectTransform = root;
            bar.hudPosition = hudAnchor;
            bar.collect = Art("objective_collect");
            bar.jump = Art("objective_jump");
            bar.run = Art("objective_run");
            bar.slide = Art("objective_slide");
            bar.multiplier = Art("objective_multiplier");
            bar.paparazzi = Art("objective_paparazzi");
            bar.photos = Art("objective_photos");
            bar.powerBubblegum = Art("objective_bubblegum");
            bar.powerCostume = Art("objective_costume");
            bar.powerMagnet = Art("objective_magnet");
            bar.powerRocket = Art("objective_rocket");
            bar.powerFame = Art("objective_fame");
            bar.powerStarDouble = Art("objective_double");
            bar.powerupCoinCostume = Art("objective_coin_costume");
            bar.powerupCoinBubblegum = Art("objective_coin_bubblegum");
            bar.powerupCoinMagnet = Art("objective_coin_magnet");
            bar.powerupCoinRocket = Art("objective_coin_rocket");
            bar.powerupCoinFame = Art("objective_coin_fame");
            bar.powerupCoinStarDouble = Art("objective_coin_double");
            bar.duration = Art("objective_duration");
            bar.powerAll = Art("objective_all");
            bar.win = new Color(1f, 0.75f, 0f, 1f);
            bar.lose = new Color(0.8f, 0.1f, 0.1f, 1f);

            bar.objectiveIcon = Picture("ObjectiveIcon", root, "objective_run");
            bar.objectiveIcon.gameObject.SetActive(false);
            bar.milestones = new ObjectiveStar[3];
            for (int i = 0; i < 3; i++)
            {
                bar.milestones[i] = Star(i + 1, root);
            }
            bar.panelProgress = Rect("ObjectiveProgressPanel", root, new Vector2(0f, -100f));
            bar.progress = Label("ObjectiveProgress", bar.panelProgress, string.Empty);
            bar.progress.gameObject.AddComponent<Shadow>();
            bar.progress.gameObject.SetActive(false);

            bar.starReached = Rect("StarReached", root, new Vector2(0f, -250f));
            Label("StarReachedLabel", bar.starReached, "STAR REACHED!");
            bar.starReached.gameObject.SetActive(false);

            bar.banner = Rect("ObjectiveBanner", root, new Vector2(0f, -600f));
            bar.bannerObjectiveIcon = Picture("BannerObjectiveIcon", bar.banner, "objective_run");
            bar.description = Label("BannerDescription", bar.banner, string.Empty);
            // The objective bar wires its own "got it" listener (ObjectiveProgressBar.Subscribe).
            bar.gotItButton = Button("GotItButton", bar.banner, "GOT IT!", null);
            bar.gotItButton.gameObject.SetActive(false);
            bar.banner.gameObject.SetActive(false);
            return bar;
        }

        private static ObjectiveStar Star(int number, RectTransform parent)
        {
            RectTransform root = Rect("ObjectiveStar" + number, parent, new Vector2(-200f + 160f * (number - 1), 0f));
            ObjectiveStar star = root.gameObject.AddComponent<ObjectiveStar>();
            star.selfTransform = root;
            star.mask = Rect("StarMask" + number, root, Vector2.zero);
            star.mask.sizeDelta = new Vector2(0f, ObjectiveStar.MAX_WIDTH);
            Picture("StarFill" + number, star.mask, "star_full");
            star.glow = Picture("StarGlow" + number, root, "star_glow").rectTransform;
            GameObject sfx = new GameObject("StarSparkle" + number);
            sfx.transform.SetParent(root, false);
            star.sfx = sfx.AddComponent<ParticleSystem>();
            star.easeType = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
            return star;
        }

        private static void BuildTips(RectTransform canvas)
        {
            RectTransform root = Rect("LevelTips", canvas, new Vector2(0f, 450f));
            LevelTipsView tips = root.gameObject.AddComponent<LevelTipsView>();
            tips.wrapper = Rect("TipWrapper", root, Vector2.zero);
            tips.tipBanner = Picture("TipBanner", tips.wrapper, "tip_banner").rectTransform;
            tips.tipText = Label("TipText", tips.wrapper, string.Empty);
            tips.showCurve = AnimationCurve.EaseInOut(0f, 0f, 0.3f, 1f);
        }

        /// <summary>
        /// The swipe hints of the tutorial level (TutorialUI hides the panel on Awake; the tips go through LevelTips).
        /// </summary>
        private static void BuildTutorial(RectTransform canvas)
        {
            RectTransform root = Rect("TutorialUI", canvas, Vector2.zero);
            TutorialUI tutorial = root.gameObject.AddComponent<TutorialUI>();
            RectTransform panel = Rect("TutorialPanel", root, Vector2.zero);
            tutorial.tutorialPanel = new TutorialPanel
            {
                rootPanel = panel,
                left = Picture("TutorialArrowLeft", panel, "arrow_left"),
                right = Picture("TutorialArrowRight", panel, "arrow_right"),
                up = Picture("TutorialArrowUp", panel, "arrow_up"),
                down = Picture("TutorialArrowDown", panel, "arrow_down"),
                leftPos = Rect("TutorialLeftPos", panel, new Vector2(-300f, -300f)),
                rightPos = Rect("TutorialRightPos", panel, new Vector2(300f, -300f)),
                upPos = Rect("TutorialUpPos", panel, new Vector2(0f, 0f)),
                downPos = Rect("TutorialDownPos", panel, new Vector2(0f, -600f)),
                hand = Picture("TutorialHand", panel, "hand"),
                banner = Rect("TutorialBanner", panel, new Vector2(0f, 300f)),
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
            tutorial.tutorialPanel.message = Label("TutorialMessage", tutorial.tutorialPanel.banner, "FOLLOW THE HAND");
        }

        private static PauseScreen BuildPause(RectTransform canvas, LevelUI ui)
        {
            RectTransform root = Rect("PauseScreen", canvas, Vector2.zero);
            root.sizeDelta = new Vector2(1080f, 1920f);
            PauseScreen pause = root.gameObject.AddComponent<PauseScreen>();
            Label("PausedLabel", root, "PAUSED");
            Button("ResumeButton", root, "RESUME", ui.ButtonResume);
            Button("MenuButton", root, "MAP", ui.ButtonBackToMenu);
            root.gameObject.SetActive(false);
            return pause;
        }

        private static ReviveScreen BuildRevive(RectTransform canvas, LevelUI ui, ObjectiveProgressBar objectiveBar)
        {
            RectTransform root = Rect("ReviveScreen", canvas, Vector2.zero);
            root.sizeDelta = new Vector2(1080f, 1920f);
            ReviveScreen revive = root.gameObject.AddComponent<ReviveScreen>();
            Label("ReviveTitle", root, "DON'T GIVE UP!");
            objectiveBar.revivePosition = Rect("ReviveObjectiveAnchor", root, new Vector2(0f, 500f));
            revive.bannerMessage = Label("ReviveBanner", root, string.Empty);
            revive.shine = Picture("ReviveShine", root, "shine").rectTransform;
            revive.counter = Label("ReviveCounter", root, string.Empty);
            revive.bar = Rect("ReviveBar", root, new Vector2(0f, -100f));
            revive.progress = Picture("ReviveProgress", revive.bar, "revive_bar");
            revive.reviveButton = Button("ReviveButton", root, "REVIVE", ui.ButtonRevive);
            revive.revivePrice = Label("RevivePrice", revive.reviveButton.transform, "1");
            Picture("RevivePriceIcon", revive.reviveButton.transform, "icon_edgar");
            revive.videoReward = Button("ReviveVideoButton", root, "FREE REVIVE", ui.ButtonReviveVideo).GetComponent<RectTransform>();
            revive.videoReward.anchoredPosition = new Vector2(186f, -286f);
            Button("SkipButton", root, "NO THANKS", revive.SkipRevive).GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -500f);
            revive.hardCurrencyCountText = Label("HardCurrencyCount", root, "0");
            revive.pulseCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.1f), new Keyframe(1f, 1f));
            root.gameObject.SetActive(false);
            return revive;
        }

        /// <summary>
        /// The fan tweets, which slide in beside the runner when a fan is collected.
        /// </summary>
        private static void BuildTweets()
        {
            RectTransform canvas = Canvas("TweetCanvas");
            TweetCanvas tweets = canvas.gameObject.AddComponent<TweetCanvas>();
            tweets.stacheAvatar = Art("avatar_stache");
            tweets.teenAvatar = Art("avatar_teen");
            tweets.hipsterAvatar = Art("avatar_hipster");
            tweets.leftTwitterPanel = Tweet("Left", canvas, -1f);
            tweets.rightTwitterPanel = Tweet("Right", canvas, 1f);
        }

        private static TwitterPanel Tweet(string side, RectTransform canvas, float sign)
        {
            RectTransform hidden = Rect(side + "TweetHidden", canvas, new Vector2(sign * 900f, 300f));
            RectTransform shown = Rect(side + "TweetShown", canvas, new Vector2(sign * 300f, 300f));
            RectTransform panel = Rect(side + "Tweet", canvas, hidden.anchoredPosition);
            TwitterPanel tweet = new TwitterPanel
            {
                element = new Panel { rootPanel = panel },
                inactiveAnchore = hidden,
                activeAnchore = shown,
                activateSpeed = 3000f,
                deactivateSpeed = 3000f,
                duration = 2f,
                avatar = Picture(side + "TweetAvatar", panel, "avatar_teen"),
                userText = Label(side + "TweetUser", panel, "Your #1 fan"),
                contentText = Label(side + "TweetText", panel, string.Empty)
            };
            panel.gameObject.SetActive(false);
            return tweet;
        }

        /// <summary>A root UI canvas of the reference size.</summary>
        internal static RectTransform Canvas(string name)
        {
            GameObject root = new GameObject(name, typeof(RectTransform));
            root.AddComponent<Canvas>();
            RectTransform rect = root.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(1080f, 1920f);
            return rect;
        }

        internal static RectTransform Rect(string name, Transform parent, Vector2 position)
        {
            GameObject node = new GameObject(name, typeof(RectTransform));
            RectTransform rect = node.GetComponent<RectTransform>();
            rect.SetParent(parent, false);
            rect.anchoredPosition = position;
            return rect;
        }

        internal static Text Label(string name, Transform parent, string text)
        {
            Text label = Rect(name, parent, Vector2.zero).gameObject.AddComponent<Text>();
            label.text = text;
            return label;
        }

        internal static Image Picture(string name, Transform parent, string art)
        {
            Image image = Rect(name, parent, Vector2.zero).gameObject.AddComponent<Image>();
            image.sprite = Art(art);
            return image;
        }

        /// <summary>A button with its caption as the child "NAME-without-Button" + "Label" (PauseButton: PauseLabel).</summary>
        internal static Button Button(string name, Transform parent, string caption, UnityAction onClick)
        {
            RectTransform rect = Rect(name, parent, Vector2.zero);
            rect.gameObject.AddComponent<Image>().sprite = Art("button");
            Button button = rect.gameObject.AddComponent<Button>();
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            if (caption != null)
            {
                string stem = name.EndsWith("Button") ? name.Substring(0, name.Length - "Button".Length) : name;
                Label(stem + "Label", rect, caption);
            }
            return button;
        }

        /// <summary>Blank placeholder art with a name.</summary>
        internal static Sprite Art(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0f, 0f, 1f, 1f), Vector2.zero);
            sprite.name = name;
            return sprite;
        }
    }
}
