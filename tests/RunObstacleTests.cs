using TabTale;
using TabTale.RunnerCore;
using TabTale.RunnerCore.HollywoodRush;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RunObstacleTests : TestGame
    {
        /// <summary>
        /// The prefab is laid the given distance ahead of the runner in its lane and initialized, as the track lays
        /// one.
        /// </summary>
        private static Obstacle Lay(string prefab, float ahead)
        {
            Obstacle obstacle = Obstacle.Create(prefab);
            obstacle.ResetFromPool();
            obstacle.transform.parent = Track.currentSegmentData.rootObject;
            obstacle.transform.position = PlayerController.player.transform.position + Vector3.forward * ahead;
            obstacle.Initialize();
            return obstacle;
        }

        /// <summary>
        /// Laid 8 ahead, the trigger is 3 ahead of the runner. The car is moved by the track's Mover, the bouncer by
        /// its own updater.
        /// </summary>
        [Theory]
        [InlineData("Moving_Car")]
        [InlineData("Moving_Trampoline")]
        public void ATriggeredMovingObstacleMovesTowardTheRunner(string prefab)
        {
            StartRun("4");
            Obstacle obstacle = Lay(prefab, 8f);
            float laid = obstacle.transform.position.z;

            host.Wait(0.5f);

            Assert.True(obstacle.transform.position.z < laid - 1f, prefab + " stayed at " + obstacle.transform.position.z);
        }

        /// <summary>
        /// The runner dodges a triggered car, which drives on behind, then dies on a car in its new lane; the revive
        /// hides the moving car that the death stopped, out of the reach of the revive's clearing around the runner.
        /// </summary>
        [Fact]
        public void AMovingCarStoppedByADeathIsHiddenByTheRevive()
        {
            StartRun("4");
            Get<CurrencyStateModel>().IncreaseCurrency(Currency.Type.HARD, 1);
            Obstacle car = Lay("Moving_Car", 8f);
            host.Wait(0.1f);
            host.Execute("swipe left");
            host.Wait(0.5f);
            Lay("Car", 25f).lane = Lane.LEFT;

            WaitForState(LevelUI.State.REVIVE1);
            host.Execute("tap ReviveButton");

            Assert.False(car.gameObject.activeSelf);
        }
    }
}
