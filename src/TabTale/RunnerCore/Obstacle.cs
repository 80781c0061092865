using TabTale.RunnerCore.HollywoodRush;
using UnityEngine;

namespace TabTale.RunnerCore
{
    /// <summary>
    /// Something on the track the runner can stand on, bump into or die against. All obstacles
    /// share one pool, keyed by prefab name under "Obstacles/"; CoreTrack sets the layer, mask and
    /// pool in its Awake.
    /// </summary>
    public class Obstacle : InteractablePoolable<Obstacle>
    {
        /// <summary>
        /// -1 until CoreTrack.Awake resolves the Obstacle layer.
        /// </summary>
        public static int Layer = -1;

        public static int Mask;

        public static ComponentPool<Obstacle> Pool;

        /// <summary>
        /// The rail along the obstacle's top surface, which the runner stands on.
        /// </summary>
        [Header("Obstacle")]
        public Waypoint waypoint;

        /// <summary>
        /// Set on ramps: the runner walks up them instead of hitting their front.
        /// </summary>
        public bool noFrontalInteraction = false;

        public DeathType deathType = DeathType.NORMAL;

        /// <summary>
        /// Takes an inactive instance of the prefab from the pool; the caller resets and places it.
        /// </summary>
        public static Obstacle Create(string prefab)
        {
            return Pool.Obtain(prefab);
        }

        public static void FreeToPool(Obstacle obstacle)
        {
            Pool.Free(obstacle, obstacle.id);
        }

        /// <summary>
        /// Drops the pool with its scene; the next CoreTrack.Awake makes a new one.
        /// </summary>
        public static void ReleasePool()
        {
            Pool = null;
        }

        public override ComponentPool<Obstacle> pool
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

        protected virtual void Start()
        {
        }

        /// <summary>
        /// Called once the obstacle and everything attached to it are placed in their segment;
        /// a plain obstacle has nothing left to set up.
        /// </summary>
        public override void Initialize()
        {
        }

        public override Obstacle CreateInstance(string id)
        {
            return Create(id);
        }

        /// <summary>
        /// The player looks interactions up (CorePlayerController.GetInteractionDescription); nothing asks an
        /// interactable obstacle for one.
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
        /// With no partner the obstacle plays the other side of the description on itself.
        /// </summary>
        public override void InteractSelf(InteractionDescription description)
        {
            Interact(description, this);
        }
    }
}
