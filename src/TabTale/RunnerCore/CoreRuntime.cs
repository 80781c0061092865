/*
 * Base for per-run game state. It caches settings from the core game config and listens to
 * CoreEventManager events to count distance, score, currencies, revives and avoided obstacles.
 * Per-frame work runs through a single updater delegate that Update calls, and event handlers swap
 * its contents. Run start adds duration tracking and the speed-up cooldown, speed-up replaces the
 * cooldown with acceleration, and level restart replaces everything with a one-frame restart step.
 * WriteProgress pushes the finished run's score and soft currency into the injected state models.
 */
namespace TabTale.RunnerCore
{
    using Analytics;
    using UnityEngine;

    public abstract class CoreRuntime<T> : GameView, ISubscribable where T : GameView
    {
        [Inject]
        public CurrencyStateModel currencyState { get; set; }

        [Inject]
        public InventoryStateModel inventory { get; set; }

        [Inject]
        public MatchStateModel matchState { get; set; }

        [Inject]
        public CoreGameConfigModel coreGameConfigModel { get; set; }

        [Inject]
        public AnalyticsService analyticsService { get; set; }

        [Inject]
        public AchievementManager achievementManager { get; set; }

        [Inject]
        public InteractionManager interactionManager { get; set; }

        [Inject]
        public ISocialService socialService { get; set; }

        [Inject]
        public LeaderboardConfigModel leaderbordConfig { get; set; }

        [Inject]
        public GeneralParameterConfigModel generalParameter { get; set; }

        protected VoidDelegate updater;

        /// <summary>
        /// Set by WriteProgress from GetTotalScore.
        /// </summary>
        public int totalScore;

        protected float _speed;

        public float speed
        {
            get
            {
                return _speed;
            }
            set
            {
                _speed = value;
            }
        }

        protected float _currentSpeedMultiplier = 1;

        protected float _currentSpeedOffset;

        /// <summary>
        /// Base speed scaled, then shifted: speed 10 with multiplier 1.5 and offset 2 gives 17.
        /// </summary>
        public float modifiedSpeed
        {
            get
            {
                return _speed * _currentSpeedMultiplier + _currentSpeedOffset;
            }
        }

        /// <summary>
        /// Replaces the previous modifiers rather than stacking on them; calling with no arguments
        /// restores the plain speed.
        /// </summary>
        public void ModifySpeed(float multiplier = 1, float offset = 0)
        {
            _currentSpeedMultiplier = multiplier;
            _currentSpeedOffset = offset;
        }

        protected int _maxReviveCount;
        protected int _reviveCostMultiplier;
        protected float _reviveDuration;
        protected int _pointsPerUnit;
        protected float _chaseDuration;
        protected float _gravity;

        public float reviveDuration
        {
            get
            {
                return _reviveDuration;
            }
        }

        public int pointsPerUnit
        {
            get
            {
                return _pointsPerUnit;
            }
        }

        public float chaseDuration
        {
            get
            {
                return _chaseDuration;
            }
        }

        public float gravity
        {
            get
            {
                return _gravity;
            }
        }

        /// <summary>
        /// Copies config values into fields so frame code reads fields. It needs the injected
        /// config, and is reached through CacheFromConfigs from Start and from LevelRestartUpdater.
        /// </summary>
        protected void CacheFromCoreGameConfig()
        {
            _reviveCostMultiplier = coreGameConfigModel.reviveCostMultiplier;
            _pointsPerUnit = coreGameConfigModel.pointsPerUnit;
            _chaseDuration = coreGameConfigModel.chaseDuration;
            _reviveDuration = coreGameConfigModel.reviveDuration;
            _maxReviveCount = coreGameConfigModel.maxReviveCount;
            _gravity = coreGameConfigModel.gravity;
            // A configured maximum of zero means no limit, because int.MaxValue keeps the count
            // check in ReviveAvailable true.
            if (_maxReviveCount == 0)
            {
                _maxReviveCount = int.MaxValue;
            }
        }

        public int softCurrencyCollected = 0;

        public int hardCurrencyCollected = 0;

        public float runScore;

        public int highScore;

        public float distanceRan;

        public float runDuration;

        public int Score
        {
            get
            {
                return (int)runScore;
            }
        }

        protected float _baseMultiplier = 1;

        public float tempMultiplier = 1;

        /// <summary>
        /// Product of the permanent multiplier, raised by score-multiplier events, and
        /// tempMultiplier: 2 × 1.5 = 3.
        /// </summary>
        public float totalMultiplier
        {
            get
            {
                return _baseMultiplier * tempMultiplier;
            }
        }

        protected int _reviveCost = 1;

        /// <summary>
        /// Upper bound on the revive cost; once _reviveCost passes 512, ReviveAvailable returns
        /// false.
        /// </summary>
        private int _maxReviveCost = 512;

