/*
 * Base for the track builder. On Awake it resolves the physics layers and masks for pickups,
 * bouncers, obstacles and triggers, and creates the shared pickup and obstacle pools. It then
 * subscribes to restart, initialization, powerup and particle events that subclasses handle.
 * Per-frame work goes through the updater delegate, which stays idle until a subclass assigns it.
 * Powerups are registered with AddPowerup, and FinishPowerupSetup sums their weights.
 */
namespace TabTale.RunnerCore
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using Random = UnityEngine.Random;
    using VacuumShaders.CurvedWorld;

    public abstract class CoreTrack : GameView, ISubscribable
    {
        [Inject]
        public GeneralParameterConfigModel generalParameters {get;set;}

        [Inject]
        public MatchEndSignal matchendSignal { get; set; }

        [Inject]
        public ReportSegmentsSignal reportSegmentsSignal { get; set; }

        [Inject]
        public MatchStateModel matchStateModel { get; set; }

        [Inject]
        public InteractionManager interactionManager {get;set;}
        
        public Waypoint left;
        public Waypoint middle;
        public Waypoint right;

        /// <summary>
        /// Pools created with resource path prefixes for track tiles, scenery and special arcs.
        /// </summary>
        protected ComponentPool<Transform> trackTilesPool = new ComponentPool<Transform>("TrackTiles/");
        protected ComponentPool<Transform> propsPool = new ComponentPool<Transform>("Scenery/");
        protected ComponentPool<Arc> arcPool = new ComponentPool<Arc>("Specials/");

        /// <summary>
        /// -1 until FinishPowerupSetup has summed the weights.
        /// </summary>
        protected float powerupTotalWeights = -1;
        public List<WeightedItem> availablePowerups = new List<WeightedItem>();

        protected VoidDelegate updater;
        protected CurvedWorld_GlobalController curvedWorld;

        public LayerMask allButPlayer;

        protected Vector3 lastAnchor = -Vector3.forward;

        protected List<LevelSegment> segmentReport = new List<LevelSegment>(20);

        /// <summary>
        /// The statics set here are shared by every Pickup, Bouncer, Obstacle and BaseTrigger.
        /// Until this runs, the Bouncer and BaseTrigger layers read -1 and their masks 0. Each
        /// Awake replaces the static pickup and obstacle pools with new ones.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            updater = CoreEventManager.IdleVoid;

            Pickup.Layer = LayerMask.NameToLayer("Pickup");
            Pickup.Mask = LayerMask.GetMask("Pickup");
            Pickup.Pool = new ComponentPool<Pickup>("Pickups/");

            Bouncer.Layer = LayerMask.NameToLayer(Bouncer.LayerName);
            Bouncer.Mask = LayerMask.GetMask(Bouncer.LayerName);

            Obstacle.Layer = LayerMask.NameToLayer("Obstacle");
            Obstacle.Mask = LayerMask.GetMask("Obstacle");
            Obstacle.Pool = new ComponentPool<Obstacle>("Obstacles/");

            BaseTrigger.Layer = LayerMask.NameToLayer(BaseTrigger.LayerName);
            BaseTrigger.Mask = LayerMask.GetMask(BaseTrigger.LayerName);

            Subscribe();
        }

        protected abstract void OnLevelRestart();

        protected abstract void OnLevelRestartCompleted();

        protected abstract void OnGameInitialized();

        protected abstract void OnParticleRequested(InteractionDescription description, IInteractable first, IInteractable other);

        protected bool _isSubscribed = false;

        /// <summary>
        /// Unsubscribes first so repeated calls leave one registration per event.
        /// </summary>
        public virtual void Subscribe()
        {
            Unsubscribe();
            CoreEventManager.Events.levelRestart += OnLevelRestart;
            CoreEventManager.Events.levelRestartCompleted += OnLevelRestartCompleted;
            CoreEventManager.Events.gameInitialized += OnGameInitialized;
            CoreEventManager.Events.powerupCollected += OnPowerupCollected;
            CoreEventManager.Events.requestParticle += OnParticleRequested;
            
            _isSubscribed = true;
        }

        public virtual void Unsubscribe()
        {
            CoreEventManager.Events.levelRestart -= OnLevelRestart;
            CoreEventManager.Events.levelRestartCompleted -= OnLevelRestartCompleted;
            CoreEventManager.Events.gameInitialized -= OnGameInitialized;
            CoreEventManager.Events.powerupCollected -= OnPowerupCollected;
            CoreEventManager.Events.requestParticle -= OnParticleRequested;

            _isSubscribed = false;
        }

        public virtual bool isSubscribed { get { return _isSubscribed; } }

        protected abstract void OnRunEnd();

        protected abstract void OnPowerupCollected(int typeValue);

        /// <summary>
        /// Calls whatever the updater currently holds; it starts as the idle delegate, so nothing
        /// runs until a subclass assigns a step.
        /// </summary>
        protected void Update()
        {
            updater();
        }

        protected abstract void GameUpdate();

        protected Routine _segmentCreationNode;

        protected abstract void AddNewSegmentToTrack();

        protected abstract void InitializeTrack();

        protected abstract void InitializeSegmentOverrides();

        protected abstract bool InitializeTrackWithSegmentOverrides();

        protected abstract void ClearTrack();

        public enum SegmentCreationType
        {
            NORMAL,
            OVERRIDE_PICK_RANDOM,
            OVERRIDE_EXACT_ORDER
        }

        public abstract IEnumerable CreateAll();

        /// <summary>
        /// Returns the waypoint it was given, unchanged.
        /// </summary>
        public Waypoint ActivateWaypoint(Waypoint toActivate)
        {
            return toActivate;
        }

        /// <summary>
        /// Only appends; powerupTotalWeights is not updated until FinishPowerupSetup is called.
        /// </summary>
        public virtual void AddPowerup(WeightedItem powerupDescription)
        {
            availablePowerups.Add(powerupDescription);
        }

        /// <summary>
        /// Recomputes the total from scratch: weights 100 and 50 give 150, and an empty list gives
        /// 0.
        /// </summary>
        public virtual void FinishPowerupSetup()
        {
            powerupTotalWeights = 0;
            for (int i = 0, l = availablePowerups.Count; i < l; i++)
            {
                powerupTotalWeights += availablePowerups[i].weight;
            }
        }
    }

    /// <summary>
    /// A named entry with a relative weight, 100 by default. Clone returns a separate copy, so
    /// changing its weight leaves the original alone.
    /// </summary>
    public class WeightedItem
    {
        public string name = string.Empty;
        public float weight = 100f;

        public WeightedItem Clone()
        {
            return new WeightedItem { name = name, weight = weight };
        }
    }
}
