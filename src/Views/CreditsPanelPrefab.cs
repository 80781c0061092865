namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;

    /// <summary>
    /// "Credits/CreditsPanel": the credits popup (CreditsPanelManager, closed by "CreditsCloseButton" or back) whose
    /// text "CreditsText" scrolls up by itself; dragging "CreditsPanel" pauses it (CreditsPanelControl).
    /// </summary>
    internal static class CreditsPanelPrefab
    {
        internal static GameObject Build()
        {
            GameObject root = new GameObject("CreditsPanel", typeof(RectTransform));
            CreditsPanelManager manager = root.AddComponent<CreditsPanelManager>();
            CreditsPanelControl control = root.AddComponent<CreditsPanelControl>();
            RectTransform canvas = MapUi.Canvas("CreditsCanvas", root.transform);
            MapUi.Label("CreditsTitle", canvas, "Credits");
            Transform text = MapUi.Label("CreditsText", canvas, "Made with love by the game team. Thanks for playing!").transform;
            text.localPosition = new Vector3(0f, -1150f, 0f);
            control.ScrollableText = text;
            MapUi.Button("CreditsCloseButton", canvas, "Close", manager.OnCloseClickButton);
            return root;
        }
    }
}
