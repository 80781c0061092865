/*
 * Base for pooled scene objects that interact. When components are set up, it finds its Animator
 * and its visual child. When handed out again, it re-enables itself. On interaction it asks for a
 * particle effect and fires an animation trigger, both named in the description. Clone asks the
 * assigned pool for an instance by this object's id.
 */
using TabTale.RunnerCore;
using UnityEngine;

public abstract class InteractablePoolable<T> : Interactable, ITransformable, IIdentifiable, IPoolable<T> where T:Component
{
    public Animator animator;

    public Transform visual;

    public virtual ComponentPool<T> pool { get; set; }

    public abstract void Initialize();

    public abstract T CreateInstance(string id);

    public T Clone()
    {
        return pool.Obtain(id);
    }

    [ContextMenu("Setup Components")]
    public override void SetupComponents()
    {
        base.SetupComponents();
        animator = GetComponent<Animator>();

        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }

        if (animator != null)
        {
            animator.applyRootMotion = false;
        }

        // Takes the first child as the visual, so the object needs at least one child; GetChild(0)
        // throws otherwise.
        visual = transform.GetChild(0);
    }

    public override Animator selfAnimator
    {
        get
        {
            return animator;
        }
    }

    public virtual void ResetFromPool()
    {
        gameObject.SetActive(true);
        _selfCollider.enabled = true;
        visual.gameObject.SetActive(true);
    }

    public override void Interact(InteractionDescription description, IInteractable other)
    {
        if ((description.otherEffect != null) && (string.IsNullOrEmpty(description.otherEffect) == false))
        {
            CoreEventManager.Events.requestParticle(description, this, other);
        }

        if ((description.otherAnimationName != null) && (description.otherAnimationName != string.Empty) && (animator != null))
        {
            animator.SetTrigger(description.otherAnimationName);
        }
    }
}
