namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;

    /// <summary>
    /// The map's fame bar ("MapFameBar", under the currency header) with the scene's UnlockManager beside it: on
    /// arriving at the map it shows the player's current fame level, idles its glow, and runs the pending unlocks.
    /// </summary>
    internal static class MapFameBar
    {
        internal static void Build(Transform canvas)
        {
            RectTransform root = MapUi.Rect("MapFameBar", canvas, new Vector2(0f, 760f), new Vector2(935f, 60f));
            FameBar fame = root.gameObject.AddComponent<FameBar>();
            root.gameObject.AddComponent<UnlockManager>().fameBar = fame;

            Fill(fame, root, "MapFameBar", true);
        }

        /// <summary>
        /// The bar's parts, named after prefix (prefix + "Fill", "GlowRoot", "Glow", "Explosion", "RankName",
        /// "LevelNum"), and its curves; the results screen's fame bar is built the same way.
        /// </summary>
        internal static void Fill(FameBar fame, RectTransform root, string prefix, bool sizedLabels)
        {
            fame.fillBar = MapUi.Picture(prefix + "Fill", root, "fame_fill").rectTransform;
            fame.fillBar.sizeDelta = new Vector2(0f, 60f);
            fame.glowRoot = MapUi.Rect(prefix + "GlowRoot", root, Vector2.zero);
            fame.glowImage = MapUi.Picture(prefix + "Glow", fame.glowRoot, "fame_glow");
            fame.glowRoot.gameObject.SetActive(false);
            fame.explosionGlow = MapUi.Picture(prefix + "Explosion", root, "fame_explosion");
            fame.explosionGlow.gameObject.SetActive(false);
            fame.fameRankName = MapUi.Label(prefix + "RankName", root, string.Empty, sized: sizedLabels);
            fame.fameLevelNum = MapUi.Label(prefix + "LevelNum", root, string.Empty, sized: sizedLabels);
            fame.fillEaseType = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
            fame.colorEaseType = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
            fame.explosionEase = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
            fame.explosionColorEase = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            fame.levelNumEaseType = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        }
    }
}
