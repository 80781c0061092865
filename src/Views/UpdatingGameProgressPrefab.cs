namespace TabTale.Views
{
    using UnityEngine;

    /// <summary>
    /// "UpdatingGameProgress": the dialog SaveGameChecker shows while a model sync runs.
    /// </summary>
    internal static class UpdatingGameProgressPrefab
    {
        internal static GameObject Build()
        {
            GameObject root = new GameObject("UpdatingGameProgress");
            RectTransform canvas = MapUi.Canvas("UpdatingCanvas", root.transform);
            MapUi.Panel("UpdatingPanel", canvas, true);
            MapUi.Label("UpdatingText", canvas, "Updating your progress...");
            return root;
        }
    }
}
