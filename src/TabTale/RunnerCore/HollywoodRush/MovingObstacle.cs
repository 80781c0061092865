using EnumExtensions;
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// 
    /// Class for Moving Obstacles. Implements the Move logic from IMovable class.
    /// It's updated by the Mover, to optimize the updates for moving objects.
    /// </summary>
    public class MovingObstacle : TriggerableObstacle, ICollisionListener, IMovable
    {
        /// <summary>
        /// Lane Target where the obstacle is going to Move.
        /// </summary>
        protected Waypoint _globalLaneWaypoint = null;

        /// <summary>
        /// distance from the player to activate the obstacle
        /// also the speed at which the obstacle will travel TRIGGER_DISTANCE / Time
        /// </summary>
        [HideInInspector]
        public float triggerDistance = 5f;

        /// <summary>
        /// Custom speed multiplier for this Obstacle.
        /// will be applyed based of the ratio of runner speed and this speed.
        /// </summary>
        public float speedMultiplier = 1f;

        /// <summary>
        /// Cached offset to place the Obstacle back at the end of the level when out of boundaries.
        /// </summary>
        protected Vector3 _cachedOffset = Vector3.zero;

        #region Mono

        protected override void Awake()
        {
            base.Awake();
            // The transform is cached here because Move and Trigger set its position every frame.
            _selfTransform = transform;
        }

        /// <summary>
        /// Left empty on purpose, replacing the base Start. Death, star and idle events are handled
        /// by the Mover.
        /// </summary>
        protected override void Start()
        {
        }

        #endregion

        /// <summary>
        /// Empty because the Mover drives movement; being in the Mover's list is what makes this
        /// obstacle move.
        /// </summary>
        public void StartMoving()
        {
        }

        public void Move()
        {
            float distance = speedMultiplier * GameRuntime.Runtime.modifiedSpeed * Time.deltaTime;
            // The obstacle moves backwards along the lane waypoint at speedMultiplier times the
            // runner's modified speed. _globalLaneWaypoint must have been set by Trigger first.
            _selfTransform.position = _globalLaneWaypoint.GetPosition(_selfTransform.position, distance, Direction.BACKWARDS);
        }

        public void Stop()
        {
        }

        public float GetTriggerDistance()
        {
            return triggerDistance;
        }

        /// <summary>
        /// The offset is forward times speedMultiplier times triggerDistance, plus half the
        /// collider depth on z. For example, a multiplier of 2, a distance of 5 and an extent of 1
        /// give a z of 11.
        /// </summary>
        public virtual Vector3 SetCachedOffset()
        {
            _cachedOffset = PlayerController.player._selfTransform.forward * speedMultiplier * triggerDistance;
            _cachedOffset[2] += _selfCollider.bounds.extents[2];

            return _cachedOffset;
        }

        public virtual void Clear()
        {
            this.gameObject.SetActive(false);
        }

        public override void Initialize()
        {
            // base.Initialize is not called here; the obstacle is only moved ahead by the cached
            // offset.
            SetCachedOffset();

            _selfTransform.position += _cachedOffset;
            Stop();
        }

        protected Waypoint GetDirectionWaypoint()
        {
            Lane lane = Lane.NONE;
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

            return PlayerController.player.waypoints[(int)lane >> 1];
        }

        public override void Trigger(Collider other, float compensation)
        {
            if (animator != null)
            {
                // A zero is passed so compensation is applied once, as the position shift below.
                base.Trigger(other, 0f);	//do not compensate
            }

            _globalLaneWaypoint = GetDirectionWaypoint();
            _selfTransform.position += PlayerController.player._selfTransform.forward * compensation;
            // Being added to the Mover starts the movement. The Mover ignores an obstacle that is
            // already listed.
            Track.instance.obstacleMover.Add(this);
        }

        public override void ResetFromPool()
        {
            base.ResetFromPool();

            Stop();
        }

        public void CollisionEnter(Collider detector, Collider other)
        {
            // Only pickups that are not children of this obstacle are bounced, so the obstacle's
            // own attached pickups are skipped.
            if (other.gameObject.layer == Pickup.Layer
                && this.gameObject.transform != other.gameObject.transform.parent)
            {
                // Assumes every object on the pickup layer carries a Pickup component.
                Pickup pickup = other.GetComponent<Pickup>();
                pickup.EnterBounceState(detector);
            }
        }

        public void CollisionStay(Collider detector, Collider other)
        {
        }

        public void CollisionExit(Collider detector, Collider other)
        {
        }

        void OnDisable()
        {
            // Track.instance can already be gone during teardown, so the check avoids a null
            // access when disabling.
            if (Track.instance != null)
            {
                Track.instance.obstacleMover.Remove(this);
            }
        }
    }
}
