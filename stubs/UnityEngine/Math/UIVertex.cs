// Stand-in for UnityEngine's UIVertex (engine not available here): one vertex of UI geometry.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A UI mesh vertex (position, colour, first UV set).
    /// </summary>
    [Serializable]
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }
}
