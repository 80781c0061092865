/*
 * Fires a TriggerableObstacle when the player's interaction collider enters this trigger, passing
 * a signed distance measured along the player's forward. For moving obstacles, Awake shifts the
 * trigger back along that direction by the obstacle's trigger distance so it fires earlier.
 */
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class ObstacleTrigger : BaseTrigger
    {
        public TriggerableObstacle target;

        public override void SetupComponents()
        {
            base.SetupComponents();

            if (target == null)
            {
                target = GetComponentInParent<TriggerableObstacle>();
            }
        }

        protected override void Awake()
        {
            base.Awake();

            IMovable movable = target as IMovable;

            if (null != movable)
            {
                Vector3 offset = movable.SetCachedOffset();
                _selfTransform.localPosition -= offset;

                _selfTransform.localPosition -= PlayerController.player._selfTransform.forward * movable.GetTriggerDistance();
            }
        }

        protected override void OnTriggerEnter(Collider other)
        {
            if (other != PlayerController.player.interactableCollisionDetector._selfCollider)
                return;

            Plane plane = new Plane(-PlayerController.player._selfTransform.forward, _selfCollider.bounds.min);
            float distance = plane.GetDistanceToPoint(other.bounds.max);

            // The trigger is detached while Trigger runs and reattached afterwards. Both calls
            // keep its world position, so movement of the target during Trigger does not carry the
            // trigger with it.
            _selfTransform.parent = null;
            target.Trigger(other, distance);
            _selfTransform.SetParent(target.selfTransform);
        }
    }
}
