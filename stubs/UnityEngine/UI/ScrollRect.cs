// Stand-in for UnityEngine.UI's ScrollRect (engine not available here): drags move the content, which then glides on.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Moves its content by the pointer's drag delta; after release the content keeps the drag velocity,
    /// slowing down by decelerationRate a second, while inertia is on.
    /// </summary>
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public bool inertia = true;
        public float decelerationRate = 0.135f;

        private Vector2 m_Velocity;
        private bool m_Dragging;
        private Vector2 m_DragMove;

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            m_Dragging = true;
            m_Velocity = Vector2.zero;
            m_DragMove = Vector2.zero;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null)
            {
                return;
            }
            float x = horizontal ? eventData.delta.x : 0f;
            float y = vertical ? eventData.delta.y : 0f;
            Move(x, y);
            m_DragMove = new Vector2(m_DragMove.x + x, m_DragMove.y + y);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        private void LateUpdate()
        {
            float dt = Time.unscaledDeltaTime;
            if (content == null || dt <= 0f)
            {
                return;
            }
            if (m_Dragging)
            {
                // Smoothed speed of the drag over the last frames.
                m_Velocity = Vector2.Lerp(m_Velocity, m_DragMove * (1f / dt), dt * 10f);
                m_DragMove = Vector2.zero;
                return;
            }
            if (!inertia)
            {
                m_Velocity = Vector2.zero;
                return;
            }
            m_Velocity = m_Velocity * (float)System.Math.Pow(decelerationRate, dt);
            if (Mathf.Abs(m_Velocity.x) < 1f && Mathf.Abs(m_Velocity.y) < 1f)
            {
                m_Velocity = Vector2.zero;
                return;
            }
            Move(m_Velocity.x * dt, m_Velocity.y * dt);
        }

        private void Move(float x, float y)
        {
            Vector2 position = content.anchoredPosition;
            content.anchoredPosition = new Vector2(position.x + x, position.y + y);
        }
    }
}
