/*
 * A pickup that is either soft or hard currency. Its pool reset repeats the base steps instead of
 * calling base, and also clears isPitchChained.
 */
namespace TabTale.RunnerCore
{
    using UnityEngine;

    public class Currency : Pickup
    {
        public enum Type
        {
            SOFT,
            HARD
        }

        public Type type;

        public bool isPitchChained = false;

        public override void ResetFromPool()
        {
            gameObject.SetActive(true);
            _selfCollider.enabled = true;
            visual.gameObject.SetActive(true);
            isPitchChained = false;
        }
    }    
}
