namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// An obstacle the runner walks up instead of hitting: it never has a front to die against,
    /// and it plays its "ramp" animation when the runner steps on.
    /// </summary>
    public class RampObstacle : Obstacle
    {
        protected override void Awake()
        {
            base.Awake();
            noFrontalInteraction = true;
        }

        public void OnRamp()
        {
            if (animator != null)
            {
                animator.SetTrigger("ramp");
            }
        }
    }
}
