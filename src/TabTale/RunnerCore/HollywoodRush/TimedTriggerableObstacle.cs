/*
 * Moves an obstacle's trigger object back along the player's forward direction by the distance
 * covered in timeOffset seconds at the current modified speed, so the trigger is reached that long
 * before the obstacle.
 */
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class TimedTriggerableObstacle : TriggerableObstacle
    {
        [Header("Timed Triggerable Obstacle")]
        public float timeOffset;
        public Transform triggerObject;

        protected Vector3 _triggerOffset = Vector3.zero;

        public virtual Vector3 SetTriggerOffset()
        {
            // At speed 10 and a timeOffset of 0.5, the offset is 5 units.
            _triggerOffset = PlayerController.player.selfTransform.forward * (GameRuntime.Runtime.modifiedSpeed * timeOffset);
            return _triggerOffset;
        }

        public override void Initialize()
        {
            // The position is reset first, so repeated calls do not add up the offset.
            triggerObject.localPosition = Vector3.zero;
            triggerObject.position  -= SetTriggerOffset();
        }

        public override void Trigger(Collider other, float compensation)
        {
            // The incoming compensation is replaced by 0.
            base.Trigger(other, 0f);
        }
    }
}
