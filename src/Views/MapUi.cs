namespace TabTale.Views
{
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// Small builders the map scene and its prefabs share: UI nodes, labels, buttons, panels and blank art.
    /// </summary>
    internal static class MapUi
    {
        /// <summary>
        /// A screen-sized canvas node.
        /// </summary>
        internal static RectTransform Canvas(string name, Transform parent)
        {
            RectTransform canvas = Rect(name, parent, Vector2.zero, new Vector2(1080f, 1920f));
            canvas.gameObject.AddComponent<Canvas>();
            return canvas;
        }

        internal static RectTransform Rect(string name, Transform parent, Vector2 position, Vector2 size)
        {
            RectTransform rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            if (parent != null)
            {
                rect.SetParent(parent, false);
            }
            rect.anchoredPosition = position;
            rect.sizeDelta = size;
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

        internal static Text Label(string name, Transform parent, string text)
        {
            Text label = Rect(name, parent, Vector2.zero, new Vector2(600f, 80f)).gameObject.AddComponent<Text>();
            label.text = text;
            return label;
        }

        internal static Image Picture(string name, Transform parent)
        {
            Image image = Rect(name, parent, Vector2.zero, new Vector2(100f, 100f)).gameObject.AddComponent<Image>();
            image.sprite = Art(name);
            return image;
        }

        /// <summary>
        /// A button calling each handler in turn, with its caption as a child Text (the name with "Button" replaced
        /// by "Label"); no caption when it is null.
        /// </summary>
        internal static Button Button(string name, Transform parent, string caption, params UnityAction[] calls)
        {
            RectTransform rect = Rect(name, parent, Vector2.zero, new Vector2(300f, 120f));
            rect.gameObject.AddComponent<Image>().sprite = Art(name);
            Button button = rect.gameObject.AddComponent<Button>();
            foreach (UnityAction call in calls)
            {
                button.onClick.AddListener(call);
            }
            if (caption != null)
            {
                string labelName = name.EndsWith("Button", StringComparison.Ordinal) ? name.Substring(0, name.Length - 6) : name;
                Label(labelName + "Label", rect, caption);
            }
            return button;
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
    }
}
