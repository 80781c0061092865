using System.Collections;
using UnityEngine;

namespace TabTale.RunnerCore
{
    /// <summary>
    /// Anything the runner collects. All pickups share one pool, keyed by prefab name under
    /// "Pickups/"; CoreTrack sets the layer, mask and pool in its Awake.
    /// </summary>
    public class Pickup : InteractablePoolable<Pickup>
    {
        /// <summary>
        /// -1 until CoreTrack.Awake resolves the Pickup layer.
        /// </summary>
        public static int Layer = -1;

        public static int Mask;

        public static ComponentPool<Pickup> Pool;

        /// <summary>
        /// A hop over a moving obstacle lasts this long and clears its top by this much.
        /// </summary>
        private const float BounceDuration = 0.5f;
        private const float BounceClearance = 0.5f;

        private Coroutine _bounce;

        /// <summary>
        /// Takes an inactive instance of the prefab from the pool; the caller resets and places it.
        /// </summary>
        public static Pickup Create(string prefab)
        {
            return Pool.Obtain(prefab);
        }

        /// <summary>
        /// A freed coin is announced first, so the magnet and double fields drop it.
        /// </summary>
        public static void FreeToPool(Pickup pickup)
        {
            if (pickup is Currency)
            {
                CoreEventManager.Events.currencyFreed(pickup);
            }

            Pool.Free(pickup, pickup.id);
        }

        /// <summary>
        /// Drops the pool with its scene; the next CoreTrack.Awake makes a new one.
        /// </summary>
        public static void ReleasePool()
        {
            Pool = null;
        }

        public override ComponentPool<Pickup> pool
        {
            get
            {
                return Pool;
            }

            set
            {
                Pool = value;
            }
        }

        public override void Initialize()
        {
        }

        public override Pickup CreateInstance(string id)
        {
            return Create(id);
        }

        /// <summary>
        /// The player looks interactions up (CorePlayerController.GetInteractionDescription); nothing asks an
        /// interactable pickup for one.
        /// </summary>
        public override InteractionDescription GetInteractionDescription(IInteractable other)
        {
            return null;
        }

        public override InteractionDescription GetInteractionDescription(string key)
        {
            return null;
        }

        /// <summary>
        /// With no partner the pickup plays the other side of the description on itself.
        /// </summary>
        public override void InteractSelf(InteractionDescription description)
        {
            Interact(description, this);
        }

        /// <summary>
        /// Hops up over the obstacle whose detector touched it and comes back down where it was,
        /// so the obstacle passes underneath. A pickup already in the air ignores further hits.
        /// </summary>
        public void EnterBounceState(Collider detector)
        {
            if (_bounce != null)
            {
                return;
            }

            float height = detector.bounds.max.y - transform.position.y + BounceClearance;
            _bounce = StartCoroutine(Bounce(height));
        }

        private IEnumerator Bounce(float height)
        {
            // Moves by the change in height each frame, so a magnet pull at the same time still
            // applies.
            float timer = 0f;
            float lastHeight = 0f;
            while (timer < BounceDuration)
            {
                timer = Mathf.Min(timer + Time.deltaTime, BounceDuration);
                float ratio = timer / BounceDuration;
                float currentHeight = 4f * height * ratio * (1f - ratio);
                transform.position += Vector3.up * (currentHeight - lastHeight);
                lastHeight = currentHeight;
                yield return null;
            }

            _bounce = null;
        }

        /// <summary>
        /// Collecting or freeing a pickup ends its hop.
        /// </summary>
        protected virtual void OnDisable()
        {
            if (_bounce != null)
            {
                StopCoroutine(_bounce);
                _bounce = null;
            }
        }
    }
}
