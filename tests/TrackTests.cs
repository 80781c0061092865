/*
 * Runs a level with its segment groups or segment configs altered before the Game scene loads,
 * then samples the track each frame. The tests check which segments are laid, in what order, and
 * how many pickups of a kind they carry. RunLevelFour applies the change and waits until the run
 * starts. Watch fills laid, which the tests read afterwards. xUnit builds a new instance per test,
 * so laid starts empty each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.RunnerCore;
using TabTale.RunnerCore.HollywoodRush;
using UnityEngine.SceneManagement;
using Xunit;
using Range = TabTale.RunnerCore.HollywoodRush.Range;

namespace Game.Tests
{
    public class TrackTests : TestGame
    {
        /// <summary>Each segment laid so far, by where it was laid, with the most pickups of the watched kind seen on it.</summary>
        private readonly SortedDictionary<float, KeyValuePair<string, int>> laid = new SortedDictionary<float, KeyValuePair<string, int>>();

        private static SegmentGroup Group(SegmentGroup.SegmentOrderingType ordering, float startsAfter, params string[] names)
        {
            return new SegmentGroup
            {
                segmentOrderingType = ordering,
                segmentGroupUsageType = SegmentGroup.SegmentGroupUsageType.ADD_TO_OTHER_SEGMENTS,
                timeUntilGroupIsValid = new Range(startsAfter, startsAfter),
                segmentNames = new List<string>(names)
            };
        }

        /// <summary>First launch, then level 4 with the given change to the configs, past its objective banner.</summary>
        private void RunLevelFour(Action<LevelConfigData> change)
        {
            FirstLaunch();
            // The config is changed before the match starts and the scene loads, so the track is
            // built from the altered groups.
            change(Get<LevelConfigModel>().GetConfig("4"));
            Get<MatchStateModel>().StartMatchInLevel("4");
            SceneManager.LoadScene("Game");
            WaitForState(LevelUI.State.OBJECTIVE);
            WaitForState(LevelUI.State.RUN);
        }

        /// <summary>Runs frames, noting each segment the track lays and the most pickups of the given kind seen on it.</summary>
        private void Watch(float seconds, string kind)
        {
            // Watching runs thirty frames per second: 5 s is 150 frames.
            for (int frame = 0; frame < seconds * 30; frame++)
            {
                host.Frame();
                foreach (TrackSegmentRuntimeData segment in Track.instance.trackSegmentsDataInUse)
                {
                    float z = segment.rootObject.position.z;
                    int count = segment.pickups.Count(pickup => pickup.name.StartsWith(kind));
                    KeyValuePair<string, int> before;
                    // Only a higher count replaces an entry, so a count that later drops does not
                    // lower it. Summing the values therefore counts each pickup once.
                    if (!laid.TryGetValue(z, out before) || before.Value < count)
                    {
                        laid[z] = new KeyValuePair<string, int>(segment.segmentData.id, count);
                    }
                }
            }
        }

        [Fact]
        public void ExactOrderGroupsAreLaidInTurnAndATimedOneWhenItsTimeComes()
        {
            RunLevelFour(level => level.segmentGroups.AddRange(new[]
            {
                Group(SegmentGroup.SegmentOrderingType.EXACT_ORDER_FROM_GROUP, 0f, "monster_start"),
                Group(SegmentGroup.SegmentOrderingType.EXACT_ORDER_FROM_GROUP, 0f, "street_start", "street_relief"),
                Group(SegmentGroup.SegmentOrderingType.EXACT_ORDER_FROM_GROUP, 1f, "street_relief")
            }));
            Watch(5f, "Tourist_");

            List<string> ids = laid.Values.Select(segment => segment.Key).ToList();
            // The three exact-order groups come first, in the order they were added.
            Assert.Equal(new[] { "monster_start", "street_start", "street_relief" }, ids.Take(3));
            Assert.All(ids.Skip(3).Take(2), id => Assert.Contains(id, new[] { "monster_jump", "monster_slide" }));
            // The group timed for 1 s lays street_relief again as the sixth segment, after two of
            // the level's own.
            Assert.Equal("street_relief", ids[5]);
        }

        [Fact]
        public void LeavingForTheMapWhileASegmentIsBuiltStopsTheBuild()
        {
            RunLevelFour(level => { });
            PlayerController.player.powerupManager.ActivatePowerup(Powerup.Type.BUBBLE, 30f);
            TrackSegmentRuntimeData segment = Track.currentSegmentData;
            // The loop stops when the current segment changes, or after at most 600 frames (20 s).
            for (int frame = 0; frame < 30 * 20 && Track.currentSegmentData == segment; frame++)
            {
                host.Frame();
            }
            // ErrorLogOf collects what is logged during the exit taps, for the null-reference
            // check below.
            string log = ErrorLogOf(() =>
            {
                host.Back();
                host.Execute("tap MenuButton");
                host.Wait(2f);
            });

            Assert.Equal("Map", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain("NullReferenceException", log);
        }

        [Fact]
        public void ARandomGroupOfAnotherZoneLaysTheStartingZonesSegmentsAndIsMergedOncePerTry()
        {
            RunLevelFour(level => level.segmentGroups.Add(Group(SegmentGroup.SegmentOrderingType.RANDOM_FROM_GROUP, 0f, "street_relief")));
            WaitForState(LevelUI.State.RUN_OVER);
            host.Execute("tap TryAgainButton");
            host.Wait(1f);

            Assert.Equal("monster_start", Track.instance.trackSegmentsDataInUse[0].segmentData.id);
            // A single entry after the retry shows that the second try did not add the group's
            // segment again.
            Assert.Single(Track.instance.overrideSegmentsByZoneAndType[TrackSegmentZone.STREET][TrackSegmentType.RELIEF]);
        }

        [Fact]
        public void ASegmentStillWaitingIsNotLaidAgainAndKeepsItsCount()
        {
            // monster_slide must wait ten cycles after being laid, so it appears once among the
            // segments in use, with a spawn count of 1.
            RunLevelFour(level => Get<TrackSegmentConfigModel>().GetTrackSegmentConfigById("monster_slide").generalParameters.waitCycleLength = 10);

            List<string> ids = Track.instance.trackSegmentsDataInUse.Select(segment => segment.segmentData.id).ToList();
            Assert.Single(ids, "monster_slide");
            Assert.Equal(1, Track.instance.segmentStates["monster_slide"].spawnCount);
        }

        /// <summary>Level 1 laid with eight segments that each hold an Edgar marker, run past the intro.</summary>
        [Fact]
        public void LevelOneLaysOneEdgarAheadOfItsTimer()
        {
            FirstLaunch();
            // Every segment of the first group is street_relief. In 15 s of watching only one
            // hard-currency pickup may be laid across them, and the timer must not be ready.
            Get<LevelConfigModel>().GetConfig("1").segmentGroups[0].segmentNames = Enumerable.Repeat("street_relief", 8).ToList();
            SceneManager.LoadScene("Game");
            host.Wait(1f);
            host.Back();
            Watch(15f, "HardCurrency");

            Assert.False(GameRuntime.Runtime.hardCurrency.isReady);
            Assert.Equal(1, laid.Values.Sum(segment => segment.Value));
        }

        /// <summary>Eight start segments with a tourist marker each: a first cooldown of 5 s, then 10 to 20 s.</summary>
        [Fact]
        public void TouristsWaitForTheirCooldown()
        {
            RunLevelFour(level => level.segmentGroups.Add(Group(SegmentGroup.SegmentOrderingType.EXACT_ORDER_FROM_GROUP, 0f, Enumerable.Repeat("monster_start", 8).ToArray())));
            Watch(15f, "Tourist_");

            // With a 5 s first cooldown and at least 10 s after it, a second tourist could come no
            // sooner than 15 s. The 450 frames watched therefore hold one.
            Assert.Equal(1, laid.Values.Sum(segment => segment.Value));
        }
    }
}
