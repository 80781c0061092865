// Stand-in for UnityEngine's RectTransform (engine not available here): a size and the rect it gives.
namespace UnityEngine
{
    /// <summary>
    /// A Transform with a rectangle of sizeDelta around its position. Nothing moves the anchors or the pivot from
    /// the middle, so the size is sizeDelta and anchoredPosition is the local position.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        /// <summary>The axis SetSizeWithCurrentAnchors sets.</summary>
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal override void CopyFrom(Transform source)
        {
            base.CopyFrom(source);
            RectTransform rect = source as RectTransform;
            if ((object)rect != null)
            {
                m_SizeDelta = rect.m_SizeDelta;
            }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Rect rect
        {
            get { return new Rect(-0.5f * m_SizeDelta.x, -0.5f * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 local = localPosition;
                return new Vector2(local.x, local.y);
            }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            m_SizeDelta = axis == Axis.Horizontal ? new Vector2(size, m_SizeDelta.y) : new Vector2(m_SizeDelta.x, size);
        }
    }
}
