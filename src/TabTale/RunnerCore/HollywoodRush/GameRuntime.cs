/*
 * Runs one level of the running game as a per-scene singleton, held in the static Runtime from
 * Awake until OnDestroy. CacheFromConfigs copies level, game, inventory and player settings into
 * fields in a fixed order, then Start builds the player, seeds the currency entries and attaches
 * game event handlers. During a run the inherited updater delegate drives acceleration and the
 * speed-up cooldown; death swaps it for an idle delegate until a revive restores it. Run and level
 * end handlers send analytics events and close the match, while GetTotalScore and WriteProgress
 * turn newly earned stars into fame points and saved progress.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    #region Classes: Base

    public class GameRuntime : CoreRuntime<GameRuntime>
    {
        #region Fields

        //Runtime Cached

        private VoidDelegate _deathCachedUpdater;

        /// <summary>
        /// Set outside this class; here it is only read into the revive and mission reports and
        /// cleared on level restart.
        /// </summary>
        public bool isReviveVideoWatched = false;
        /// <summary>
        /// Counts tutorial stop triggers entered since the last level restart. Its value becomes
        /// the last part of each tutorial step id, so the enter and exit reports of one trigger
        /// share a number.
        /// </summary>
        private int _tutorialObstacleCount = 0;

        //Configuration Cache

        public LevelConfigData currentLevelConfig;

        /// <summary>
        /// Loaded by CacheFromLevelConfig from the level state model. GetHighScore reads its score,
        /// so it must be set before that call.
        /// </summary>
        public LevelStateData currentLevelState;

        /// <summary>
        /// The tuning values down to the shoes modifiers are copied from the game config. The
        /// powerup durations below come from inventory items instead and keep their previous value
        /// (zero at first) for any category that is not in use.
        /// </summary>
        private float _magnetRadius;
        private float _magnetForce;
        private float _bubbleBounceHeight;
        private float _bubbleBounceDuration;
        private float _bubbleCoinWaitTime;
        private float _shoesJumpHeightModifier;
        private float _shoesJumpDurationModifier;
        public float _fameBoostDuration;
        private float _costumeDuration;
        private float _magnetDuration;
        private float _doubleDuration;
        private float _shoesDuration;

        /// <summary>
        /// Pending revive purchase flags. BuyRevive sets them, and they are consumed by the next
        /// ReviveReport that reports a revive.
        /// </summary>
        private bool _currencyBuy;
        private bool _fromStore;

        /// <summary>
        /// Filled from the chosen character item's sex property in InstantiatePlayerController. It
        /// stays as it was if that item has no such property.
        /// </summary>
        private string sex = string.Empty;

        /// <summary>
        /// Fallback fame value per star unit. GetTotalScore overwrites it from the general
        /// parameter StarFameValue on each call, passing the current value as the default.
        /// </summary>
        private int _starValue = 500;

        /// <summary>
        /// Level id captured the first time the level config is cached and kept after that.
        /// OnLevelRestart restarts the match with it.
        /// </summary>
        private string _levelId = string.Empty;

        #endregion

        /// <summary>
        /// Spawn timers for zone changes, spikes, powerups, hard currency and tourists. Each gets
        /// its initial and repeat ranges from the level config, is re-armed at run start and level
        /// restart, and has its cooldown reset when the matching spawn event fires.
        /// </summary>
        public ElapsedTimeHandler zone = new ElapsedTimeHandler();

        public ElapsedTimeHandler spike = new ElapsedTimeHandler();

        public ElapsedTimeHandler powerup = new ElapsedTimeHandler();

        public ElapsedTimeHandler hardCurrency = new ElapsedTimeHandler();

        public ElapsedTimeHandler tourist = new ElapsedTimeHandler();

        //Custom Inputs

        public Objective currentObjective = new Objective();

        #region Properties: Dependencies

        /// <summary>
        /// Properties marked Inject are filled by the dependency injection container; none of them
        /// is assigned in this class.
        /// </summary>
        [Inject]
        public DeltaDNAManagerEvents dnaEvents { get; set; }

        [Inject]
        public PlayerStateModel playerState { get; set; }

        [Inject]
        public InterstitialChecker interstitialChecker { get; set; }

        [Inject]
        public LevelConfigModel levelConfig { get; set; }

        [Inject]
        public LevelStateModel levelStateModel { get; set; }

        [Inject]
        public GameConfigModel gameConfig { get; set; }

        [Inject]
        public SignalBlackboardHax signalBlackboardHax { get; set; }

        [Inject]
        public FirstWinInLevelSignal firstWinInLevelSignal { get; set; }

        #endregion

        #region Methods: Protected

        /// <summary>
        /// Fetches the config for the current match level and sets up everything that depends on
        /// it: the objective, the starting speed, the speed-up cooldown, the spawn timers, the
        /// level state and the high score.
        /// </summary>
        private void CacheFromLevelConfig()
        {
            // Clearing the field first makes the null check pass on every call, so each call
            // fetches the config afresh.
            currentLevelConfig = null;

            if (currentLevelConfig == null)
            {
                currentLevelConfig = levelConfig.GetConfig(matchState.GetLevel());

                // Only the first level seen is recorded; later calls keep the earlier id.
                if (_levelId == String.Empty)
                {
                    _levelId = matchState.GetLevel();
                }
            }

            currentObjective.description = currentLevelConfig.objective;
            // Unsubscribing before subscribing keeps the objective from holding two subscriptions
            // when configs are cached more than once.
            currentObjective.UnsubscribeFromEvents();
            currentObjective.SubscribeToEvents();

            // Runs start at the bottom of the speed range with no acceleration pending, because
            // the target equals the current speed.
            _speed = currentLevelConfig.speedRange.min;
            _targetSpeed = _speed;

            // The speed-up cooldown is primed only when speeding up is enabled;
            // SpeedUpCooldownUpdate later counts down from it.
            if (_speedUp == true)
            {
                _currentCooldown = currentLevelConfig.speedUpCooldown;
                _speedUpTimer = _currentCooldown;
            }

            // The zone timer uses the same range for its first interval and for every later one.
            zone.Initialize(
                currentLevelConfig.zoneChangeRange,
                currentLevelConfig.zoneChangeRange
            );
            spike.Initialize(
                currentLevelConfig.initialSpikeCooldownRange,
                currentLevelConfig.spikeCooldownRange
            );
            powerup.Initialize(
                currentLevelConfig.initialPowerupCooldown,
                currentLevelConfig.powerupCooldownRange
            );
            hardCurrency.Initialize(
                currentLevelConfig.initialHardCurrencyCooldown,
                currentLevelConfig.hardCurrencyCooldownRange
            );
            tourist.Initialize(
                currentLevelConfig.initialTouristCooldown,
                currentLevelConfig.touristCooldownRange
            );

            // Must come before GetHighScore, which reads currentLevelState.score.
            currentLevelState = levelStateModel.GetLevel(currentLevelConfig.id);
            highScore = GetHighScore();
        }

        public float magnetRadius { get { return _magnetRadius; } }
        public float magnetForce { get { return _magnetForce; } }
        public float bubbleBounceHeight { get { return _bubbleBounceHeight; } }
        public float bubbleBounceDuration { get { return _bubbleBounceDuration; } }
        public float bubbleCoinWaitTime { get { return _bubbleCoinWaitTime; } }
        public float shoesJumpHeightModifier { get { return _shoesJumpHeightModifier; } }
        public float shoesJumpDurationModifier { get { return _shoesJumpDurationModifier; } }
        public float fameBoostDuration { get { return _fameBoostDuration; } }

        /// <summary>
        /// Copies global tuning values from the game config; unlike the level config, these do not
        /// depend on the current level.
        /// </summary>
        private void CacheFromGameConfig()
        {
            _reviveCostMultiplier = gameConfig.reviveCostMultiplier;
            _pointsPerUnit = gameConfig.pointsPerUnit;
            _chaseDuration = gameConfig.chaseDuration;
            _gravity = gameConfig.gravity;
            _magnetRadius = gameConfig.magnetRadius;
            _magnetForce = gameConfig.magnetForce;
            _bubbleBounceHeight = gameConfig.bubbleBounceHeight;
            _bubbleBounceDuration = gameConfig.bubbleBounceDuration;
            _bubbleCoinWaitTime = gameConfig.bubbleCoinWaitTime;
            _shoesJumpHeightModifier = gameConfig.shoesJumpHeightModifier;
            _shoesJumpDurationModifier = gameConfig.shoesJumpDurationModifier;
        }

        public float costumeDuration { get { return _costumeDuration; } }
        public float magnetDuration { get { return _magnetDuration; } }
        public float doubleDuration { get { return _doubleDuration; } }
        public float shoesDuration { get { return _shoesDuration; } }

        private int _permanentCoinDoubler = 1;
        public int permanentCoinDoubler
        {
            get
            {
                return _permanentCoinDoubler;
            }
        }

        /// <summary>
        /// Rebuilds the track's powerup pool from the items in use. Candy is always added, each
        /// equipped powerup category adds its matching powerup and sets its duration, and the coin
        /// multiplier becomes 2 when the permanent doubler is found. ResetPowerups must run first
        /// and FinishPowerupSetup last, so the track sees the whole set.
        /// </summary>
        private void CacheFromInventoryState()
        {
            // Reset so that an item removed since the last call no longer doubles coins.
            _permanentCoinDoubler = 1;

            Track.instance.ResetPowerups();

            EnableCandy();
            List<ItemData> items = inventory.GetItemsInUse();
            for (int i = 0, ni = items.Count; i < ni; i++)
            {
                // Each duration is parsed with the invariant culture, so a config value of "12.5"
                // reads as 12.5 under any device locale. Every item in these categories must carry
                // a duration property: FirstOrDefault yields null otherwise, and reading value
                // then throws.
                if (items[i].category == "DOUBLE_COINS")
                {
                    EnableDouble();
                    _doubleDuration =
                        float.Parse(
                            inventory.itemConfigModel.GetItem(items[i].itemConfigId).properties.FirstOrDefault(x => x.id == "duration").value, CultureInfo.InvariantCulture);
                }
                else
                    if (items[i].category == "MAGNET")
                    {
                        EnableMagnet();
                        _magnetDuration =
                            float.Parse(
                                inventory.itemConfigModel.GetItem(items[i].itemConfigId).properties.FirstOrDefault(x => x.id == "duration")
                                    .value, CultureInfo.InvariantCulture);
                    }
                    else
                        if (items[i].category == "SUPERGIRL")
                        {
                            EnableCostume();
                            _costumeDuration =
                                float.Parse(
                                    inventory.itemConfigModel.GetItem(items[i].itemConfigId).properties.FirstOrDefault(
                                        x => x.id == "duration").value, CultureInfo.InvariantCulture);
                        }
                        else
                            if (items[i].category == "BOUNCY_SHOES")
                            {
                                EnableShoes();
                                _shoesDuration =
                                    float.Parse(
                                        inventory.itemConfigModel.GetItem(items[i].itemConfigId).properties.FirstOrDefault(
                                            x => x.id == "duration").value, CultureInfo.InvariantCulture);
                            }
                            else
                                if (items[i].category == "FAME_BOOSTER")
                                {
                                    EnableFame();
                                    _fameBoostDuration =
                                        float.Parse(
                                            inventory.itemConfigModel.GetItem(items[i].itemConfigId).properties.FirstOrDefault(
                                                x => x.id == "duration").value, CultureInfo.InvariantCulture);
                                }
                                else
                                    if (items[i].itemConfigId == "PermaDoubleCoin")
                                    {
                                        // Checked only when the item's category matched none of
                                        // the powerup categories above.
                                        _permanentCoinDoubler = 2;
                                    }
            }

            // The permanent doubler also counts when it is only owned and not in use.
            ItemData permaCoinItem = inventory.GetItem("PermaDoubleCoin");
            if (permaCoinItem != null)
            {
                _permanentCoinDoubler = 2;
            }

            Track.instance.FinishPowerupSetup();
        }

        #region Methods: MonoBehaviour Functions
        /// <summary>
        /// Publishes the instance through the static Runtime after the base setup.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Runtime = this;
        }

        /// <summary>
        /// Order matters here. The player controller is built before anything reaches
        /// PlayerController.player, the currency entries exist before events can change them, and
        /// gameInitialized is raised only after the handlers are attached.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            // A player already in the scene is kept; a new one is built only when none exists.
            if (PlayerController.player == null)
            {
                InstantiatePlayerController();
            }

            InitializeCurrencyState();

            Subscribe();

            CoreEventManager.Events.gameInitialized();
        }

        /// <summary>
        /// Level config is cached before inventory state because the Enable methods read its
        /// powerup chances. The revive cap is fixed at 3 after all the caches have run.
        /// </summary>
        protected override void CacheFromConfigs()
        {
            base.CacheFromConfigs();
            CacheFromLevelConfig();
            CacheFromGameConfig();
            CacheFromInventoryState();
            CacheFromPlayerState();
            _maxReviveCount = 3;
        }

        private void CacheFromPlayerState()
        {
            _baseMultiplier = playerState.GetBaseMultiplier();
        }

        /// <summary>
        /// Chooses the character model, loads its prefab from Resources under PlayerPrefabs, places
        /// it at the world origin and links it to the scene camera and the victory screen.
        /// </summary>
        protected void InstantiatePlayerController()
        {
            string gameModelName = string.Empty;

            // The first in-use item that has a gameModelPrefabPath asset wins, and later items are
            // ignored.
            List<ItemData> items = inventory.GetItemsInUse();
            string gameModelPath = string.Empty;
            int ni = items.Count;
            for (int i = 0; i < ni; i++)
            {
                ItemData item = items[i];
                AssetData asset = inventory.itemConfigModel.GetAsset(item.itemConfigId, "gameModelPrefabPath");

                if (asset != null)
                {
                    gameModelPath = asset.value;
                    gameModelName = item.itemConfigId;
                    break;
                }
            }

            // When no in-use item supplies a model, falls back to the first item config that
            // carries a defaultChar property.
            if (gameModelPath == String.Empty)
            {
                List<ItemConfigData> configs = inventory.itemConfigModel.GetAllConfigs();
                ni = configs.Count;
                for (int i = 0; i < ni; i++)
                {
                    ItemConfigData item = configs[i];
                    // The loop runs nj from zero up to the property count held in j.
                    for (int j = item.properties.Count, nj = 0; nj < j; nj++)
                    {
                        GenericPropertyData prop = item.properties[nj];
                        if (prop.id == "defaultChar")
                        {
                            gameModelPath = inventory.itemConfigModel.GetAsset(item.id, "gameModelPrefabPath").value;
                            gameModelName = item.id;
                            break;
                        }
                    }

                    if (gameModelPath != String.Empty)
                    {
                        break;
                    }
                }
            }

            // Reads the sex property of whichever item supplied the model.
            ItemConfigData itemConfig = inventory.itemConfigModel.GetItem(gameModelName);
            for (int j = itemConfig.properties.Count, nj = 0; nj < j; nj++)
            {
                GenericPropertyData prop = itemConfig.properties[nj];
                if (prop.id == "sex")
                {
                    sex = prop.value;
                    break;
                }
            }

            GameObject go = Resources.Load("PlayerPrefabs/" + gameModelPath) as GameObject;
            GameObject playerObj = UnityEngine.Object.Instantiate(go);
            PlayerController playerController = playerObj.GetComponent<PlayerController>();
            playerObj.transform.position = Vector3.zero;

            // Scene objects named CameraController and VictoryScreen must exist; Find returns null
            // otherwise, and the GetComponent call that follows throws.
            GameObject camScript = GameObject.Find("CameraController");

            CameraController camController = camScript.GetComponent<CameraController>();
            camController.player = playerController;
            playerController.camController = camController;

            GameObject vicScreen = GameObject.Find("VictoryScreen");
            VictorySequence vicSequence = vicScreen.GetComponent<VictorySequence>();
            vicSequence.player = playerController;
        }

        /// <summary>
        /// Makes sure hard and soft currency each have an entry by adding zero when one is missing,
        /// so later reads and changes find a record.
        /// </summary>
        protected void InitializeCurrencyState()
        {
            GameElementData data = currencyState.GetCurrency(Currency.Type.HARD);
            if (null == data)
            {
                currencyState.IncreaseCurrency(Currency.Type.HARD, 0);
            }

            data = currencyState.GetCurrency(Currency.Type.SOFT);
            if (null == data)
            {
                currencyState.IncreaseCurrency(Currency.Type.SOFT, 0);
            }
        }

        /// <summary>
        /// Each handler added here is removed in Unsubscribe. A handler added in one method and not
        /// removed in the other would keep firing after teardown.
        /// </summary>
        public override void Subscribe()
        {
            base.Subscribe();

            GameEventManager.Events.playerDeath += OnPlayerDeath;
            GameEventManager.Events.playerRevive += OnPlayerRevive;
            GameEventManager.Events.runEnd += OnRunEnd;
            GameEventManager.Events.levelEnd += OnLevelEnd;
            GameEventManager.Events.tutorialStepEnter += OnTutorialStepEnter;
            GameEventManager.Events.tutorialStepExit += OnTutorialStepExit;
            GameEventManager.Events.boxCollected += OnBoxCollected;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();

            GameEventManager.Events.playerDeath -= OnPlayerDeath;
            GameEventManager.Events.playerRevive -= OnPlayerRevive;
            GameEventManager.Events.runEnd -= OnRunEnd;
            GameEventManager.Events.levelEnd -= OnLevelEnd;
            GameEventManager.Events.tutorialStepEnter -= OnTutorialStepEnter;
            GameEventManager.Events.tutorialStepExit -= OnTutorialStepExit;
            GameEventManager.Events.boxCollected -= OnBoxCollected;
        }

        /// <summary>
        /// Counts down every frame. When the timer expires, the next interval grows by
        /// cooldownAddition and gameSpeedUp is raised. Example: a cooldown of 10 and an addition of
        /// 2 give speed-ups after 10 seconds, then 12 more, then 14 more.
        /// </summary>
        protected override void SpeedUpCooldownUpdate()
        {
            _speedUpTimer -= Time.deltaTime;
            if (_speedUpTimer <= 0.0f)
            {
                _currentCooldown += currentLevelConfig.cooldownAddition;
                _speedUpTimer = _currentCooldown;
                CoreEventManager.Events.gameSpeedUp();
            }
        }

        /// <summary>
        /// Raises the speed by acceleration per second until it reaches the target. It then clamps
        /// the speed, removes itself from the updater and, unless top speed has been reached, hands
        /// over to the speed-up cooldown.
        /// </summary>
        protected override void Accelerate()
        {
            _speed += currentLevelConfig.acceleration * Time.deltaTime;

            if (_speed >= _targetSpeed)
            {
                _speed = _targetSpeed;
                updater -= Accelerate;

                if (_speed < currentLevelConfig.speedRange.max)
                {
                    updater += SpeedUpCooldownUpdate;
                }
            }
        }

        /// <summary>
        /// Sends the level-up analytics event. The powerup type is reported only for objectives
        /// that involve a powerup and is NONE otherwise.
        /// </summary>
        private void OnFirstLevelWin(int value)
        {
            Powerup.Type pType = Powerup.Type.NONE;
            if(currentObjective.description.type == ObjectiveDescription.Type.COLLECT_COINS_USING_POWERUP
                || currentObjective.description.type == ObjectiveDescription.Type.USE_POWERUP)
            {
                pType = currentObjective.description.powerupType;
            }

            dnaEvents.LevelUpEvent(
                PlayerController.player.name,
                softCurrencyCollected,
                IsTutorial,
                currentObjective.description.type.ToString(),
                pType.ToString(),
                currentObjective.description.oneStarAmount,
                currentObjective.description.twoStarAmount,
                currentObjective.description.threeStarAmount,
                currentObjective.stars,
                currentLevelConfig.id,
                0,
                string.Empty,
                string.Empty,
                (int)runScore,
                hardCurrencyCollected
                );
        }

        /// <summary>
        /// Sets the next target one step above the current speed, capped at the range maximum,
        /// before the base class continues. Example: speed 8, step 2 and max 9 give a target of 9.
        /// </summary>
        protected override void OnRunSpeedUp()
        {
            _targetSpeed = _speed + currentLevelConfig.speedUpStep;
            if (_targetSpeed > currentLevelConfig.speedRange.max)
            {
                _targetSpeed = currentLevelConfig.speedRange.max;
            }

            base.OnRunSpeedUp();
        }

        /// <summary>
        /// Shows the level's first tip if there is one, counts the play session and reports the
        /// mission start. It then re-arms every spawn timer before the base run-start logic runs.
        /// </summary>
        protected override void OnRunStart()
        {
            if (currentLevelConfig.tips.Count > 0)
            {
                string tip = currentLevelConfig.tips[0];
                if (!String.IsNullOrEmpty(tip))
                {
                    GameEventManager.Events.showTip(tip);
                }
            }
            interstitialChecker.IncreasePlaySessionCount();

            Powerup.Type pType = Powerup.Type.NONE;
            if (currentObjective.description.type == ObjectiveDescription.Type.COLLECT_COINS_USING_POWERUP
                || currentObjective.description.type == ObjectiveDescription.Type.USE_POWERUP)
            {
                pType = currentObjective.description.powerupType;
            }

            dnaEvents.MissionStartedEvent(
                PlayerController.player.name,
                IsTutorial,
                currentObjective.description.type.ToString(),
                pType.ToString(),
                currentObjective.description.oneStarAmount,
                currentObjective.description.twoStarAmount,
                currentObjective.description.threeStarAmount,
                matchState.levelStateModel.GetLevelProgress(matchState.GetLevel(), Objective.ProgressType.OBJECTIVE_STARS).value,
                currentLevelConfig.id,
                currentLevelConfig.id,
                playerState.GetBaseMultiplier().ToString("##.#")
                );

            // The parameterless Initialize re-arms each timer from the ranges given in
            // CacheFromLevelConfig.
            zone.Initialize();
            spike.Initialize();
            powerup.Initialize();
            hardCurrency.Initialize();
            tourist.Initialize();

            base.OnRunStart();
        }
        #endregion

        #region Delegates: Event Callbacks
        /// <summary>
        /// Saves the running per-frame delegate and swaps in an idle one, so acceleration and
        /// cooldowns stop while the player is dead. OnPlayerRevive puts the saved delegate back.
        /// </summary>
        private void OnPlayerDeath(PlayerController player)
        {
            _deathCachedUpdater = updater;
            updater = CoreEventManager.IdleVoid;
        }

        /// <summary>
        /// Takes the current revive cost in hard currency and marks the purchase, so the next
        /// ReviveReport reports the revive as paid and records whether it came from the store.
        /// </summary>
        public void BuyRevive(bool fromStore = false)
        {
            currencyState.DecreaseCurrency(Currency.Type.HARD, _reviveCost);

            dnaEvents.TransactionEvent("Revive", 1, "Revive", "Revive", _reviveCost, "Marlen", "GRIND", "Revive", "PURCHASE");

            _currencyBuy = true;
            _fromStore = fromStore;
        }

        /// <summary>
        /// With didRevive false, it reports the current count with no watched, paid or store flags
        /// and leaves any pending purchase flags in place. With didRevive true, it consumes those
        /// flags and reports a count that includes this revive.
        /// </summary>
        public void ReviveReport(bool didRevive = true)
        {
            bool watched = false;
            bool byCurrency = false;
            bool fromStore = false;
            int count = _reviveCount;
            if (didRevive == true)
            {
                watched = isReviveVideoWatched;
                byCurrency = _currencyBuy;
                _currencyBuy = false;
                fromStore = _fromStore;
                _fromStore = false;
                count = _reviveCount + 1;
            }
            bool videoReady = LevelUI.instance.reviveScreen.videoReady;
            // The revive rule counts as met when the UI's last deficiency is zero or below.
            bool ruleMet = LevelUI.instance.lastDeficiency <= 0;

            analyticsService.ReviveReport(currentLevelConfig.id, videoReady, ruleMet, watched, byCurrency, fromStore, count, 0);
        }

        /// <summary>
        /// ReviveReport runs before the count is raised, so it sees the pre-revive count and adds
        /// one itself.
        /// </summary>
        public void OnPlayerRevive(PlayerController player)
        {
            ReviveReport();

            // The cost grows by the multiplier after each revive, but on the second revive the
            // achievement fires and the cost is set to 8 instead. Example: a cost of 3 with
            // multiplier 2 becomes 6 after the first revive; the second would make it 12, which is
            // replaced by 8.
            _reviveCost *= _reviveCostMultiplier;
            _reviveCount++;

            if (_reviveCount == 2)
            {
                achievementManager.Complete("its_alive");
                _reviveCost = 8;
            }
            // Restores the delegate saved in OnPlayerDeath.
            updater = _deathCachedUpdater;
        }

        /// <summary>
        /// Clears the per-run timers and counters after the base restart, then starts a new match
        /// for the level id captured on the first config load.
        /// </summary>
        protected override void OnLevelRestart()
        {
            base.OnLevelRestart();
            zone.Initialize();
            spike.Initialize();
            powerup.Initialize();
            hardCurrency.Initialize();
            tourist.Initialize();
            _tutorialObstacleCount = 0;
            isReviveVideoWatched = false;
            matchState.StartMatchInLevel(_levelId);
        }

        /// <summary>
        /// Both thresholds are checked separately, so a base multiplier of 10 or more completes
        /// both achievements.
        /// </summary>
        protected override void OnScoreMultiplierIncreased(float value)
        {
            base.OnScoreMultiplierIncreased(value);

            if (_baseMultiplier >= 5f)
            {
                achievementManager.Complete("i_got_scores_multiplying");
            }
            if (_baseMultiplier >= 10f)
            {
                achievementManager.Complete("m_m_m_multiplier");
            }
        }

        /// <summary>
        /// Runtime is cleared before the base teardown runs.
        /// </summary>
        protected override void OnDestroy()
        {
            Runtime = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Each spawn handler resets only its own timer's cooldown, so the next spawn of that kind
        /// waits a fresh interval.
        /// </summary>
        protected override void OnSpawnHardCurrency()
        {
            hardCurrency.ResetCooldown();
        }

        /// <summary>
        /// Normal boxes add to the normal mystery box count, and every other box type adds to the
        /// premium count.
        /// </summary>
        private void OnBoxCollected(Box box)
        {
            Debug.LogWarningFormat("Box Collected: {0}!", box.type);
            if (box.type == Box.BoxType.Normal)
            {
                inventory.IncreaseQuantity("NormalMysteryBox", 1);
            }
            else
            {
                inventory.IncreaseQuantity("PremiumMysteryBox", 1); 
            }
        }

        protected override void OnSpawnPowerup()
        {
            powerup.ResetCooldown();
        }

        protected override void OnSpawnSpikeSegment()
        {
            spike.ResetCooldown();
        }

        protected override void OnZoneChange()
        {
            zone.ResetCooldown();
        }

        /// <summary>
        /// The counter is raised before the id is built, so the first trigger after a restart
        /// reports 1. The id is the parent name, the command and the count joined by underscores.
        /// </summary>
        private void OnTutorialStepEnter(StopTrigger trigger)
        {
            _tutorialObstacleCount++;
            dnaEvents.TutorialStepStartEvent(String.Format("{0}_{1}_{2}", trigger.transform.parent.name, trigger.command, _tutorialObstacleCount));
        }

        /// <summary>
        /// Reuses the count from the matching enter, so both events carry the same id.
        /// </summary>
        private void OnTutorialStepExit(StopTrigger trigger)
        {
            dnaEvents.TutorialStepCompleteEvent(String.Format("{0}_{1}_{2}", trigger.transform.parent.name, trigger.command, _tutorialObstacleCount));
        }

        /// <summary>
        /// Adds the run duration, truncated to a whole number, to three duration achievements. It
        /// then stops duration tracking and resets the duration for the next run.
        /// </summary>
        private void OnRunEnd(RunEndScreen.State state)
        {
            achievementManager.IncreaseProgress("why_did_I_wear_heels", (int)runDuration);
            achievementManager.IncreaseProgress("calves_of_steel", (int)runDuration);
            achievementManager.IncreaseProgress("and_I_still_look_fabulous", (int)runDuration);

            updater -= TrackDuration;
            runDuration = 0.0f;
        }

        /// <summary>
        /// Sends the analytics event that matches the end state, then ends the match.
        /// </summary>
        private void OnLevelEnd(RunEndScreen.State state)
        {
            Powerup.Type pType = Powerup.Type.NONE;
            if (currentObjective.description.type == ObjectiveDescription.Type.COLLECT_COINS_USING_POWERUP
                || currentObjective.description.type == ObjectiveDescription.Type.USE_POWERUP)
            {
                pType = currentObjective.description.powerupType;
            }

            switch (state)
            {
                case RunEndScreen.State.WIN:
                    dnaEvents.MissionCompletedEvent(
                        PlayerController.player.name,
                        softCurrencyCollected,
                        IsTutorial,
                        currentObjective.description.type.ToString(),
                        pType.ToString(),
                        currentObjective.description.oneStarAmount,
                        currentObjective.description.twoStarAmount,
                        currentObjective.description.threeStarAmount,
                        matchState.levelStateModel.GetLevelProgress(matchState.GetLevel(), Objective.ProgressType.OBJECTIVE_STARS).value,
                        currentObjective.stars,
                        currentLevelConfig.id,
                        currentLevelConfig.id,
                        reviveCount,
                        0,
                        string.Empty,
                        string.Empty,
                        isReviveVideoWatched,
                        (int)runScore,
                        hardCurrencyCollected,
                        (int)currentObjective.progress,
                        Track.instance.deathSegmentName,
                        playerState.GetBaseMultiplier().ToString("##.#")
                        );
                    break;
                case RunEndScreen.State.LOSE:
                    dnaEvents.MissionFailedEvent(
                        PlayerController.player.name,
                        softCurrencyCollected,
                        IsTutorial,
                        currentObjective.description.type.ToString(),
                        pType.ToString(),
                        currentObjective.description.oneStarAmount,
                        currentObjective.description.twoStarAmount,
                        currentObjective.description.threeStarAmount,
                        matchState.levelStateModel.GetLevelProgress(matchState.GetLevel(), Objective.ProgressType.OBJECTIVE_STARS).value,
                        currentLevelConfig.id,
                        currentLevelConfig.id,
                        reviveCount,
                        isReviveVideoWatched,
                        (int)runScore,
                        hardCurrencyCollected,
                        string.Empty,
                        (int)currentObjective.progress,
                        Track.instance.deathSegmentName,
                        playerState.GetBaseMultiplier().ToString("##.#")
                        );
                    break;
                case RunEndScreen.State.QUIT:
                    dnaEvents.MissionAbandonedEvent(
                        PlayerController.player.name,
                        IsTutorial,
                        currentObjective.description.type.ToString(),
                        pType.ToString(),
                        currentObjective.description.oneStarAmount,
                        currentObjective.description.twoStarAmount,
                        currentObjective.description.threeStarAmount,
                        matchState.levelStateModel.GetLevelProgress(matchState.GetLevel(), Objective.ProgressType.OBJECTIVE_STARS).value,
                        currentLevelConfig.id,
                        currentLevelConfig.id,
                        reviveCount,
                        isReviveVideoWatched,
                        (int)runScore,
                        hardCurrencyCollected,
                        string.Empty,
                        (int)currentObjective.progress,
                        playerState.GetBaseMultiplier().ToString("##.#")
                        );
                    break;
            }

            // Only WIN maps to Completed; LOSE and QUIT both end the match as Quit.
            MatchStatus matchStatus = (state == RunEndScreen.State.WIN) ? MatchStatus.Completed : MatchStatus.Quit;
            matchState.EndMatch(matchStatus);
        }
        #endregion

        #endregion

        #region Methods: Public
        /// <summary>
        /// Old stars are read before the base write, so a first win is detected against the stored
        /// value: it fires when the level had no stars and this run earned at least one. Fame
        /// points and the leaderboard use totalScore as last set, which GetTotalScore computes.
        /// </summary>
        public override void WriteProgress()
        {
            int old_stars = matchState.levelStateModel.GetLevelProgress(matchState.GetLevel(), Objective.ProgressType.OBJECTIVE_STARS).value;
            int old_progress = matchState.levelStateModel.GetLevelProgress(matchState.GetLevel(), Objective.ProgressType.OBJECTIVE_PROGRESS).value;

            if (old_stars == 0 && currentObjective.stars > 0)
            {
                OnFirstLevelWin(0);
                firstWinInLevelSignal.Dispatch(GetLevelNumber());
            }

            base.WriteProgress();
            playerState.IncreaseFamePoints(totalScore);
            // Objective progress is truncated to an int before it is saved.
            matchState.SetProgress(Objective.ProgressType.OBJECTIVE_PROGRESS, (int)currentObjective.progress, true);
            matchState.SetProgress(Objective.ProgressType.OBJECTIVE_STARS, currentObjective.stars, true);


            //Save to server
            socialService.SetPlayerScore(leaderbordConfig.GetLeaderboardId("Hollywood Rush"), totalScore);
        }

        /// <summary>
        /// Adds star rewards to the run score only for stars earned beyond the stored count. Star
        /// values scale with a numeric level id through a factor of id / 10 + 1: star 2 is worth
        /// the factor times the star value, star 1 half of that and star 3 double.
        /// </summary>
        public override int GetTotalScore()
        {
            int old_stars = matchState.levelStateModel.GetLevelProgress(matchState.GetLevel(), Objective.ProgressType.OBJECTIVE_STARS).value;
            int score = matchState.Player.score;
            _starValue = generalParameter.GetInt("StarFameValue", _starValue);
            int levelNumber = 0;

            // A non-numeric id leaves levelNumber at 0, which gives a factor of 1.
            int.TryParse(currentLevelConfig.id, out levelNumber);
            // The half for star 1 is truncated, so an odd product loses half a point.
            int star1Value = (int)((((levelNumber / 10) + 1) * _starValue) * 0.5);
            int star2Value = ((levelNumber / 10) + 1) * _starValue;
            int star3Value = (((levelNumber / 10) + 1) * _starValue) * 2;

            int newStarCount = currentObjective.stars - old_stars;

            totalScore = (int)runScore;

            // A run that earns no more stars than are already stored returns the plain run score.
            if (newStarCount > 0)
            {
                int new_starIndex = currentObjective.stars - 1; //runspace from 0-3 to 0-2
                int old_starIndex = old_stars - 1;

                // The masks set one bit per star held, so their XOR marks exactly the newly earned
                // stars. Example: id "23", star value 500, one stored star and three earned give a
                // factor of 3, masks 7 and 1 and an XOR of 6, so 3000 + 1500 is added to the run
                // score.
                int new_bitMask = 0;
                int old_bitMask = 0;
                for (; new_starIndex >= 0; --new_starIndex)
                {
                    new_bitMask |= (1 << new_starIndex);
                }
                for (; old_starIndex >= 0; --old_starIndex)
                {
                    old_bitMask |= (1 << old_starIndex);
                }

                int starSum = new_bitMask ^ old_bitMask;

                if ((starSum & 4) == 4)
                {
                    totalScore += star3Value;
                }
                if ((starSum & 2) == 2)
                {
                    totalScore += star2Value;
                }
                if ((starSum & 1) == 1)
                {
                    totalScore += star1Value;
                }
            }

            return totalScore;
        }

        /// <summary>
        /// This and the Enable methods below each add every powerup chance entry whose name matches
        /// their powerup. A level without that entry adds nothing, and duplicate entries are each
        /// added.
        /// </summary>
        public void EnableCandy()
        {
            for (int i = 0, ni = currentLevelConfig.powerupChances.Count; i < ni; i++)
            {
                WeightedItem child = currentLevelConfig.powerupChances[i];
                if (child.name == "POW_Candy")
                {
                    Track.instance.AddPowerup(child);
                }
            }
        }

        public void EnableMagnet()
        {
            for (int i = 0, ni = currentLevelConfig.powerupChances.Count; i < ni; i++)
            {
                WeightedItem child = currentLevelConfig.powerupChances[i];
                if (child.name == "POW_Magnet")
                {
                    Track.instance.AddPowerup(child);
                }
            }
        }

        public void EnableDouble()
        {
            for (int i = 0, ni = currentLevelConfig.powerupChances.Count; i < ni; i++)
            {
                WeightedItem child = currentLevelConfig.powerupChances[i];
                if (child.name == "POW_Double")
                {
                    Track.instance.AddPowerup(child);
                }
            }
        }

        public void EnableShoes()
        {
            for (int i = 0, ni = currentLevelConfig.powerupChances.Count; i < ni; i++)
            {
                WeightedItem child = currentLevelConfig.powerupChances[i];
                if (child.name == "POW_Shoes")
                {
                    Track.instance.AddPowerup(child);
                }
            }
        }

        public void EnableCostume()
        {
            for (int i = 0, ni = currentLevelConfig.powerupChances.Count; i < ni; i++)
            {
                WeightedItem child = currentLevelConfig.powerupChances[i];
                if (child.name == "POW_Super")
                {
                    Track.instance.AddPowerup(child);
                }
            }
        }

        public void EnableFame()
        {
            for (int i = 0, ni = currentLevelConfig.powerupChances.Count; i < ni; i++)
            {
                WeightedItem child = currentLevelConfig.powerupChances[i];
                if (child.name == "POW_Fame")
                {
                    Track.instance.AddPowerup(child);
                }
            }
        }

        /// <summary>
        /// Bubble uses the bounce duration from the game config. The other types use durations set
        /// from inventory items, which stay zero until an item of that kind has been cached. Any
        /// type without a duration throws.
        /// </summary>
        public float GetPowerupDuration(Powerup.Type type)
        {
            float result = 0.0f;
            switch (type)
            {
                case Powerup.Type.BUBBLE:
                    result = _bubbleBounceDuration;
                    break;
                case Powerup.Type.FAME_BOOST:
                    result = _fameBoostDuration;
                    break;
                case Powerup.Type.SUPER_COSTUME:
                    result = _costumeDuration;
                    break;
                case Powerup.Type.DOUBLE_STARS:
                    result = _doubleDuration;
                    break;
                case Powerup.Type.MAGNET:
                    result = _magnetDuration;
                    break;
                case Powerup.Type.SHOES:
                    result = _shoesDuration;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return result;
        }

        /// <summary>
        /// On losing focus, a running countdown is ended, the objective screen freezes time, and
        /// the screen is then locked, paused in the tutorial or from the objective screen. On
        /// regaining focus, the game pauses when pausing is allowed and otherwise unlocks unless
        /// the revive screen is up. It locks again while the location manager's view is visible.
        /// </summary>
        void OnApplicationFocus(bool focusStatus)
        {

            if (!focusStatus)
            {
                bool pauseOnFocusLost = false;

                if (LevelUI.instance.state == LevelUI.State.COUNT)
                {
                    LevelUI.instance.EndCountDown();
                }
                else
                    if (LevelUI.instance.state == LevelUI.State.OBJECTIVE)
                    {
                        Time.timeScale = 0.0f; //Stand still!
                        pauseOnFocusLost = true;
                    }

                // In the tutorial the lock always pauses.
                pauseOnFocusLost = IsTutorial ? true : pauseOnFocusLost;
                LevelUI.instance.ScreenLock(pauseOnFocusLost);
            }
            else
            {
                Debug.LogWarning(LevelUI.instance.state + " : GAME FOCUSED");
                if (IsPauseAllowed)
                {
                    LevelUI.instance.SetState(LevelUI.State.PAUSE);
                }
                else
                    if (LevelUI.instance.state != LevelUI.State.REVIVE1)
                    {
                        LevelUI.instance.ScreenUnlock();
                    }

                if (locationManager.IsViewVisible())
                {
                    LevelUI.instance.ScreenLock(true);
                }
            }

        }

        [Inject]
        public TabTale.Publishing.ILocationManager locationManager { get; set; }

        /// <summary>
        /// Removes itself on its first call, so it handles one interstitial result each time it is
        /// added as a listener.
        /// </summary>
        private void AdClosedOrFailed(TabTale.Publishing.LocationResult result)
        {
            interstitialDoneSignal.RemoveListener(AdClosedOrFailed);
        }

        [Inject]
        public InterstitialDoneSignal interstitialDoneSignal { get; set; }
        #region Properties
        /// <summary>
        /// Level 1 is treated as the tutorial.
        /// </summary>
        public bool IsTutorial
        {
            get
            {
                return GetLevelNumber() == 1;
            }
        }

        /// <summary>
        /// Reads through the static Runtime, so it needs a live instance.
        /// </summary>
        public static bool IsPauseAllowed { get { return Runtime.isPauseAllowed; } }
        /// <summary>
        /// Pausing is allowed only in the run state and outside the tutorial.
        /// </summary>
        public override bool isPauseAllowed
        {
            get
            {
                return !IsTutorial &&
                       LevelUI.instance.state == LevelUI.State.RUN;
            }
        }
        #endregion

        /// <summary>
        /// Reads currentLevelState, which CacheFromLevelConfig sets just before it calls this
        /// method.
        /// </summary>
        public override int GetHighScore()
        {
            return currentLevelState.score;
        }
        #endregion

        /// <summary>
        /// Set in Awake and cleared in OnDestroy; it is null while no instance is alive.
        /// </summary>
        public static GameRuntime Runtime = null;
    }
    #endregion
}
