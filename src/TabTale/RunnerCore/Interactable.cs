/*
 * Base for every object in the interaction system. It finds its collider and rigidbody, makes them
 * a kinematic trigger without gravity, and caches its transform. It exposes these, with a lane and
 * an id, through the interfaces it implements. Subclasses supply the interaction lookups, the
 * interaction handling and an Animator.
 */
namespace TabTale.RunnerCore
{
    using UnityEngine;

    [RequireComponent(typeof(Collider))]
    [RequireComponent(typeof(Rigidbody))]
    public abstract class Interactable : MonoBehaviour, ITransformable, ICollidable, IIdentifiable, IAnimated, IInteractable
    {
        [Header("Interactable")]
        public Rigidbody _selfRigidBody;

        public Collider _selfCollider;

        protected Transform _selfTransform;

        protected Lane _lane = Lane.MIDDLE;

        public Transform selfTransform
        {
            get
            {
                return _selfTransform;
            }
        }

        public Collider selfCollider
        {
            get
            {
                return _selfCollider;
            }
        }

        public Rigidbody selfRigidBody
        {
            get
            {
                return _selfRigidBody;
            }
        }

        /// <summary>
        /// The layers this object reacts to; CollisionDetector tests entering colliders against it.
        /// </summary>
        public LayerMask InteractionLayerMask;

        public virtual Lane lane
        {
            get
            {
                return _lane;
            }

            set
            {
                _lane = value;
            }
        }

        /// <summary>
        /// Runs on Awake and from the editor context menu; a component on the object itself wins
        /// over one in its children.
        /// </summary>
        [ContextMenu("Setup Components")]
        public virtual void SetupComponents()
        {
            _selfCollider = GetComponent<Collider>();
            if (_selfCollider == null)
            {
                _selfCollider = GetComponentInChildren<Collider>();
            }

            // Triggers raise enter, stay and exit callbacks without physical pushback, and a
            // kinematic body without gravity is not moved by physics.
            _selfCollider.isTrigger = true;

            _selfRigidBody = GetComponent<Rigidbody>();
            if (_selfRigidBody == null)
            {
                _selfRigidBody = GetComponentInChildren<Rigidbody>();
            }

            _selfRigidBody.isKinematic = true;
            _selfRigidBody.useGravity = false;
            _selfTransform = transform;
        }

        protected virtual void Awake()
        {
            SetupComponents();
        }

        /// <summary>
        /// The GameObject name, which InteractablePoolable.Clone passes to its pool.
        /// </summary>
        public virtual string id
        {
            get
            {
                return name;
            }
        }

        public abstract InteractionDescription GetInteractionDescription(IInteractable other);

        public abstract InteractionDescription GetInteractionDescription(string key);

        public abstract void Interact(InteractionDescription description, IInteractable other);

        public abstract void InteractSelf(InteractionDescription description);

        public abstract Animator selfAnimator { get; }
    }
}
