using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// A fan (tourist) by the track: collecting it raises the score multiplier by offset and shows
    /// the avatar's tweet. Tourist prefabs are named "Tourist_&lt;Avatar&gt;_&lt;Left|Right&gt;".
    /// </summary>
    public class Buff : Pickup
    {
        public enum Type
        {
            MULTIPLIER
        }

        /// <summary>
        /// The names are fan_bonus_config keys.
        /// </summary>
        public enum Avatar
        {
            Stache = 0,
            TeenGirl = 1,
            Hipster = 2
        }

        [Header("Buff")]
        public Type type = Type.MULTIPLIER;

        public float offset = 1f;

        public Avatar avatar = Avatar.Stache;

        /// <summary>
        /// A tourist of a random avatar for the track side of lane (LEFT, else the right side).
        /// </summary>
        public static string GetRandomTouristPrefabName(Lane lane)
        {
            Avatar avatar = (Avatar)Random.Range(0, 3);
            return "Tourist_" + avatar + (lane == Lane.LEFT ? "_Left" : "_Right");
        }
    }
}
