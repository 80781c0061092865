using System.Collections;
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// On the tutorial intro scene ("Scenery/Intro_Scene"): the intro ends through a routine that
    /// raises runStart when the intro clip is over. The back key (PauseScreen) may destroy the
    /// routine and start the run at once. A restart plays the intro again.
    /// </summary>
    public class AnimationEventTrigger : MonoBehaviour
    {
        public static Routine stopIntroNode;

        public float introDuration = 6f;

        private void Start()
        {
            CoreEventManager.Events.levelRestart += StopIntro;
            StopIntro();
        }

        /// <summary>
        /// Starts the wait for the end of the intro, replacing one already running.
        /// </summary>
        private void StopIntro()
        {
            if (stopIntroNode != null)
            {
                RoutineManager.Core.destroyRoutine(stopIntroNode);
            }
            stopIntroNode = RoutineManager.Core.startRoutine(StopIntroRoutine());
        }

        private IEnumerable StopIntroRoutine()
        {
            yield return introDuration;
            stopIntroNode = null;
            CoreEventManager.Events.runStart();
        }

        private void OnDestroy()
        {
            CoreEventManager.Events.levelRestart -= StopIntro;
            if (stopIntroNode != null)
            {
                RoutineManager.Core.destroyRoutine(stopIntroNode);
                stopIntroNode = null;
            }
        }
    }
}
