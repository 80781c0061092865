// Stand-in for UnityEngine's Canvas (engine not available here): the camera a screen-space canvas renders with.
namespace UnityEngine
{
    /// <summary>
    /// Root of a UI tree; keeps the camera it is drawn with (nothing is drawn here).
    /// </summary>
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}
