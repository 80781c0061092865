// Stand-in for UnityEngine's RectTransform (engine not available here): anchors, pivot, size and the rect they give.
namespace UnityEngine
{
    /// <summary>
    /// A Transform with a rectangle: size from sizeDelta plus the anchored share of the parent's rect,
    /// anchoredPosition measured from the anchors' reference point.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        /// <summary>The axis SetSizeWithCurrentAnchors sets.</summary>
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal override void CopyFrom(Transform source)
        {
            base.CopyFrom(source);
            RectTransform rect = source as RectTransform;
            if ((object)rect != null)
            {
                m_AnchorMin = rect.m_AnchorMin;
                m_AnchorMax = rect.m_AnchorMax;
                m_Pivot = rect.m_Pivot;
                m_SizeDelta = rect.m_SizeDelta;
            }
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 offset = AnchorReference();
                Vector3 local = localPosition;
                return new Vector2(local.x - offset.x, local.y - offset.y);
            }
            set
            {
                Vector2 offset = AnchorReference();
                localPosition = new Vector3(value.x + offset.x, value.y + offset.y, localPosition.z);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parentSize = ParentSize();
            if (axis == Axis.Horizontal)
            {
                m_SizeDelta = new Vector2(size - (m_AnchorMax.x - m_AnchorMin.x) * parentSize.x, m_SizeDelta.y);
            }
            else
            {
                m_SizeDelta = new Vector2(m_SizeDelta.x, size - (m_AnchorMax.y - m_AnchorMin.y) * parentSize.y);
            }
        }

        private Vector2 Size()
        {
            Vector2 parentSize = ParentSize();
            return new Vector2(m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * parentSize.x, m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * parentSize.y);
        }

        private Vector2 ParentSize()
        {
            RectTransform parentRect = m_Parent as RectTransform;
            return (object)parentRect == null ? new Vector2(0f, 0f) : parentRect.Size();
        }

        /// <summary>Where the anchors put the pivot when anchoredPosition is zero, in the parent's local space.</summary>
        private Vector2 AnchorReference()
        {
            RectTransform parentRect = m_Parent as RectTransform;
            if ((object)parentRect == null)
            {
                return new Vector2(0f, 0f);
            }
            Rect area = parentRect.rect;
            float x = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float y = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(area.x + area.width * x, area.y + area.height * y);
        }
    }
}
