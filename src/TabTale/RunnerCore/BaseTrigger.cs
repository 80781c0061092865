/*
 * Base for trigger zones that sit outside the interaction flow. Both description lookups return
 * null and the interaction calls do nothing, so subclasses only write OnTriggerEnter.
 */
namespace TabTale.RunnerCore
{
    using UnityEngine;

    public abstract class BaseTrigger : Interactable
    {
        public const string LayerName = "Trigger";
        
        /// <summary>
        /// Stays -1 until CoreTrack.Awake resolves the Trigger layer and its mask.
        /// </summary>
        public static int Layer = -1;

        public static int Mask;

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

        protected abstract void OnTriggerEnter(Collider other);
    }
}
