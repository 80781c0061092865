using TabTale.RunnerCore;
using TabTale.RunnerCore.HollywoodRush;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RunObstacleTests : TestGame
    {
        /// <summary>
        /// The prefab is laid 8 ahead of the runner in its lane and initialized, as the track lays one, so its trigger
        /// is 3 ahead of the runner. The car is moved by the track's Mover, the bouncer by its own updater.
        /// </summary>
        [Theory]
        [InlineData("Moving_Car")]
        [InlineData("Moving_Trampoline")]
        public void ATriggeredMovingObstacleMovesTowardTheRunner(string prefab)
        {
            StartRun("4");
            Obstacle obstacle = Obstacle.Create(prefab);
            obstacle.ResetFromPool();
            obstacle.transform.parent = Track.currentSegmentData.rootObject;
            obstacle.transform.position = PlayerController.player.transform.position + Vector3.forward * 8f;
            obstacle.Initialize();
            float laid = obstacle.transform.position.z;

            host.Wait(0.5f);

            Assert.True(obstacle.transform.position.z < laid - 1f, prefab + " stayed at " + obstacle.transform.position.z);
        }
    }
}
