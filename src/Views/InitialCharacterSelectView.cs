namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// "InitialCharacterSelect/InitialCharacterSelect": the first-launch pick between the two starters. The name
    /// buttons sit at "Canvas/Characters/GirlPanel/BTNGirl(Orange)" and ".../BoyPanel/BTNBoy(Orange)" with a "Text"
    /// child, as the screen finds them; they and the panel buttons ("PickGirl", "PickBoy") wait, not interactable,
    /// until the screen enables them. A pick equips that starter, then the panel pulse closes the screen.
    /// </summary>
    internal static class InitialCharacterSelectView
    {
        internal static GameObject Build()
        {
            GameObject root = new GameObject("InitialCharacterSelect");
            InitialCharacterSelect select = root.AddComponent<InitialCharacterSelect>();
            InitialCharacterBackgroundAnimation pulse = root.AddComponent<InitialCharacterBackgroundAnimation>();
            RectTransform canvas = MapUi.Canvas("Canvas", root.transform);
            MapUi.Label("ChooseTitle", canvas, "Choose your star!");
            RectTransform characters = MapUi.Rect("Characters", canvas, Vector2.zero, new Vector2(1080f, 1200f));

            RectTransform girl = MapUi.Rect("GirlPanel", characters, new Vector2(-270f, 0f), new Vector2(500f, 1000f));
            RectTransform boy = MapUi.Rect("BoyPanel", characters, new Vector2(270f, 0f), new Vector2(500f, 1000f));
            pulse.girlBox = new[] { girl };
            pulse.boyBox = new[] { boy };
            select.girlBackGroundBtn = NotInteractable(MapUi.Button("PickGirl", girl, null, select.onGirlClickHandler, pulse.onGirlClickHandler, art: "button"));
            select.boyBackGroundBtn = NotInteractable(MapUi.Button("PickBoy", boy, null, select.onBoyClickHandler, pulse.onBoyClickHandler, art: "button"));
            select.girlBtnRect = NameButton("BTNGirl(Orange)", girl, select.onGirlClickHandler, pulse.onGirlClickHandler);
            select.boyBtnRect = NameButton("BTNBoy(Orange)", boy, select.onBoyClickHandler, pulse.onBoyClickHandler);
            select.anchorGirlPosition = MapUi.Rect("GirlAnchor", girl, Vector2.zero, Vector2.zero).gameObject;
            select.anchorBoyPosition = MapUi.Rect("BoyAnchor", boy, Vector2.zero, Vector2.zero).gameObject;
            return root;
        }

        private static RectTransform NameButton(string name, Transform panel, UnityEngine.Events.UnityAction onClick, UnityEngine.Events.UnityAction alsoOnClick)
        {
            Button button = NotInteractable(MapUi.Button(name, panel, null, onClick, alsoOnClick, "button"));
            MapUi.Label("Text", button.transform, string.Empty);
            return (RectTransform)button.transform;
        }

        private static Button NotInteractable(Button button)
        {
            button.interactable = false;
            return button;
        }
    }
}
