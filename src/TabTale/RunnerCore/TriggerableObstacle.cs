using TabTale.RunnerCore.HollywoodRush;
using UnityEngine;

namespace TabTale.RunnerCore
{
    /// <summary>
    /// An obstacle that acts when an ObstacleTrigger ahead of it sees the runner: the base plays
    /// its animator trigger. Its animation stops with the run (death, third star, end idle) and
    /// goes on after a revive or when the obstacle is reused.
    /// </summary>
    public class TriggerableObstacle : Obstacle
    {
        [Header("Triggerable Obstacle")]
        public string triggerName = "trigger";

        /// <summary>
        /// compensation is how far the runner already is past the trigger; the stand-in animator
        /// has no clip time to skip, so the base only fires the trigger.
        /// </summary>
        public virtual void Trigger(Collider other, float compensation)
        {
            if (animator != null)
            {
                animator.SetTrigger(triggerName);
            }
        }

        protected override void Start()
        {
            base.Start();

            GameEventManager.Events.playerDeath += OnPlayerDeath;
            GameEventManager.Events.playerRevive += OnPlayerRevive;
            GameEventManager.Events.objectiveStarReached += OnStarReached;
            GameEventManager.Events.endIdle += Freeze;
        }

        protected virtual void OnDestroy()
        {
            if (GameEventManager.Events != null)
            {
                GameEventManager.Events.playerDeath -= OnPlayerDeath;
                GameEventManager.Events.playerRevive -= OnPlayerRevive;
                GameEventManager.Events.objectiveStarReached -= OnStarReached;
                GameEventManager.Events.endIdle -= Freeze;
            }
        }

        public override void ResetFromPool()
        {
            base.ResetFromPool();
            SetAnimating(true);
        }

        private void OnPlayerDeath(PlayerController player)
        {
            Freeze();
        }

        private void OnPlayerRevive(PlayerController player)
        {
            SetAnimating(true);
        }

        private void OnStarReached(int star)
        {
            if (star == 3)
            {
                Freeze();
            }
        }

        private void Freeze()
        {
            SetAnimating(false);
        }

        private void SetAnimating(bool animating)
        {
            if (animator != null)
            {
                animator.enabled = animating;
            }
        }
    }
}
