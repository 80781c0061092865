namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;

    /// <summary>
    /// "DebugCanvas": the run's debug overlay (DebugLevelStats) with its speed, timer and pitch texts and a name and
    /// scenery row for each of the first two track segments in use.
    /// </summary>
    internal static class DebugCanvasPrefab
    {
        internal static GameObject Build()
        {
            RectTransform canvas = MapUi.Canvas("DebugCanvas");
            DebugLevelStats stats = canvas.gameObject.AddComponent<DebugLevelStats>();
            stats.speed = MapUi.Label("DebugSpeed", canvas, string.Empty);
            stats.modifiedSpeed = MapUi.Label("DebugModifiedSpeed", canvas, string.Empty);
            stats.edgarTimer = MapUi.Label("DebugEdgarTimer", canvas, string.Empty);
            stats.touristTimer = MapUi.Label("DebugTouristTimer", canvas, string.Empty);
            stats.powerupTimer = MapUi.Label("DebugPowerupTimer", canvas, string.Empty);
            stats.spikeTimer = MapUi.Label("DebugSpikeTimer", canvas, string.Empty);
            stats.coinPitch = MapUi.Label("DebugCoinPitch", canvas, string.Empty);
            stats.segments = new SegmentDebugData[2];
            for (int i = 0; i < stats.segments.Length; i++)
            {
                stats.segments[i] = new SegmentDebugData
                {
                    name = MapUi.Label("DebugSegment" + i, canvas, string.Empty),
                    scenery = MapUi.Label("DebugScenery" + i, canvas, string.Empty)
                };
            }
            return canvas.gameObject;
        }
    }
}
