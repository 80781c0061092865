using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using TabTale;
using TabTale.RunnerCore;
using TabTale.RunnerCore.HollywoodRush;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RunnerRuleTests : TestGame
    {
        /// <summary>Records what a CollisionDetector forwards.</summary>
        private class Listener : MonoBehaviour, ICollisionListener
        {
            public readonly List<string> entered = new List<string>();

            public void CollisionEnter(Collider detector, Collider other) { entered.Add(other.name); }
            public void CollisionStay(Collider detector, Collider other) { }
            public void CollisionExit(Collider detector, Collider other) { }
        }

        private static GameObject Body(string name, string layer)
        {
            var body = new GameObject(name);
            body.layer = LayerMask.NameToLayer(layer);
            body.AddComponent<BoxCollider>().isTrigger = true;
            return body;
        }

        [Fact]
        public void ACollisionDetectorForwardsOnlyTheLayersInItsMask()
        {
            var player = new GameObject("Player");
            var listener = player.AddComponent<Listener>();
            var sensor = new GameObject("Sensor");
            sensor.transform.SetParent(player.transform);
            sensor.AddComponent<BoxCollider>();
            sensor.AddComponent<Rigidbody>();
            var detector = sensor.AddComponent<CollisionDetector>();
            detector.target = listener;
            detector.InteractionLayerMask = LayerMask.GetMask("Pickup");
            Body("Coin", "Pickup");
            Body("Barrier", "Obstacle");

            Engine.Frame();

            Assert.Equal(new[] { "Coin" }, listener.entered);
        }

        [Fact]
        public void PlayerStateIsReadBackByANewModel()
        {
            var model = new PlayerStateModel { generalParams = new GeneralParameterConfigModel() };
            model.unlockGate(2);
            model.AddItemToUnlockedList("CheerGirl", "char");

            var reread = new PlayerStateModel();

            Assert.True(reread.isGateAlreadyUnlocked(2));
            Assert.False(reread.isGateAlreadyUnlocked(3));
            Assert.Equal(model.GetBaseMultiplier(), reread.GetBaseMultiplier());
            Assert.Equal("CheerGirl", reread.GetUnlockedItemByConfigID("CheerGirl").itemConfigId);
        }

        [Fact]
        public void AnAnalyticsEventLandsInTheLogWithItsParameters()
        {
            new GameObject("GameRoot").AddComponent<GameRoot>();
            var events = Get<DeltaDNAManagerEvents>();

            events.GateUnlocekdEvent(3);

            JsonData line = JsonMapper.ToObject(File.ReadAllLines(Path.Combine(saveDir, "analytics.log")).Last());
            Assert.Equal("gateUnlocked", (string)line["event"]);
            Assert.Equal(3, (int)line["parameters"]["gateID"]);
            Assert.Equal(BuildVersion.versionNumber, (string)line["parameters"]["clientVersion"]);
        }
    }
}
