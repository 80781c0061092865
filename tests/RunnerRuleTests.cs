/*
 * Checks that a CollisionDetector on a child sensor passes trigger entries to its listener only
 * for colliders on layers in its InteractionLayerMask. Listener keeps the names it is told about,
 * and Body places trigger boxes on named layers. A single engine frame lets physics report the
 * overlaps.
 */
using System.Collections.Generic;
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
            // Unity reports trigger contacts only when one collider of the pair has a Rigidbody,
            // and the bodies have none, so the sensor carries it.
            sensor.AddComponent<Rigidbody>();
            var detector = sensor.AddComponent<CollisionDetector>();
            detector.target = listener;
            detector.InteractionLayerMask = LayerMask.GetMask("Pickup");
            // Both bodies sit at the origin with the sensor, so both overlap it and only the layer
            // mask can tell them apart.
            Body("Coin", "Pickup");
            Body("Barrier", "Obstacle");

            Engine.Frame();

            Assert.Equal(new[] { "Coin" }, listener.entered);
        }
    }
}