        public int reviveCost
        {
            get
            {
                return _reviveCost;
            }
        }

        protected int _reviveCount = 0;

        public int reviveCount
        {
            get
            {
                return _reviveCount;
            }
        }

        public int obstaclesJumpAvoided = 0;

        public int obstaclesRollAvoided = 0;

        /// <summary>
        /// When false, OnRunStart skips adding the speed-up cooldown step.
        /// </summary>
        protected bool _speedUp = true;

        protected float _targetSpeed = 10f;

        protected float _speedUpTimer = 1f;

        protected float _currentCooldown = 1f;

        /// <summary>
        /// The updater starts as the idle delegate so Update has something to call before any run
        /// starts. Configs are cached before subscribing.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            updater = CoreEventManager.IdleVoid;
            CacheFromConfigs();
            Subscribe();
        }

        protected virtual void CacheFromConfigs()
        {
            CacheFromCoreGameConfig();
        }

        /// <summary>
        /// Unsubscribes first so calling Subscribe twice never registers a handler twice; removing
        /// a handler that was never added is a no-op for C# delegates.
        /// </summary>
        public virtual void Subscribe()
        {
            Unsubscribe();
            CoreEventManager.Events.runStart += OnRunStart;
            CoreEventManager.Events.gameSpeedUp += OnRunSpeedUp;
            CoreEventManager.Events.softCurrencyCollected += OnSoftCurrencyCollected;
            CoreEventManager.Events.hardCurrencyCollected += OnHardCurrencyCollected;
            CoreEventManager.Events.spawnHardCurrency += OnSpawnHardCurrency;
            CoreEventManager.Events.spawnPowerup += OnSpawnPowerup;
            CoreEventManager.Events.scoreMultiplierIncreased += OnScoreMultiplierIncreased;
            CoreEventManager.Events.distanceRan += OnDistanceRan;
            // This handler is bound to the current interactionManager object. Unsubscribe removes
            // it only while the property still holds that same object.
            CoreEventManager.Events.levelUnload += interactionManager.Clear;
            CoreEventManager.Events.levelRestart += OnLevelRestart;
            CoreEventManager.Events.runPause += OnRunPause;
            CoreEventManager.Events.runResume += OnRunResume;
            CoreEventManager.Events.obstacleJumpAvoided += OnObststacleJumpAvoided;
            CoreEventManager.Events.obstacleRollAvoided += OnObststacleRollAvoided;
            CoreEventManager.Events.trackSpawnSpikeSegment += OnSpawnSpikeSegment;
            CoreEventManager.Events.trackZoneChange += OnZoneChange;
            
            _isSubscribed = true;
        }
        
        public virtual void Unsubscribe()
        {
            CoreEventManager.Events.runStart -= OnRunStart;
            CoreEventManager.Events.gameSpeedUp -= OnRunSpeedUp;
            CoreEventManager.Events.softCurrencyCollected -= OnSoftCurrencyCollected;
            CoreEventManager.Events.hardCurrencyCollected -= OnHardCurrencyCollected;
            CoreEventManager.Events.spawnHardCurrency -= OnSpawnHardCurrency;
            CoreEventManager.Events.spawnPowerup -= OnSpawnPowerup;
            CoreEventManager.Events.scoreMultiplierIncreased -= OnScoreMultiplierIncreased;
            CoreEventManager.Events.distanceRan -= OnDistanceRan;
            CoreEventManager.Events.levelUnload -= interactionManager.Clear;
            CoreEventManager.Events.levelRestart -= OnLevelRestart;
            CoreEventManager.Events.runPause -= OnRunPause;
            CoreEventManager.Events.runResume -= OnRunResume;
            CoreEventManager.Events.obstacleJumpAvoided -= OnObststacleJumpAvoided;
            CoreEventManager.Events.obstacleRollAvoided -= OnObststacleRollAvoided;
            CoreEventManager.Events.trackSpawnSpikeSegment -= OnSpawnSpikeSegment;
            CoreEventManager.Events.trackZoneChange -= OnZoneChange;

            _isSubscribed = false;
        }

        protected bool _isSubscribed = false;

        public bool isSubscribed { get { return _isSubscribed; } }

        protected abstract void OnSpawnHardCurrency();

        protected abstract void OnSpawnPowerup();

        protected abstract void OnSpawnSpikeSegment();

        protected abstract void OnZoneChange();

        protected virtual void OnRunStart()
        {
            // Each step is removed before being added, so a repeated run start leaves one copy of
            // each in the updater.
            if (_speedUp)
            {
                updater -= SpeedUpCooldownUpdate;
                updater += SpeedUpCooldownUpdate;
            }

            updater -= TrackDuration;
            updater += TrackDuration;
        }

