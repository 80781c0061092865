/*
 * Maps an animation name to an animator trigger, a parameter name and its value. Only "die" is
 * recognised; any other name logs a warning and leaves the outputs empty or zero.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    public static class AnimationTriggerMapper
    {
        public static void GetPlayerAnimationTrigger(string animationName, out string triggerName, out string varName, out float varValue)
        {
            triggerName = string.Empty;
            varName = string.Empty;
            varValue = 0;


            if (animationName == "die")
            {
                triggerName = "die";
                varName = "deathSelector";
                varValue = 0;
            }

            else
            {
                Debug.LogWarning("Nema nićeg...");
            }
        }
    }
}
