// Stand-in for UnityEngine.UI's Graphic, Image and Text (engine not available here): state only, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the visible UI elements: colour, rect and whether a pointer ray hits it.
    /// </summary>
    public abstract class Graphic : MonoBehaviour
    {
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        /// <summary>Whether the point hits this graphic: any point while it is active and enabled.</summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            return enabled && gameObject.activeInHierarchy;
        }

        /// <summary>Fills the graphic's mesh; no mesh is built here, as nothing draws.</summary>
        protected virtual void OnFillVBO(List<UIVertex> vbo)
        {
        }
    }

    /// <summary>
    /// Shows a sprite, optionally filled to a fraction.
    /// </summary>
    public class Image : Graphic
    {
        private Sprite m_Sprite;
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    /// <summary>
    /// Shows a string.
    /// </summary>
    public class Text : Graphic
    {
        private string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }
}
