namespace TabTale.Views
{
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// The menus' Resources prefabs: unlock screen and its previews, daily reward, double reward, fame level-up,
    /// rate-us, prize list and the first-launch character pick. The shop and the map's gift button are scene
    /// objects, built by ShopView and MapGiftView for the map.
    /// </summary>
    public static class MetaViews
    {
        public static void Register()
        {
            Resources.Register("UnlockScreen/UnlockScreen", UnlockScreenView.Build);
            UnlockPrefabs.Register();
            Resources.Register("DailyReward/DailyRewardPanel", DailyRewardPanelView.Build);
            Resources.Register("DailyReward/DoubleRewardPanel", DoubleRewardPanelView.Build);
            Resources.Register("Fame/FameLevelUpScreen", FameLevelUpView.Build);
            Resources.Register("RateUs/RateUsPanel", RateUsPanelView.Build);
            Resources.Register("PrizeList/ViewPrizes", PrizeListView.Build);
            Resources.Register("InitialCharacterSelect/InitialCharacterSelect", InitialCharacterSelectView.Build);
        }
    }

    /// <summary>
    /// Small builders the menu views share: UI nodes, labels, buttons and blank art.
    /// </summary>
    internal static class MetaUi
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

        internal static Text Label(string name, Transform parent, string text)
        {
            Text label = Rect(name, parent, Vector2.zero, new Vector2(600f, 80f)).gameObject.AddComponent<Text>();
            label.text = text;
            return label;
        }

        internal static Image Picture(string name, Transform parent, string art)
        {
            Image image = Rect(name, parent, Vector2.zero, new Vector2(100f, 100f)).gameObject.AddComponent<Image>();
            image.sprite = Art(art);
            return image;
        }

        /// <summary>
        /// A button with its caption as a child Text (the name with "Button" replaced by "Label"), calling each
        /// handler in turn.
        /// </summary>
        internal static Button Button(string name, Transform parent, string caption, params UnityAction[] calls)
        {
            RectTransform rect = Rect(name, parent, Vector2.zero, new Vector2(300f, 120f));
            rect.gameObject.AddComponent<Image>().sprite = Art("button");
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

        internal static SpriteRenderer SpriteArt(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
            renderer.sprite = Art(name);
            return renderer;
        }

        internal static ParticleSystem Particles(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.AddComponent<ParticleSystem>();
        }

        internal static GameObject Model(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            Material material = new Material(Shader.Find("Mobile/Diffuse"));
            material.name = name;
            go.AddComponent<MeshRenderer>().sharedMaterial = material;
            return go;
        }

        internal static GameObject Hide(GameObject go)
        {
            go.SetActive(false);
            return go;
        }
    }
}
