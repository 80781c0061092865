/*
 * Sends per-level segment statistics to analytics. A ReportSegmentsSignal carries a list of
 * LevelSegment, and ReportSegmentsCommand receives that list by injection. It serializes the list
 * to JSON and passes it to the analytics service under "analytics/segmentReport".
 */
using System.Collections.Generic;

using UnityEngine;

using LitJson;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using TabTale;
using TabTale.Analytics;

namespace TabTale
{
    public class ReportSegmentsSignal : Signal<List<LevelSegment>>
    {
    }

    /// <summary>
    /// One record for each segment of a level, holding how many times the player spawned and died
    /// there. The platform field is "Android" unless changed after construction.
    /// </summary>
    public class LevelSegment
    {

        public LevelSegment(string segmentId, int level, int numberOfSpawns, int numberOfDeaths)
        {
            this.segmentId = segmentId;
            this.level = level;
            this.numberOfSpawns = numberOfSpawns;
            this.numberOfDeaths = numberOfDeaths;
        }

        public string segmentId;
        public int level;
        public int numberOfSpawns;
        public int numberOfDeaths;
        public string platform = "Android";
    }

    public class ReportSegmentsCommand : GameCommand
    {

        [Inject]
        public IAnalyticsService analyticsService { get; set; }

        [Inject]
        public List<LevelSegment> segmentReport { get; set; }

        public override void Execute()
        {
            logger.Log(Tag, "Execute");

            // Public fields become JSON keys; the output is compact: one array per report.
            string json = JsonMapper.ToJson(segmentReport);
            // The first argument names the report, and the second is the serialized segment list.
            analyticsService.CustomReport("analytics/segmentReport", json);
        }
    }
}
