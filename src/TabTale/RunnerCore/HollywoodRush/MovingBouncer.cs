/*
 * A bouncer that, once triggered, slides backward along its lane's waypoint at a speed tied to the
 * runner's. It drives itself through a per-frame delegate rather than an external mover. It moves
 * only while Move is chained onto updater, so StartMoving adds Move and Stop removes it. Death,
 * the third objective star and the end of idle stop it, and a revive after it was triggered
 * deactivates the object.
 */
using System.Runtime.CompilerServices;
using EnumExtensions;
using UnityEngine;


namespace TabTale.RunnerCore.HollywoodRush
{
    public class MovingBouncer : Bouncer, IMovable
    {
        public VoidDelegate updater;

        protected Waypoint _globalLaneWaypoint = null;
        public float triggerDistance = 5f;
        public float speedMultiplier = 1f;

        protected Vector3 _cachedOffset = Vector3.zero;

        protected override void Awake()
        {
            base.Awake();
            // Update calls updater without a null check, so updater starts as the idle delegate
            // and Stop only ever removes Move from it.
            updater = CoreEventManager.IdleVoid;
        }

        public float GetTriggerDistance()
        {
            return triggerDistance;
        }

        public virtual Vector3 SetCachedOffset()
        {
            // Example: forward (0,0,1), multiplier 1 and trigger distance 5 give (0,0,5); adding a
            // z extent of 0.5 yields (0,0,5.5).
            _cachedOffset = PlayerController.player._selfTransform.forward * speedMultiplier * triggerDistance;
            _cachedOffset[2] += _selfCollider.bounds.extents[2];

            return _cachedOffset;
        }

        public override void Initialize()
        {
            base.Initialize();
            SetCachedOffset();

            transform.position += _cachedOffset;
            // Drops any revive handler left from an earlier trigger, and Stop keeps the bouncer
            // still until Trigger runs.
            GameEventManager.Events.playerRevive -= OnPlayerRevive;

			Stop();
        }

        protected override void Start()
        {
            GameEventManager.Events.playerDeath += OnPlayerDeath;
            GameEventManager.Events.objectiveStarReached += OnStarAchieved;
            GameEventManager.Events.endIdle += Stop;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribing is skipped when the event manager instance is null.
            if (GameEventManager.Events != null)
            {
                GameEventManager.Events.playerDeath -= OnPlayerDeath;
                GameEventManager.Events.objectiveStarReached -= OnStarAchieved;
                GameEventManager.Events.endIdle -= Stop;
                GameEventManager.Events.playerRevive -= OnPlayerRevive;
            }
        }

        void Update()
        {
            updater();
        }

        public override void Trigger(Collider other, float compensation)
        {
            if (animator != null)
            {
                base.Trigger(other, 0f);	//do not compensate
            }

            _globalLaneWaypoint = GetDirectionWaypoint();
            // Compensation is applied here as a shift along the player's forward direction instead
            // of through the base trigger.
            selfTransform.position += PlayerController.player._selfTransform.forward * compensation;
            StartMoving();
            GameEventManager.Events.playerRevive -= OnPlayerRevive;
            GameEventManager.Events.playerRevive += OnPlayerRevive;
        }

        public void Move()
        {
            float distance = speedMultiplier * GameRuntime.Runtime.modifiedSpeed * Time.deltaTime;
            // Relies on Trigger having set the lane waypoint before moving starts.
            selfTransform.position = _globalLaneWaypoint.GetPosition(selfTransform.position, distance, Direction.BACKWARDS);
        }

        protected Waypoint GetDirectionWaypoint()
        {
            Lane lane = Lane.NONE;
            // When several lane flags are set, middle wins over left, and left wins over right.
            if (this.lane.Has(Lane.MIDDLE))
            {
                lane = Lane.MIDDLE;
            }
            else if (this.lane.Has(Lane.LEFT))
            {
                lane = Lane.LEFT;
            }
            else if (this.lane.Has(Lane.RIGHT))
            {
                lane = Lane.RIGHT;
            }

            // The chosen lane's numeric value, shifted right by one, indexes the player's
            // waypoints.
            return PlayerController.player.waypoints[(int)lane >> 1];
        }

        public override void ResetFromPool()
        {
            base.ResetFromPool();

            Stop();
        }

        void OnPlayerDeath(PlayerController player)
        {
            Stop();
        }

        public void StartMoving()
        {
            updater -= Move;
            updater += Move;
        }

        public void Stop()
        {
            updater -= Move;
        }

        void OnPlayerRevive(PlayerController player)
        {
            Clear();
        }

        void OnStarAchieved(int milestone)
        {
            if (milestone == 3)
            {
                Stop();
            }
        }

        public void Clear()
        {
            this.gameObject.SetActive(false);
        }
    }
}
