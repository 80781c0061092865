namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;

    /// <summary>
    /// "DailyReward/DoubleRewardPanel": the offer to double a reward by video, with the icons and price it finds
    /// under "Canvas" by name.
    /// </summary>
    internal static class DoubleRewardPanelView
    {
        internal static GameObject Build()
        {
            GameObject root = new GameObject("DoubleRewardPanel");
            DoubleRewardPanel panel = root.AddComponent<DoubleRewardPanel>();
            RectTransform canvas = MapUi.Canvas("Canvas", root.transform);
            MapUi.Label("BigCoinIcon", canvas, "coins");
            MapUi.Label("BigOscarIcon", canvas, "Edgars");
            MapUi.Label("RewardPrice", canvas, string.Empty);
            MapUi.Button("DoubleVideoButton", canvas, "Watch a video", panel.OnVideoWatchClickButton, art: "button");
            MapUi.Button("NoButton", canvas, "No thanks", panel.OnNoClickButton, art: "button");
            return root;
        }
    }
}
