/*
 * Checks that neither a press held still for a second nor one jittering by one or two pixels
 * raises a swipe. Every direction SwipeGestureEvent reports is recorded, and the list must stay
 * empty.
 */
using System.Collections.Generic;
using Play;
using TabTale.RunnerCore;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SwipeTests : TestGame
    {
        [Fact]
        public void APressHeldStillOrJitteringAPixelRaisesNothing()
        {
            var host = new Host();
            var seen = new List<Direction>();
            GameTouchKit.instance.SwipeGestureEvent += seen.Add;

            Input.SetMousePosition(new Vector3(300f, 300f, 0f));
            Input.SetMouseButton(0, true);
            host.Wait(1f);
            Input.SetMouseButton(0, false);
            // The release frame ends the first press before the jittering one begins.
            host.Frame();

            Input.SetMouseButton(0, true);
            host.Frame();
            foreach (float x in new[] { 301f, 300f, 302f })
            {
                Input.SetMousePosition(new Vector3(x, 300f, 0f));
                host.Frame();
            }
            Input.SetMouseButton(0, false);
            host.Frame();

            Assert.Empty(seen);
        }
    }
}
