// Stand-in for UnityEngine's LayerMask (engine not available here): layer names from a fixed table.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A bit mask of layers. The layer names are fixed: Unity's built-in ones plus the game's
    /// (Pickup, Bouncer, Obstacle, Trigger, Waypoint, Player) from layer 8 up.
    /// </summary>
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Pickup", "Bouncer", "Obstacle", "Trigger", "Waypoint", "Player", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""
        };

        private int _mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask._mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask._mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(Names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
