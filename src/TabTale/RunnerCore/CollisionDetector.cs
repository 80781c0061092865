/*
 * Relays Unity trigger callbacks from its collider to the target, which must implement
 * ICollisionListener or the cast throws. Enter events are filtered by InteractionLayerMask. Stay
 * and exit events are sent only when their flags are set, and are not filtered by layer. The
 * interaction members are inert.
 */
namespace TabTale.RunnerCore
{
    using UnityEngine;

    public class CollisionDetector : Interactable
    {
        public MonoBehaviour target;
        public bool detectStay;
        public bool detectExit;

        void OnTriggerEnter(Collider other)
        {
            // The other object's layer as a single bit: layer 9 gives 512. The event passes only
            // if that bit is set in the mask.
            var otherColliderLayer = 1 << other.gameObject.layer;

            if ((InteractionLayerMask & otherColliderLayer) == otherColliderLayer)
            {
                ((ICollisionListener)target).CollisionEnter(_selfCollider, other);
            }
        }

        void OnTriggerStay(Collider other)
        {
            if (detectStay)
            {
                ((ICollisionListener)target).CollisionStay(_selfCollider, other);
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (detectExit)
            {
                ((ICollisionListener)target).CollisionExit(_selfCollider, other);
            }
        }

        public override InteractionDescription GetInteractionDescription(IInteractable other)
        {
            return null;
        }

        public override InteractionDescription GetInteractionDescription(string key)
        {
            return null;
        }

        public override void Interact(InteractionDescription description, IInteractable other)
        {
        }

        public override void InteractSelf(InteractionDescription description)
        {
        }

        public override Animator selfAnimator
        {
            get
            {
                return null;
            }
        }
    }
}
