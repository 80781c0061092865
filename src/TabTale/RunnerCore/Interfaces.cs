using UnityEngine;

namespace TabTale.RunnerCore
{
    public interface ITransformable
    {
        Transform selfTransform { get; }
    }

    public interface ICollidable
    {
        Collider selfCollider { get; }
    }

    /// <summary>
    /// The id is also the pool key of a pooled object.
    /// </summary>
    public interface IIdentifiable
    {
        string id { get; }
    }

    public interface IAnimated
    {
    }

    /// <summary>
    /// Anything that takes part in the interaction system: it names the description of a contact and plays its side.
    /// </summary>
    public interface IInteractable : ITransformable, ICollidable, IIdentifiable
    {
        InteractionDescription GetInteractionDescription(IInteractable other);
        InteractionDescription GetInteractionDescription(string key);
        void Interact(InteractionDescription description, IInteractable other);
        void InteractSelf(InteractionDescription description);
    }

    /// <summary>
    /// Receives the trigger contacts that a CollisionDetector forwards.
    /// </summary>
    public interface ICollisionListener
    {
        void CollisionEnter(Collider detector, Collider other);
        void CollisionStay(Collider detector, Collider other);
        void CollisionExit(Collider detector, Collider other);
    }

    public interface ISubscribable
    {
    }

    public interface IRunListener
    {
    }

    public interface IBouncer
    {
    }

    public interface IPoolable<T> where T : Component
    {
    }
}
