/*
 * These tests check what appears around the map and the results. They cover the launch sync
 * dialog, the starter pick blocking the map, the tutorial gift after the first win of level one,
 * the signed-in player's single row on the results board, the interstitial shown on leaving a run,
 * and the map's debug switch. Most tests start from the TestGame helpers. The first steps the
 * Engine by hand, and one builds a fresh Host to reach the first-launch pick screen.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DarkTonic.MasterAudio;
using Play;
using TabTale.Publishing;
using UnityEngine;
using UnityEngine.SceneManagement;
using TabTale;
using TabTale.RunnerCore.HollywoodRush;
using Xunit;

namespace Game.Tests
{
    public class MapResultsTests : TestGame
    {
        [Fact]
        public void TheLaunchSyncShowsTheProgressDialogThenRemovesIt()
        {
            // The engine is reset and booted by hand and stepped frame by frame, so the very first
            // frames of a launch can be looked at.
            Engine.Reset();
            Engine.Boot();
            Engine.Frame();
            Engine.Frame();
            // Two frames in, the progress text object exists, found by its name.
            Assert.NotNull(GameObject.Find("UpdatingText"));

            // Thirty more frames give the sync time to finish and remove the dialog.
            for (int frame = 0; frame < 30; frame++)
            {
                Engine.Frame();
            }

            Assert.Null(GameObject.Find("UpdatingText"));
        }

        [Fact]
        public void WhileTheStarterPickIsUpTheMapOpensNoLevel()
        {
            // A fresh Host starts at a first launch, where the starter pick is showing.
            host = new Host();
            Assert.Contains("[PickGirl]", host.Screen());

            // Tap returns false when nothing was tapped, and no play button may appear.
            Assert.False(host.Tap("Level1"));
            Assert.DoesNotContain("[PlayButton]", host.Screen());
        }

        [Fact]
        public void TheFirstWinOfLevelOneShowsTheTutorialGiftAndPaysIt()
        {
            FirstLaunch();
            host.Back();
            // Back followed by a wait reaches the tutorial's first hint, which the four swipes
            // below answer in order.
            host.Wait(2f);
            foreach (string swipe in new[] { "up", "down", "left", "right" })
            {
                // Each swipe answers one hint, and the three-second wait lets the next hint come
                // up.
                host.Execute("swipe " + swipe);
                host.Wait(3f);
            }
            WaitForState(LevelUI.State.RUN_OVER);
            host.Wait(3f);
            Assert.Contains("[TutorialGiftButton]", host.Screen());
            // The tutorial gift button takes the place of the usual map gift button.
            Assert.DoesNotContain("[GiftButton]", host.Screen());
            // Coins and Edgars are added together, since the gift may pay out in either one.
            int before = Coins + Edgars;

            host.Execute("tap TutorialGiftButton");
            host.Wait(3f);
            host.Execute("tap TapToOpen");
            host.Wait(3f);
            host.Execute("tap NoThanksButton");
            host.Wait(1f);

            Assert.True(Coins + Edgars > before);
            Assert.DoesNotContain("[TutorialGiftButton]", host.Screen());
        }

        [Fact]
        public void SignedInTheResultsBoardListsThePlayerWithTheRunsScore()
        {
            StartRun("4");
            // The sign-in happens after the run has started, so the board must pick it up before
            // the run ends.
            Get<ISocialNetworkService>().Login();
            WaitForState(LevelUI.State.RUN_OVER);
            host.Wait(2f);

            string screen = host.Screen();
            // The player's row must show the run's exact total score, with each field on its own
            // line.
            Assert.Contains("Name: Me\nScore: " + GameRuntime.Runtime.totalScore + "\n", screen);
            // Exactly one Me row may appear, so a duplicated row fails even when its score is
            // right.
            Assert.Single(Regex.Matches(screen, "Name: Me"));
        }

        [Fact]
        public void AScoresAnswerDuringThePlayersPhotoDownloadLeavesOneMeRow()
        {
            FirstLaunch();
            Get<ISocialNetworkService>().Login();
            OpenMap();
            host.Execute("tap Level1");
            host.Wait(1f);

            // The board is asked for level 1 directly, and a scores update for id 1 is sent at
            // once, so the update lands while the player's photo is still downloading.
            GameObject.Find("LevelBoard").GetComponent<MapPlayerLeaderboardView>().CheckLoginAndShowleaderboard(1);
            Get<RelationshipsScoresUpdateSignal>().Dispatch(new HashSet<string> { "1" });
            host.Wait(1f);

            Assert.Single(Regex.Matches(host.Screen(), "Name: Me"));
        }

        [Fact]
        public void LeavingARunForTheMapShowsAnInterstitialWithTheMusicPaused()
        {
            StartRun("4");
            WaitForState(LevelUI.State.RUN_OVER);
            host.Wait(2f);
            ILocationManager ads = Get<ILocationManager>();
            bool mutedWhileShown = false;
            // The listener records, at the moment the interstitial is requested, whether the ad
            // view shows and all audio is muted. The flag stays false if the signal never fires.
            Get<RequestInterstitialSignal>().AddListener(() => mutedWhileShown = ads.IsViewVisible() && MasterAudio.EverythingMuted);

            host.Execute("tap BackToMapButton");
            host.Wait(1f);

            Assert.True(mutedWhileShown);
            // After the wait the scene must be the map, the ad must be gone and the audio must be
            // unmuted again.
            Assert.Equal("Map", SceneManager.GetActiveScene().name);
            Assert.False(ads.IsViewVisible());
            Assert.False(MasterAudio.EverythingMuted);
        }

        [Fact]
        public void WithTheMapsDebugSwitchOnARunShowsItsSpeedAndSegments()
        {
            FirstLaunch();
            OpenMap();
            // The debug switch is turned on from the map before a level is chosen, so the run that
            // follows starts with it on.
            host.Execute("tap DebugButton");

            host.Execute("tap Level1");
            host.Execute("tap PlayButton");
            WaitForState(LevelUI.State.RUN);

            string screen = host.Screen();
            Assert.Contains("DebugSpeed: Current Speed: ", screen);
            // Level 1's first segment is the tutorial, shown on the first debug segment line.
            Assert.Contains("DebugSegment0: Segment Name: tutorial", screen);
        }
    }
}
