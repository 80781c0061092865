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
            RectTransform canvas = MetaUi.Canvas("Canvas", root.transform);
            MetaUi.Label("RateUsTitle", canvas, "Enjoying the show? Rate us!");
            MetaUi.Button("RateButton", canvas, "Rate", panel.OnRateUsClicked, close.Kill);
            MetaUi.Button("RateLaterButton", canvas, "Later", panel.OnLaterClicked, close.Kill);
            MetaUi.Button("RateCloseButton", canvas, "X", panel.OnClose, close.Kill);
            RectTransform toggle = MetaUi.Rect("NeverAskToggle", canvas, Vector2.zero, new Vector2(400f, 80f));
            panel.NeverShowToggle = toggle.gameObject.AddComponent<Toggle>();
            MetaUi.Label("NeverAskLabel", toggle, "Don't ask again");
            return root;
        }
    }
}
