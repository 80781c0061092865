/*
 * These tests exercise a level's run. They cover the first-launch starter pick, the tutorial
 * hints, score per distance, the objective banner, restart, revive costs, pause and resume, swipes
 * during the intro and after try again, reading an upgrade's duration under a comma culture, the
 * power-up bar, and stacked costumes. StartRunPastTheBanner waits through the banner into RUN for
 * tests that need play under way; the others start from FirstLaunch, StartRun or a fresh Host.
 * Frame loops are capped, so a run that never reaches its state fails an assert instead of looping
 * forever.
 */
using System.Collections.Generic;
using System.Globalization;
using Play;
using TabTale;
using TabTale.RunnerCore;
using TabTale.RunnerCore.HollywoodRush;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class RunTests : TestGame
    {
        /// <summary>A run of the given level past its objective banner, which closes itself from level 4 on.</summary>
        private void StartRunPastTheBanner(string level)
        {
            StartRun(level);
            // OBJECTIVE is waited for first, so the banner is known to have opened before RUN is
            // awaited.
            WaitForState(LevelUI.State.OBJECTIVE);
            WaitForState(LevelUI.State.RUN);
        }

        [Fact]
        public void TheFirstLaunchPicksAStarterAndStartsLevelOne()
        {
            // A fresh Host starts at a first launch, where the starter pick is showing.
            host = new Host();
            Assert.Contains("[PickGirl]", host.Screen());

            host.Execute("tap PickGirl");
            host.Wait(2f);

            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.Equal("1", Get<MatchStateModel>().GetLevel());
            // A first launch starts with 1000 coins, the balance the menu tests count from.
            Assert.Equal(1000, Get<CurrencyStateModel>().GetCurrencyAmount(Currency.Type.SOFT));
        }

        [Fact]
        public void TheTutorialWaitsAtEachHintForItsOwnSwipe()
        {
            FirstLaunch();
            host.Back();
            host.Wait(2f);
            Assert.Contains("Swipe up to", host.Screen());

            // A wrong swipe must leave the first hint up.
            host.Execute("swipe down");
            host.Wait(1f);
            Assert.Contains("Swipe up to", host.Screen());

            // The right swipe moves the tutorial on to the next hint.
            host.Execute("swipe up");
            host.Wait(3f);
            Assert.Contains("Swipe down to", host.Screen());
        }

        [Fact]
        public void RunningScoresPointsPerUnitTimesTheWholeMultiplier()
        {
            StartRunPastTheBanner("4");
            host.Wait(2f);
            GameRuntime runtime = GameRuntime.Runtime;
            // Two seconds in, the run is already scoring before the multiplier is changed.
            Assert.True(runtime.Score > 0);

            // totalMultiplier / tempMultiplier is the rest of the product, so tempMultiplier is
            // set to make the total 2.5. For example, a total of 3 with a temp of 1.5 leaves 2,
            // and a temp of 2.5 / 2 = 1.25 makes the total 2.5.
            runtime.tempMultiplier = 2.5f / (runtime.totalMultiplier / runtime.tempMultiplier);
            float before = runtime.runScore;
            // Two units of distance are reported directly through the event, without moving the
            // runner.
            CoreEventManager.Events.distanceRan(2f);

            // The expected gain is 2 units times pointsPerUnit times 2, the whole part of 2.5; for
            // example, 5 points per unit adds 20.
            Assert.Equal(before + 2 * runtime.pointsPerUnit * 2, runtime.runScore);
        }

        [Fact]
        public void AStarReachedWhileTheObjectiveBannerIsUpLetsTheBannerCloseItself()
        {
            // Level 5's first star is one use of the magnet, put 3 units ahead as the banner opens.
            StartRun("5");
            WaitForState(LevelUI.State.OBJECTIVE);
            LayPickupAhead("POW_Magnet");
            host.Wait(0.5f);
            // The first star is reached while the banner is still open.
            Assert.True(LevelUI.instance.objectiveProgressBar.isStarAchieved);

            host.Wait(3f);

            // Three seconds later the banner has closed by itself and the run is running.
            Assert.Equal(LevelUI.State.RUN, LevelUI.instance.state);
            Assert.False(LevelUI.instance.objectiveProgressBar.banner.gameObject.activeSelf);
        }

        [Fact]
        public void ARestartBeforeAnyRunHasEndedGoesBackToTheStart()
        {
            StartRunPastTheBanner("4");

            // The run-end screen's try again, here from a run that has not ended.
            LevelUI.instance.ButtonRestart();

            // The restart puts the level back in START at once, and play then reaches RUN again.
            Assert.Equal(LevelUI.State.START, LevelUI.instance.state);
            WaitForState(LevelUI.State.RUN);
        }

        [Fact]
        public void RevivesCostMoreEachTimeUntilTheLimitEndsTheRun()
        {
            StartRunPastTheBanner("4");
            var currency = Get<CurrencyStateModel>();
            // The 20 Edgars cover the revives, and each revive's cost is read as the drop in
            // Edgars.
            currency.IncreaseCurrency(Currency.Type.HARD, 20);
            var paid = new List<int>();

            // The loop runs up to 5400 frames; each time the revive prompt is up, one revive is
            // bought and its cost recorded.
            for (int frame = 0; frame < 30 * 180 && LevelUI.instance.state != LevelUI.State.RUN_OVER; frame++)
            {
                if (LevelUI.instance.state == LevelUI.State.REVIVE1)
                {
                    int before = currency.GetCurrencyAmount(Currency.Type.HARD);
                    host.Execute("tap ReviveButton");
                    paid.Add(before - currency.GetCurrencyAmount(Currency.Type.HARD));
                }
                host.Frame();
            }

            // The costs are 1, 2 and then 8, 11 of the 20 Edgars. The list has exactly three
            // entries, so no fourth prompt came up even though 9 Edgars were left.
            Assert.Equal(new[] { 1, 2, 8 }, paid);
            Assert.Equal(LevelUI.State.RUN_OVER, LevelUI.instance.state);
        }

        [Fact]
        public void BackPausesTheRunAndResumeCountsDownBackToRunning()
        {
            StartRunPastTheBanner("4");
            int pauses = 0, resumes = 0;
            // Each handler counts its event, so both can be checked to fire exactly once.
            CoreEventManager.Events.runPause += () => pauses++;
            CoreEventManager.Events.runResume += () => resumes++;

            host.Back();
            Assert.Equal(LevelUI.State.PAUSE, LevelUI.instance.state);
            // Pausing freezes time by setting the time scale to zero.
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(1, pauses);

            host.Execute("tap ResumeButton");
            // Resume first passes through a countdown state, not straight to RUN.
            Assert.Equal(LevelUI.State.COUNT, LevelUI.instance.state);
            // Four seconds cover the countdown; after it the time scale is back to 1 and the run
            // is running.
            host.Wait(4f);

            Assert.Equal(LevelUI.State.RUN, LevelUI.instance.state);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(1, resumes);
        }

        [Fact]
        public void ASwipeDuringTheIntroChangesNothingAndThrowsNothing()
        {
            FirstLaunch();
            // ErrorLogOf runs the given actions and hands back the log text written meanwhile,
            // which must hold no exception.
            string log = ErrorLogOf(() =>
            {
                host.Execute("swipe left");
                host.Execute("swipe up");
                host.Wait(0.2f);
            });

            Assert.DoesNotContain("Exception", log);
            // The runner has not jumped and the level is still at START.
            Assert.False(PlayerController.player.playerHasState(PlayerState.JUMP));
            Assert.Equal(LevelUI.State.START, LevelUI.instance.state);
        }

        [Fact]
        public void ASwipeAfterTryAgainBeforeTheRunStartsMakesNoJump()
        {
            StartRun("4");
            // The loop is capped at 3600 frames; each revive prompt is skipped, so the first crash
            // leads on to the run's end.
            for (int frame = 0; frame < 30 * 120 && LevelUI.instance.state != LevelUI.State.RUN_OVER; frame++)
            {
                if (LevelUI.instance.state == LevelUI.State.REVIVE1)
                {
                    host.Execute("tap SkipButton");
                }
                host.Frame();
            }

            host.Execute("tap TryAgainButton");
            // The swipe comes right after try again, before the new run has started.
            host.Execute("swipe up");

            Assert.Equal(LevelUI.State.START, LevelUI.instance.state);
            Assert.False(PlayerController.player.playerHasState(PlayerState.JUMP));
        }

        [Fact]
        public void AnUpgradesDecimalDurationReadsTheSameUnderACommaCulture()
        {
            FirstLaunch();
            // The first magnet level is given a duration written with a point, which a comma
            // culture reads differently.
            Get<ItemConfigModel>().GetItem("Magnet0").properties.Find(p => p.id == "duration").value = "12.5";
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE the comma is the decimal separator and the point groups thousands, so
            // parsing "12.5" with the current culture would give 125.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // Only the match start and scene load run under the changed culture, since that is
                // where the durations are read.
                Get<MatchStateModel>().StartMatchInLevel("4");
                SceneManager.LoadScene("Game");
                WaitForState(LevelUI.State.RUN);
            }
            finally
            {
                // The culture is restored even when the load throws, so later tests see the
                // original culture.
                CultureInfo.CurrentCulture = culture;
            }

            // 12.5 is exact in float, so this exact comparison is sound.
            Assert.Equal(12.5f, GameRuntime.Runtime.GetPowerupDuration(Powerup.Type.MAGNET));
        }

        [Fact]
        public void APowerUpPickedUpShowsItsBarWhichEmptiesOverItsDuration()
        {
            StartRun("4");
            LayPickupAhead("POW_Candy");
            host.Wait(0.5f);
            Assert.Contains("PowerupBar", host.Screen());

            // The duration is read for BUBBLE, the type the candy pickup grants here.
            float duration = GameRuntime.Runtime.GetPowerupDuration(Powerup.Type.BUBBLE);
            host.Wait(duration / 2f);
            // Halfway through, the bar's width must lie between a quarter and three quarters of
            // its full width; for example, 25 to 75 for a full width of 100.
            Assert.InRange(LevelUI.instance.powerupBar.bar.rect.width, PowerupBar.BarWidth / 4f, PowerupBar.BarWidth * 3f / 4f);
            host.Wait(duration / 2f);
            // Once the full duration has passed, the bar is gone from the screen.
            Assert.DoesNotContain("PowerupBar", host.Screen());
        }

        [Fact]
        public void ASecondCostumeWhileFlyingLeavesThePlayerNoWiderOnceItEnds()
        {
            StartRunPastTheBanner("4");
            var body = (CapsuleCollider)PlayerController.player.selfCollider;
            // The body's radius is recorded before any costume is active.
            float radius = body.radius;

            // As a costume pickup does, twice, the second while the first still flies.
            PlayerController.player.powerupManager.ActivatePowerup(Powerup.Type.SUPER_COSTUME, 6f);
            host.Wait(1f);
            // The second activation comes one second after the first, while the first is still
            // flying.
            PlayerController.player.powerupManager.ActivatePowerup(Powerup.Type.SUPER_COSTUME, 6f);
            // While flying, the radius is exactly twice the recorded value, not four times.
            Assert.Equal(radius * 2f, body.radius);
            // Seven seconds outlast the second six-second costume.
            host.Wait(7f);

            Assert.False(PlayerController.player.playerHasState(PlayerState.FLY));
            // Once flying ends, the radius must be back to the recorded value.
            Assert.Equal(radius, body.radius);
        }
    }
}
