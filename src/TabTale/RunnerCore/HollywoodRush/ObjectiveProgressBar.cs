/*
 * Drives the objective widget of a level: a row of star milestones with fill bars, a progress
 * text, an objective icon and a banner describing the objective. Initialize resets the stars and
 * attaches handlers to game events. Those events move the widget between the HUD, revive and
 * run-end anchors and feed progress into each ObjectiveStar. Per-frame work goes through the
 * updater delegate, a chain that starts with an idle handler and to which the label, banner and
 * slow-down routines add and remove themselves. The objective banner either counts down on its own
 * or, on early levels, slows the game to a stop until the Got It button is pressed.
 */
using DarkTonic.MasterAudio;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class ObjectiveProgressBar : GameView
    {


        [Header("Sprite Assets")]
        public Sprite collect;
        public Sprite jump;
        public Sprite run;
        public Sprite slide;
        public Sprite multiplier;
        public Sprite paparazzi;
        public Sprite photos;
        public Sprite powerBubblegum;
        public Sprite powerCostume;
        public Sprite powerMagnet;
        public Sprite powerRocket;
        public Sprite powerFame;
        public Sprite powerStarDouble;
        public Sprite powerupCoinCostume;
        public Sprite powerupCoinBubblegum;
        public Sprite powerupCoinMagnet;
        public Sprite powerupCoinRocket;
        public Sprite powerupCoinFame;
        public Sprite powerupCoinStarDouble;
        public Sprite duration;
        public Sprite powerAll;

        /// <summary>
        /// Progress events number milestones from 1, so milestone n maps to milestones[n - 1].
        /// </summary>
        public ObjectiveStar[] milestones;
        /// <summary>
        /// Index of the star currently filling, set from the count of earned stars while that count
        /// is below 3.
        /// </summary>
        private int _currentStar = 0;

        public Text description;
        public Text progress;
        public Image objectiveIcon;
        public Image bannerObjectiveIcon;
        public string objectiveDescription;
        public RectTransform banner;
        float _bannerTimer;
        /// <summary>
        /// Index of the last earned star, or -1 before any; Reanimate replays stars 0 through this
        /// index.
        /// </summary>
        private int _lastStarReached = -1;

        public RectTransform starReached;
        public RectTransform runEndPosition;
        public RectTransform revivePosition;
        public RectTransform hudPosition;
        public RectTransform selfRectTransform;
        /// <summary>
        /// Chain of per-frame handlers run by Update; the idle handler is never removed, so
        /// detaching every added handler does not leave it null.
        /// </summary>
        public VoidDelegate updater;
        public Color win;
        public Color lose;
        /// <summary>
        /// Seconds the star-reached label stays up, counted in unscaled time and restored to 3 when
        /// the label hides.
        /// </summary>
        float _labelTimer = 3;
        public Button gotItButton;
        public RectTransform panelProgress;

        bool _noBanner = false;

        public ObjectiveStar currentStar
        {
            get { return milestones[_currentStar]; }
        }

        /// <summary>
        /// True once at least one star has been earned.
        /// </summary>
        public bool isStarAchieved
        {
            get { return _lastStarReached >= 0; }
        }

        Shadow[] _progressEffects;

        void Awake()
        {
            // GameView's own Awake still runs before this setup.
            base.Awake();
            updater = CoreEventManager.IdleVoid;
            Initialize();
        }

        public void Initialize()
        {
            _currentStar = 0;
            _lastStarReached = -1;
            updater = CoreEventManager.IdleVoid;
            for (int i = 0, l = milestones.Length; i < l; i++)
            {
                ObjectiveStar milestone = milestones[i];
                milestone.Deactivate();
            }
            banner.gameObject.SetActive(false);
            // Unsubscribing first keeps each handler attached once, however many times Initialize
            // is called.
            Unsubscribe();
            Subscribe();
        }

        string GetObjectiveDescription()
        {
            GameElementData findProgress = null;
            int value = 0;
            // Reads the objective progress from the level state; with no OBJECTIVE_PROGRESS entry,
            // value stays 0 and the one-star amount is shown.
            for (int i = 0, l = GameRuntime.Runtime.currentLevelState.progress.Count; i < l; i++)
            {
                GameElementData progress = GameRuntime.Runtime.currentLevelState.progress[i];
                if (progress.key == Objective.ProgressType.OBJECTIVE_PROGRESS.ToString())
                {
                    findProgress = progress;
                    break;
                }
            }
            if (findProgress != null)
            {
                value = findProgress.value;
            }



            ObjectiveDescription objectiveDesc = GameRuntime.Runtime.currentObjective.description;
            string description = objectiveDesc.description;

            // n to number and p to powerup type name.
            if (description.Contains("%n"))
            {
                // The separators contain no regex special characters, so Regex.Split matches them
                // literally.
                string[] splittedDescription = Regex.Split(description, "%n");
                // The number shown is the amount for the next star. With amounts 10, 20 and 30 and
                // a value of 15, the one-star amount is reached but not the two-star one, so 20 is
                // shown; at 20 or more, 30 is shown.
                int count = objectiveDesc.oneStarAmount;

                if (value >= objectiveDesc.twoStarAmount)
                {
                    count = objectiveDesc.threeStarAmount;
                }
                else if (value >= objectiveDesc.oneStarAmount)
                {
                    count = objectiveDesc.twoStarAmount;
                }
                description = splittedDescription[0] + count + splittedDescription[1];
            }

            if (description.Contains("%p"))
            {
                string[] splittedDescription = Regex.Split(description, "%p");
                // The marker becomes the display name of the objective's powerup type.
                description = splittedDescription[0] + Powerup.GetPowerupName(objectiveDesc.powerupType) + splittedDescription[1];
            }

            return description;
        }

        void Unsubscribe()
        {
            GameEventManager.Events.objectiveStarReached -= OnStarReached;
            GameEventManager.Events.objectiveProgressed -= OnObjectiveProgressed;
            CoreEventManager.Events.runStart -= OnRunStart;
            GameEventManager.Events.runEnd -= OnRunEnd;
            GameEventManager.Events.playerRevive -= OnPlayerRevive;
            CoreEventManager.Events.levelRestart -= OnLevelReset;
            gotItButton.onClick.RemoveListener(OnButtonGotIt);
            CoreEventManager.Events.runPause -= OnPause;
            CoreEventManager.Events.runResume -= OnResume;
        }

        [Inject]
        public DeltaDNAManagerEvents dnaEvents { get; set; }

        void Subscribe()
        {
            GameEventManager.Events.objectiveStarReached += OnStarReached;
            GameEventManager.Events.objectiveProgressed += OnObjectiveProgressed;
            CoreEventManager.Events.runStart += OnRunStart;
            GameEventManager.Events.runEnd += OnRunEnd;
            GameEventManager.Events.playerRevive += OnPlayerRevive;
            CoreEventManager.Events.levelRestart += OnLevelReset;
            gotItButton.onClick.AddListener(OnButtonGotIt);
            CoreEventManager.Events.runPause += OnPause;
            CoreEventManager.Events.runResume += OnResume;
        }

        /// <summary>
        /// Returns null for objective types or powerup types with no case here.
        /// </summary>
        public Sprite GetObjectiveIcon()
        {
            Sprite icon = null;

            switch (GameRuntime.Runtime.currentObjective.description.type)
            {
                case ObjectiveDescription.Type.RUN:
                    icon = run;
                    break;
                case ObjectiveDescription.Type.DURATION:
                    icon = duration;
                    break;
                case ObjectiveDescription.Type.CHASED:
                    icon = paparazzi;
                    break;
                case ObjectiveDescription.Type.COLLECT_COINS:
                    icon = collect;
                    break;
                // Powerup objectives pick the icon of the required powerup.
                case ObjectiveDescription.Type.USE_POWERUP:
                    switch (GameRuntime.Runtime.currentObjective.description.powerupType)
                    {
                        case Powerup.Type.NONE:
                            break;
                        case Powerup.Type.BUBBLE:
                            icon = powerBubblegum;
                            break;
                        case Powerup.Type.FAME_BOOST:
                            icon = powerFame;
                            break;
                        case Powerup.Type.SUPER_COSTUME:
                            icon = powerCostume;
                            break;
                        case Powerup.Type.DOUBLE_STARS:
                            icon = powerStarDouble;
                            break;
                        case Powerup.Type.MAGNET:
                            icon = powerMagnet;
                            break;
                        case Powerup.Type.SHOES:
                            icon = powerRocket;
                            break;
                    }
                    break;
                case ObjectiveDescription.Type.JUMP_OVER_OBSTACLE:
                    icon = jump;
                    break;
                case ObjectiveDescription.Type.SLIDE_UNDER_OBSTACLE:
                    icon = slide;
                    break;
                case ObjectiveDescription.Type.COLLECT_COINS_USING_POWERUP:
                    // Same powerup mapping as above, using the coin variants of each sprite.
                    switch (GameRuntime.Runtime.currentObjective.description.powerupType)
                    {
                        case Powerup.Type.NONE:
                            break;
                        case Powerup.Type.BUBBLE:
                            icon = powerupCoinBubblegum;
                            break;
                        case Powerup.Type.FAME_BOOST:
                            icon = powerupCoinFame;
                            break;
                        case Powerup.Type.SUPER_COSTUME:
                            icon = powerupCoinCostume;
                            break;
                        case Powerup.Type.DOUBLE_STARS:
                            icon = powerupCoinStarDouble;
                            break;
                        case Powerup.Type.MAGNET:
                            icon = powerupCoinMagnet;
                            break;
                        case Powerup.Type.SHOES:
                            icon = powerupCoinRocket;
                            break;
                    }
                    break;
                case ObjectiveDescription.Type.GET_SCORE_MULTIPLIER:
                    icon = multiplier;
                    break;
                case ObjectiveDescription.Type.USE_ANY_POWERUP:
                    icon = powerAll;
                    break;
            }
            return icon;
        }

        void ShowLabel()
        {
            // The label starts at a tenth of its size; LabelUpdater grows it to full size at 5
            // units per unscaled second, about 0.18 seconds.
            starReached.gameObject.SetActive(true);
            starReached.localScale = Vector3.one * 0.1f;
            // Joins the updater chain, so a banner or slow-down handler attached at that moment
            // keeps running.
            updater -= LabelUpdater;
            updater += LabelUpdater;
        }

        void LabelUpdater()
        {
            // Unscaled time keeps the label animating and timing out while SlowDown holds the time
            // scale near zero. A second ShowLabel while the label is up does not restart this
            // countdown.
            _labelTimer -= Time.unscaledDeltaTime;
            starReached.localScale = Vector3.MoveTowards(starReached.localScale, Vector3.one, Time.unscaledDeltaTime * 5);

            if (_labelTimer <= 0)
            {
                // Restoring the timer before detaching gives the next ShowLabel the full 3
                // seconds.
                _labelTimer = 3;
                updater -= LabelUpdater;
                starReached.gameObject.SetActive(false);
            }
        }

        public void OnButtonGotIt()
        {
            gotItButton.gameObject.SetActive(false);
            // level was stored by EnterBannerUpdate, so this reports completion of the same step
            // that was started there.
            dnaEvents.TutorialStepCompleteEvent("ObjectiveLevel" + level);
            ExitBannerUpdate();
        }

        void Update()
        {
            // Runs every handler currently in the chain once per frame.
            updater();
        }

        public void OnObjectiveProgressed(int milestone, float progress, string msg)
        {
            // progress is a fraction of the star's width: 0.5 sets a target of 73 of 146 units,
            // filled at 50 units per unscaled second.
            milestones[milestone - 1].SetTarget(progress, 50);
            this.progress.text = msg;
        }

        public void OnStarReached(int milestone)
        {
            // Milestone 0 marks the start of the objective, before any star, and is when the
            // objective banner is shown.
            if (milestone == 0 && !_noBanner)
            {
                EnterBannerUpdate(GetObjectiveDescription(), 4.5f);
            }

            // Example: milestone 2 sets the last earned index to 1, makes star 2 current with an
            // empty target, fills star 1 and shows the label. Milestone 3 leaves the current star
            // unchanged and fills star 2.
            _lastStarReached = milestone - 1;
            if (milestone < 3)
            {
                _currentStar = milestone;
                milestones[_currentStar].SetTarget(0, 50);
            }

            if (milestone > 0)
            {
                milestones[_lastStarReached].SetTarget(1, 50);
                ShowLabel();
            }

            // Show objective bar on run
            transform.SetParent(hudPosition.transform);
            selfRectTransform.anchoredPosition = Vector2.zero;
            progress.gameObject.SetActive(true);

            // Pops the star just earned over 0.3 seconds without a sound; milestone 0 has no star
            // to pop.
            if (milestone >= 1 && milestone <= 3)
                milestones[milestone - 1].Animate(0, 0.3f, 9, string.Empty);
        }

        void OnRunEnd(RunEndScreen.State state)
        {
            // Moves under the run-end anchor; the text colour, shadows and panel position set here
            // are undone by OnLevelReset.
            transform.SetParent(runEndPosition.transform);
            selfRectTransform.anchoredPosition = Vector2.zero;
            progress.color = (state == RunEndScreen.State.WIN ? win : lose);

            // The Shadow components are cached on the first run end. Before it OnLevelReset finds
            // no cache and nothing disabled.
            if (_progressEffects == null)
            {
                _progressEffects = progress.GetComponents<Shadow>();
            }

            for (int i = 0, l = _progressEffects.Length; i < l; i++)
            {
                Shadow effect = _progressEffects[i];
                effect.enabled = false;
            }
            // Lowers the progress panel to -150 for the run-end layout; OnLevelReset puts it back
            // at -100.
            panelProgress.anchoredPosition = new Vector2(0, -150);

            // Replays the fill and pop of every earned star on the run-end screen.
            Reanimate();
        }

        void OnRunStart()
        {
            transform.SetParent(hudPosition.transform);
            selfRectTransform.anchoredPosition = Vector2.zero;
            progress.gameObject.SetActive(true);
            // Can be null for objectives with no icon mapping; the banner always mirrors the HUD
            // icon.
            objectiveIcon.sprite = GetObjectiveIcon();
            objectiveIcon.gameObject.SetActive(true);
            bannerObjectiveIcon.sprite = objectiveIcon.sprite;
        }

        public void OnPlayerDeath(PlayerController player)
        {
            // Parks the bar at the revive anchor and hides the text and icon; OnPlayerRevive
            // reverses this.
            transform.SetParent(revivePosition.transform);
            selfRectTransform.anchoredPosition = Vector2.zero;
            progress.gameObject.SetActive(false);
            objectiveIcon.gameObject.SetActive(false);
        }

        void OnPlayerRevive(PlayerController player)
        {
            transform.SetParent(hudPosition.transform);
            selfRectTransform.anchoredPosition = Vector2.zero;
            progress.gameObject.SetActive(true);
            objectiveIcon.gameObject.SetActive(true);
        }

        public void OnPause()
        {
            // The banner stays visible while paused so the objective description can be read, and
            // hides again on resume.
            banner.gameObject.SetActive(true);
        }

        public void OnResume()
        {
            banner.gameObject.SetActive(false);
        }

        void OnLevelReset()
        {
            progress.color = Color.white;

            for (int i = 0, l = _progressEffects == null ? 0 : _progressEffects.Length; i < l; i++)
            {
                Shadow effect = _progressEffects[i];
                effect.enabled = true;
            }
            panelProgress.anchoredPosition = new Vector2(0, -100);
        }

        public void EnterBannerUpdate(string message, float duration)
        {
            // In the tutorial no banner is shown and the updater chain is left unchanged.
            if (GameRuntime.Runtime.IsTutorial)
                return;

            _bannerTimer = duration;
            description.text = message;
            banner.gameObject.SetActive(true);

            // Stored for OnButtonGotIt, which reports the matching tutorial step.
            level = GameRuntime.Runtime.GetLevelNumber();

            // Levels below 4 slow the game to a stop and wait for the Got It button. Later levels
            // show the banner for a fixed 3 seconds, replacing the duration passed in.
            if (level < 4)
            {
                dnaEvents.TutorialStepStartEvent("ObjectiveLevel" + level);
                // Removing before adding keeps the handler in the chain once if the banner is
                // entered again.
                updater -= SlowDown;
                updater += SlowDown;
            }
            else
            {
                _bannerTimer = 3;
                updater -= BannerUpdate;
                updater += BannerUpdate;
            }

            // In the OBJECTIVE state the back button acts as Got It.
            LevelUI.instance.SetState(LevelUI.State.OBJECTIVE);
        }

        void SlowDown()
        {
            // Time scale falls by 0.5 per unscaled second, so from 1 it reaches 0 after 2 seconds;
            // Mathf.Max keeps it from going below 0.
            Time.timeScale = Mathf.Max(0, Time.timeScale - (Time.unscaledDeltaTime * 0.5f));
            // Once stopped, input is disabled and the Got It button is shown; this repeats each
            // frame until ExitBannerUpdate removes the handler.
            if (Time.timeScale == 0)
            {
                PlayerController.player.EnableInput(false);
                gotItButton.gameObject.SetActive(true);
            }
        }

        void BannerUpdate()
        {
            // Counted in unscaled time, so the banner closes even when the game time scale is
            // reduced.
            _bannerTimer -= Time.unscaledDeltaTime;

            if (_bannerTimer <= 0)
            {
                ExitBannerUpdate();
            }
        }

        public void ExitBannerUpdate()
        {
            banner.gameObject.SetActive(false);
            // Removes both banner handlers; removing one that is not attached has no effect, so
            // this fits either banner mode.
            updater -= BannerUpdate;
            updater -= SlowDown;

            LevelUI.instance.SetState(LevelUI.State.RUN);
        }

        /// <summary>
        /// Level number of the last banner, set by EnterBannerUpdate and read by OnButtonGotIt.
        /// </summary>
        int level;
        public void Reanimate()
        {
            // Empties every star before replaying, so stars after the last earned one show empty.
            for (int i = milestones.Length, c = 0; c < i; c++)
            {
                milestones[c].Deactivate();
            }
            for (int i = 0; i <= _lastStarReached; i++)
            {
                // Fills at 300 units per second, so a full star of 146 units takes about half a
                // second.
                milestones[i].SetTarget(1, 300);
                // Stars pop 0.4 seconds apart, after delays of 0.2, 0.6 and 1.0 seconds; the third
                // star plays its own sound.
                if (i == 2)
                    milestones[i].Animate(0.2f + (i * 0.4f), 0.4f, 9, "3_star_reached");
                else
                    milestones[i].Animate(0.2f + (i * 0.4f), 0.4f, 9, "star_reached");
            }

            banner.gameObject.SetActive(false);
        }
    }
}
