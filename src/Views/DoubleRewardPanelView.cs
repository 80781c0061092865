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
            RectTransform canvas = MetaUi.Canvas("Canvas", root.transform);
            MetaUi.Label("BigCoinIcon", canvas, "coins");
            MetaUi.Label("BigOscarIcon", canvas, "Edgars");
            MetaUi.Label("RewardPrice", canvas, string.Empty);
            MetaUi.Button("DoubleVideoButton", canvas, "Watch a video", panel.OnVideoWatchClickButton);
            MetaUi.Button("NoButton", canvas, "No thanks", panel.OnNoClickButton);
            return root;
        }
    }
}
