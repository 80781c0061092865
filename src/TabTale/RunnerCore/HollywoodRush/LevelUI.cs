using System.Collections.Generic;
using strange.extensions.context.impl;
using TabTale.Publishing;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// The in-run state machine: intro (START), objective banner, pause with a resume count-down,
    /// the revive offer and the results, with the screens of each state. It also drives the
    /// activatables handed to it (fades, tweet panels) until they finish.
    /// </summary>
    public class LevelUI : GameView
    {
        public enum State
        {
            START,
            OBJECTIVE,
            COUNT,
            RUN,
            PAUSE,
            REVIVE1,
            RUN_OVER,
            END_IDLE
        }

        private const string MapScene = "Map";

        public static LevelUI instance;

        [Inject]
        public CurrencyStateModel currencyState { get; set; }

        [Inject]
        public IRewardedAds rewardedAds { get; set; }

        [Inject]
        public GameConfigModel gameConfig { get; set; }

        [Inject]
        public BackButtonManager backButtonManager { get; set; }

        [Inject]
        public RequestRewardedAdsSignal requestRewardedAdsSignal { get; set; }

        [Inject]
        public RewardedAdResultSignal rewardedAdResultSignal { get; set; }

        [Inject]
        public InterstitialChecker interstitialChecker { get; set; }

        [Inject]
        public RequestInterstitialSignal requestInterstitialSignal { get; set; }

        [Inject]
        public ITTStoreResolver storeResolver { get; set; }

        [Inject]
        public IStoreManager storeManager { get; set; }

        [Header("Screens")]
        public PauseScreen pauseScreen;
        public ReviveScreen reviveScreen;
        public RunEndScreen runEndScreen;
        public ObjectiveProgressBar objectiveProgressBar;
        public GameObject pauseButton;
        public GameObject screenLock;
        public Text countDownText;
        private float countDownDuration = 3f;
        public ColorFader whiteFlash;
        public PowerupBar powerupBar;

        [Header("Power-up icons")]
        public Sprite carIcon;
        public Sprite costumeIcon;
        public Sprite doubleIcon;
        public Sprite magnetIcon;
        public Sprite shoesIcon;

        /// <summary>
        /// Read from game_config on Start.
        /// </summary>
        public float uiShineRotationSpeed;
        public float uiProgressSpeed;
        public float reviveDuration;
        private float _countDownStartScale;

        /// <summary>
        /// Hard currency the revive lacks (zero or less: affordable), taken when the offer opens and
        /// on each paid attempt; the revive report reads it.
        /// </summary>
        public int lastDeficiency;

        public State state { get; private set; }

        private float _countTimer;
        private bool _objectiveBannerDue;
        private bool _lockPaused;
        private float _timeScaleBeforeLock;
        private readonly List<IActivatable> _activatables = new List<IActivatable>();

        protected override void Awake()
        {
            instance = this;
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            uiShineRotationSpeed = gameConfig.uiShineRotationSpeed;
            uiProgressSpeed = gameConfig.uiProgressSpeed;
            reviveDuration = gameConfig.reviveDuration;
            _countDownStartScale = gameConfig.uiCountDownStartScale;

            backButtonManager.AddBackButtonHandler(pauseScreen.OnBackButton);

            CoreEventManager.Events.runStart += OnRunStart;
            CoreEventManager.Events.powerupCollected += OnPowerupCollected;
            GameEventManager.Events.playerDeath += OnPlayerDeath;
            GameEventManager.Events.runEnd += OnRunEnd;
            GameEventManager.Events.endIdle += OnEndIdle;

            Enter(State.START);
        }

        protected override void OnDestroy()
        {
            CoreEventManager.Events.runStart -= OnRunStart;
            CoreEventManager.Events.powerupCollected -= OnPowerupCollected;
            GameEventManager.Events.playerDeath -= OnPlayerDeath;
            GameEventManager.Events.runEnd -= OnRunEnd;
            GameEventManager.Events.endIdle -= OnEndIdle;
            rewardedAdResultSignal.RemoveListener(OnReviveVideo);
            // PauseScreen removes it too when it was ever awake; a second removal finds nothing.
            backButtonManager.RemoveBackButtonHandler(pauseScreen.OnBackButton);
            if (instance == this)
            {
                instance = null;
            }
            base.OnDestroy();
        }

        private void Update()
        {
            if (state == State.REVIVE1)
            {
                reviveScreen.updater();
            }
            else if (state == State.COUNT)
            {
                CountDown();
            }
            else if (state == State.RUN && _objectiveBannerDue)
            {
                // Sent a frame after runStart, once every runStart listener has set up the run.
                _objectiveBannerDue = false;
                GameEventManager.Events.objectiveStarReached(0);
            }

            for (int i = _activatables.Count - 1; i >= 0; i--)
            {
                if (_activatables[i].Update())
                {
                    _activatables.RemoveAt(i);
                }
            }

            if (powerupBar.rootPanel.gameObject.activeSelf && powerupBar.Update())
            {
                powerupBar.Hide();
            }
        }

        /// <summary>
        /// The states others ask for: PAUSE (back key, focus return), REVIVE1 (after the death
        /// sequence), OBJECTIVE and RUN (the objective banner), END_IDLE (victory). RUN is the
        /// banner's exit, which leaves game time and input to restore; it changes the state only
        /// from OBJECTIVE, so a late exit leaves a death or the run end as they are.
        /// </summary>
        public void SetState(State next)
        {
            if (next == State.RUN)
            {
                Time.timeScale = 1f;
                if (state != State.OBJECTIVE)
                {
                    return;
                }
                if (!PlayerController.player.playerHasState(PlayerState.DEAD))
                {
                    PlayerController.player.EnableInput(true);
                }
            }
            Enter(next);
        }

        private void Enter(State next)
        {
            state = next;
            pauseScreen.gameObject.SetActive(next == State.PAUSE);
            reviveScreen.gameObject.SetActive(next == State.REVIVE1);
            runEndScreen.gameObject.SetActive(next == State.RUN_OVER);
            countDownText.gameObject.SetActive(next == State.COUNT);
            pauseButton.SetActive(next == State.RUN && !GameRuntime.Runtime.IsTutorial);

            switch (next)
            {
                case State.START:
                case State.RUN_OVER:
                    ScreenUnlock();
                    break;
                case State.PAUSE:
                    ScreenUnlock();
                    // CoreRuntime stops game time on runPause and restores it on runResume.
                    CoreEventManager.Events.runPause();
                    break;
                case State.COUNT:
                    _countTimer = countDownDuration;
                    ShowCount();
                    break;
                case State.REVIVE1:
                    GameRuntime.Runtime.CheckHardCurrencyRequirements(out lastDeficiency);
                    break;
            }
        }

        private void OnRunStart()
        {
            Enter(State.RUN);
            _objectiveBannerDue = true;
        }

        /// <summary>
        /// The bar shows the power-up just started, full for its duration.
        /// </summary>
        private void OnPowerupCollected(int type)
        {
            powerupBar.type = (Powerup.Type)type;
            powerupBar.duration = GameRuntime.Runtime.GetPowerupDuration(powerupBar.type);
            powerupBar.Show();
        }

        private void CountDown()
        {
            _countTimer -= Time.unscaledDeltaTime;
            if (_countTimer <= 0f)
            {
                EndCountDown();
                return;
            }
            ShowCount();
        }

        /// <summary>
        /// Each number pops in at the configured start scale and shrinks to 1 over its second.
        /// </summary>
        private void ShowCount()
        {
            countDownText.text = Mathf.CeilToInt(_countTimer).ToString();
            float part = _countTimer - Mathf.Floor(_countTimer);
            countDownText.transform.localScale = Vector3.one * Mathf.Lerp(1f, _countDownStartScale, part);
        }

        public void EndCountDown()
        {
            Enter(State.RUN);
            CoreEventManager.Events.runResume();
        }

        /// <summary>
        /// Covers the screen against input; with pause, also stops game time until the unlock.
        /// </summary>
        public void ScreenLock(bool pause)
        {
            screenLock.SetActive(true);
            if (pause && !_lockPaused)
            {
                _lockPaused = true;
                _timeScaleBeforeLock = Time.timeScale;
                Time.timeScale = 0f;
            }
        }

        public void ScreenUnlock()
        {
            screenLock.SetActive(false);
            if (_lockPaused)
            {
                _lockPaused = false;
                Time.timeScale = _timeScaleBeforeLock;
            }
        }

        /// <summary>
        /// The HUD pause button: a pause by tap, so back on the pause screen resumes.
        /// </summary>
        public void ButtonPause()
        {
            if (!GameRuntime.IsPauseAllowed)
            {
                return;
            }
            SetState(State.PAUSE);
            pauseScreen.fromTap = true;
        }

        public void ButtonResume()
        {
            Enter(State.COUNT);
        }

        /// <summary>
        /// Leaving a run that has not ended abandons it (levelEnd QUIT).
        /// </summary>
        public void ButtonBackToMenu()
        {
            if (state != State.RUN_OVER)
            {
                GameEventManager.Events.levelEnd(RunEndScreen.State.QUIT);
            }
            LeaveToMap();
        }

        public void ButtonContinue()
        {
            LeaveToMap();
        }

        public void ButtonRestart()
        {
            Enter(State.START);
            if (CoreEventManager.Events.levelRestart != null)
            {
                CoreEventManager.Events.levelRestart();
            }
            objectiveProgressBar.Initialize();
        }

        /// <summary>
        /// On the way to the map an interstitial shows when the checker says so.
        /// </summary>
        private void LeaveToMap()
        {
            Time.timeScale = 1f;
            CoreEventManager.Events.levelUnload();
            if (interstitialChecker.ShouldDisplayInterstitial())
            {
                requestInterstitialSignal.Dispatch();
            }
            LevelLoader.LoadCustomScene(MapScene);
        }

        /// <summary>
        /// The paid revive: charged only when the hard currency covers it. Short of it, the Edgar pack
        /// that covers the shortfall is offered through the store, the screen locked while it answers.
        /// </summary>
        public void ButtonRevive()
        {
            if (!GameRuntime.Runtime.CheckHardCurrencyRequirements(out lastDeficiency))
            {
                string pack = storeResolver.GetFirstReviveCurrencyRecomendedPack(lastDeficiency);
                if (!string.IsNullOrEmpty(pack))
                {
                    ScreenLock(true);
                    storeManager.BuyItem(pack).Done(OnRevivePack);
                }
                return;
            }
            GameRuntime.Runtime.BuyRevive();
            Revive();
        }

        /// <summary>
        /// A paid pack that now covers the revive buys it; otherwise the revive screen stays as it was.
        /// lastDeficiency keeps the shortfall of the attempt, for the revive report.
        /// </summary>
        private void OnRevivePack(BuyItemResult result)
        {
            ScreenUnlock();
            int deficiency;
            if (result.resultCode == BuyItemResultCode.Success && state == State.REVIVE1 && GameRuntime.Runtime.CheckHardCurrencyRequirements(out deficiency))
            {
                GameRuntime.Runtime.BuyRevive(true);
                Revive();
            }
        }

        /// <summary>
        /// The video revive (offered on the first revive when an ad is ready). Game time stops
        /// while the video plays.
        /// </summary>
        public void ButtonReviveVideo()
        {
            ScreenLock(true);
            rewardedAdResultSignal.AddListener(OnReviveVideo);
            requestRewardedAdsSignal.Dispatch(new GameElementData(GameElementType.Currency, "revive", 1));
        }

        private void OnReviveVideo(bool watched, GameElementData reward)
        {
            rewardedAdResultSignal.RemoveListener(OnReviveVideo);
            ScreenUnlock();
            if (watched && state == State.REVIVE1)
            {
                GameRuntime.Runtime.isReviveVideoWatched = true;
                Revive();
            }
        }

        private void Revive()
        {
            ScreenUnlock();
            Enter(State.RUN);
            GameEventManager.Events.playerRevive(PlayerController.player);
        }

        private void OnPlayerDeath(PlayerController player)
        {
            objectiveProgressBar.OnPlayerDeath(player);
        }

        /// <summary>
        /// A run that ends without the revive screen (no revive left, tutorial, victory) ends as
        /// a win with any star, as the revive screen decides.
        /// </summary>
        private void OnEndIdle()
        {
            GameEventManager.Events.runEnd(GameRuntime.Runtime.currentObjective.stars > 0 ? RunEndScreen.State.WIN : RunEndScreen.State.LOSE);
        }

        /// <summary>
        /// The results are set up before their screen opens (its OnEnable reads the state), then
        /// the level end is reported. Views are injected when they wake, so a results screen that
        /// never woke is registered with the context before SetScreen uses its services.
        /// </summary>
        private void OnRunEnd(RunEndScreen.State result)
        {
            if (state == State.RUN_OVER)
            {
                return;
            }
            if (!runEndScreen.registeredWithContext)
            {
                Context.firstContext.AddView(runEndScreen);
            }
            runEndScreen.SetScreen(result, GameRuntime.Runtime.Score, GameRuntime.Runtime.IsHighScore());
            powerupBar.Hide();
            Enter(State.RUN_OVER);
            GameEventManager.Events.levelEnd(result);
        }

        /// <summary>
        /// Starts the activatable and updates it each frame until its Update answers true.
        /// </summary>
        public void Activate(IActivatable activatable)
        {
            activatable.Activate();
            if (!_activatables.Contains(activatable))
            {
                _activatables.Add(activatable);
            }
        }
    }
}
