/*
 * Builds the rate-us panel in code, with a RateUsPanel and a RateUsClose on the same root. Each of
 * the three buttons is given two handlers: the panel's own action and close.Kill. The never-ask
 * control is a bare Toggle with a label child, and only the Toggle reaches the panel.
 */
namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// "RateUs/RateUsPanel": rate, later and close, each also closing the panel through RateUsClose, and the
    /// never-ask toggle.
    /// </summary>
    internal static class RateUsPanelView
    {
        internal static GameObject Build()
        {
            GameObject root = new GameObject("RateUsPanel");
            RateUsPanel panel = root.AddComponent<RateUsPanel>();
            RateUsClose close = root.AddComponent<RateUsClose>();
            RectTransform canvas = MapUi.Canvas("Canvas", root.transform);
            MapUi.Label("RateUsTitle", canvas, "Enjoying the show? Rate us!");
            MapUi.Button("RateButton", canvas, "Rate", panel.OnRateUsClicked, close.Kill, art: "button");
            MapUi.Button("RateLaterButton", canvas, "Later", panel.OnLaterClicked, close.Kill, art: "button");
            MapUi.Button("RateCloseButton", canvas, "X", panel.OnClose, close.Kill, art: "button");
            RectTransform toggle = MapUi.Rect("NeverAskToggle", canvas, Vector2.zero, new Vector2(400f, 80f));
            // The panel receives the Toggle component itself, not the rect that holds it.
            panel.NeverShowToggle = toggle.gameObject.AddComponent<Toggle>();
            MapUi.Label("NeverAskLabel", toggle, "Don't ask again");
            return root;
        }
    }
}
