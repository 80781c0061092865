/*
 * An obstacle on the Bouncer layer with jump height and duration settings; Bounce has an empty
 * body here.
 */
namespace TabTale.RunnerCore
{
    using UnityEngine;

    public class Bouncer : TriggerableObstacle, IBouncer
    {
        public const string LayerName = "Bouncer";

        public static int Layer = -1;

        public static int Mask;

        [Header("Bouncer")]
        public float jumpHeight = 1;

        public float jumpDuration = 1;

        public void Bounce()
        {
        }
    }
}
