namespace TabTale.Views
{
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// Small builders every view shares: UI nodes, labels, buttons, panels, blank art, models and effects. The run
    /// scene's UI keeps a new RectTransform's own size on its labels and buttons (sized: false).
    /// </summary>
    internal static class MapUi
    {
        /// <summary>
        /// A screen-sized canvas node (a root one when parent is null).
        /// </summary>
        internal static RectTransform Canvas(string name, Transform parent = null)
        {
            RectTransform canvas = Rect(name, parent, Vector2.zero, new Vector2(1080f, 1920f));
            canvas.gameObject.AddComponent<Canvas>();
            return canvas;
        }

        /// <summary>
        /// A UI node; without a size it keeps a new RectTransform's.
        /// </summary>
        internal static RectTransform Rect(string name, Transform parent, Vector2 position, Vector2? size = null)
        {
            RectTransform rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            if (parent != null)
            {
                rect.SetParent(parent, false);
            }
            rect.anchoredPosition = position;
            if (size.HasValue)
            {
                rect.sizeDelta = size.Value;
            }
            return rect;
        }

        /// <summary>
        /// A panel node; built inactive when the code opens it later.
        /// </summary>
        internal static RectTransform Panel(string name, Transform parent, bool active)
        {
            RectTransform panel = Rect(name, parent, Vector2.zero, new Vector2(1000f, 1400f));
            panel.gameObject.AddComponent<Image>().sprite = Art(name);
            panel.gameObject.SetActive(active);
            return panel;
        }

        internal static Text Label(string name, Transform parent, string text, bool sized = true)
        {
            Text label = Rect(name, parent, Vector2.zero, sized ? new Vector2(600f, 80f) : (Vector2?)null).gameObject.AddComponent<Text>();
            label.text = text;
            return label;
        }

        /// <summary>
        /// An image showing blank art named art, or named after the image when art is null.
        /// </summary>
        internal static Image Picture(string name, Transform parent, string art = null)
        {
            Image image = Rect(name, parent, Vector2.zero, new Vector2(100f, 100f)).gameObject.AddComponent<Image>();
            image.sprite = Art(art ?? name);
            return image;
        }

        /// <summary>
        /// A button calling onClick then alsoOnClick (each when set), with its caption as a child Text (the name with
        /// "Button" replaced by "Label"; none when caption is null). Its art is named art, or after the button when
        /// art is null.
        /// </summary>
        internal static Button Button(string name, Transform parent, string caption, UnityAction onClick = null, UnityAction alsoOnClick = null, string art = null, bool sized = true)
        {
            RectTransform rect = Rect(name, parent, Vector2.zero, sized ? new Vector2(300f, 120f) : (Vector2?)null);
            rect.gameObject.AddComponent<Image>().sprite = Art(art ?? name);
            Button button = rect.gameObject.AddComponent<Button>();
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            if (alsoOnClick != null)
            {
                button.onClick.AddListener(alsoOnClick);
            }
            if (caption != null)
            {
                string labelName = name.EndsWith("Button", StringComparison.Ordinal) ? name.Substring(0, name.Length - 6) : name;
                Label(labelName + "Label", rect, caption, sized);
            }
            return button;
        }

        /// <summary>
        /// A handler that the prefab wires to a method the screen keeps private, as an inspector binding does.
        /// </summary>
        internal static UnityAction Private(object target, string method)
        {
            return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method);
        }

        internal static Sprite Art(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0f, 0f, 1f, 1f), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        internal static Sprite[] Arts(string prefix, int count)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                sprites[i] = Art(prefix + i);
            }
            return sprites;
        }

        internal static SpriteRenderer SpriteArt(string name, Transform parent)
        {
            SpriteRenderer renderer = Node(name, parent).AddComponent<SpriteRenderer>();
            renderer.sprite = Art(name);
            return renderer;
        }

        internal static GameObject Node(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        internal static GameObject Model(string name, Transform parent)
        {
            GameObject go = Node(name, parent);
            Material material = new Material(Shader.Find("Mobile/Diffuse"));
            material.name = name;
            go.AddComponent<MeshRenderer>().sharedMaterial = material;
            return go;
        }

        internal static GameObject Particles(string name, Transform parent)
        {
            GameObject go = Node(name, parent);
            go.AddComponent<ParticleSystem>();
            return go;
        }

        internal static GameObject Hide(GameObject go)
        {
            go.SetActive(false);
            return go;
        }
    }
}