        protected virtual void OnRunPause()
        {
            // With timeScale 0, Time.deltaTime reads zero, so TrackDuration adds nothing while
            // paused even though Update keeps running.
            Time.timeScale = 0;
        }

        protected virtual void OnRunResume()
        {
            Time.timeScale = 1;
        }

        /// <summary>
        /// The cooldown step is dropped and acceleration takes its place; TrackDuration stays.
        /// </summary>
        protected virtual void OnRunSpeedUp()
        {
            updater -= SpeedUpCooldownUpdate;
            updater += Accelerate;
        }

        protected virtual void OnLevelRestart()
        {
            // Assigning replaces every step, including TrackDuration and Accelerate, so the next
            // frame runs only the restart step. Revive cost goes back to 1 and the run counters to
            // zero, while the multipliers and avoided-obstacle counts are left as they are.
            updater = LevelRestartUpdater;
            runScore = 0f;

            softCurrencyCollected = 0;
            _reviveCount = 0;
            _reviveCost = 1;
            runDuration = 0;
            distanceRan = 0;
            hardCurrencyCollected = 0;
        }

        protected virtual void OnSoftCurrencyCollected(Currency currency, int value)
        {
            softCurrencyCollected += value;
        }

        /// <summary>
        /// Hard currency is credited to the currency state at once, unlike soft currency, which is
        /// only credited in WriteProgress.
        /// </summary>
        protected virtual void OnHardCurrencyCollected(Currency currency, int value)
        {
            hardCurrencyCollected += value;
            currencyState.IncreaseCurrency(Currency.Type.HARD, value);
        }

        protected virtual void OnObststacleJumpAvoided(Collider obstacle)
        {
            obstaclesJumpAvoided++;
        }

        protected virtual void OnObststacleRollAvoided(Collider obstacle)
        {
            obstaclesRollAvoided++;
        }

        protected virtual void OnScoreMultiplierIncreased(float value)
        {
            // Adds to the permanent multiplier; OnLevelRestart does not reset it.
            _baseMultiplier += value;
        }

        protected virtual void OnDistanceRan(float value)
        {
            distanceRan += value;
            // Points for this distance times the multiplier truncated to an int: value 2,
            // pointsPerUnit 5 and totalMultiplier 1.5 give 2 × 5 × 1 = 10.
            float score = value * _pointsPerUnit;
            score *= (int)totalMultiplier;

            runScore += score;

            CoreEventManager.Events.scoreIncreased(score);

            // Raised on every distance event while the run score exceeds highScore, not once per
            // run.
            if (IsHighScore())
            {
                CoreEventManager.Events.highScoreReached();
            }
        }

        protected virtual void Update()
        {
            updater();
        }

        protected virtual void TrackDuration()
        {
            runDuration += Time.deltaTime;
            CoreEventManager.Events.runDuration(Time.deltaTime);
        }

        protected abstract void SpeedUpCooldownUpdate();

        protected abstract void Accelerate();

        /// <summary>
        /// Runs for one frame after a restart. It returns the updater to idle, re-reads configs and
        /// only then reports levelRestartCompleted, so listeners see fresh values.
        /// </summary>
        protected virtual void LevelRestartUpdater()
        {
            updater = CoreEventManager.IdleVoid;
            CacheFromConfigs();
            CoreEventManager.Events.levelRestartCompleted();
        }

        public bool IsHighScore()
        {
            return runScore > highScore;
        }

        public bool ReviveAvailable()
        {
            // Both limits must hold: cost at most 512, and fewer revives than the configured
            // maximum.
            return _reviveCost <= _maxReviveCost && _reviveCount < _maxReviveCount;
        }

        public int GetLevelNumber()
        {
            var levelString = matchState.GetLevel();
            var levelNumber = 0;
            // A level string that does not parse leaves levelNumber at 0, which is returned.
            int.TryParse(levelString, out levelNumber);
            return levelNumber;
        }

        public bool CheckHardCurrencyRequirements(out int deficiency)
        {
            int hardCurrencyAmount = currencyState.GetCurrencyAmount(Currency.Type.HARD);
            // A positive deficiency is the hard currency still missing: cost 4 with 1 held gives 3
            // and false. Zero or negative means the revive is affordable.
            deficiency = _reviveCost - hardCurrencyAmount;

            return deficiency <= 0;
        }

        public virtual void WriteProgress()
        {
            // Stores the total score in the match state and credits the run's soft currency. It
            // adds, so calling it twice credits twice.
            totalScore = GetTotalScore();
            matchState.SetScore(totalScore);
            currencyState.IncreaseCurrency(Currency.Type.SOFT, softCurrencyCollected);
        }

        public virtual int GetTotalScore()
        {
            return (int)runScore;
        }

        public abstract int GetHighScore();

        public virtual bool isPauseAllowed
        {
            get
            {
                return true;
            }
        }
    }
}
