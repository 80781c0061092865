// Stand-in for UnityEngine's UIVertex (engine not available here): one vertex of UI geometry.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A UI mesh vertex; no mesh is built here, so it carries nothing.
    /// </summary>
    [Serializable]
    public struct UIVertex
    {
    }
}
