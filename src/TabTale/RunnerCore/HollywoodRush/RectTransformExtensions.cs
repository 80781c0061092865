/*
 * Adds width and height helpers for UI rectangles. GetHeight takes a plain Transform and casts it,
 * so it throws InvalidCastException for a Transform that is not a RectTransform.
 */
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// Size helpers for UI rows and masks.
    /// </summary>
    public static class RectTransformExtensions
    {
        public static float GetHeight(this Transform transform)
        {
            return ((RectTransform)transform).rect.height;
        }

        public static float GetWidth(this RectTransform transform)
        {
            return transform.rect.width;
        }

        public static void SetWidth(this RectTransform transform, float width)
        {
            // Resizes along the horizontal axis while keeping the current anchors.
            transform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        }
    }
}
