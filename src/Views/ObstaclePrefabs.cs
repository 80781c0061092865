namespace TabTale.Views
{
    using TabTale.RunnerCore;
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;

    /// <summary>
    /// "Obstacles/&lt;name&gt;", pooled by name. Each is a one-lane trigger box (narrower than 1, so Track keeps it in
    /// its lane) on the Obstacle or Bouncer layer, its art as first child and a TEMPORARY rail ("Top") on its top.
    /// The runner is 1.8 tall (0.9 sliding): a front lower than its centre is stepped onto, a higher one kills.
    /// The tutorial's copies ("Tutorial_&lt;name&gt;") carry a StopTrigger ahead of them that slows time to a stop
    /// until the swipe that clears them; "Tutorial_End" hands the controls back.
    /// </summary>
    public static class ObstaclePrefabs
    {
        private const float Width = 0.9f;

        public static void Register()
        {
            // Jump over it.
            RegisterObstacle("Barrier", 0f, 1f, 0.4f, DeathType.NORMAL);
            // Slide under it.
            RegisterObstacle("Banner", 1.1f, 2.5f, 0.3f, DeathType.SLIDE);
            // Run onto it from the ramp, or change lane.
            RegisterObstacle("Car", 0f, 1.6f, 4f, DeathType.SPLAT);
            RegisterRamp();
            RegisterBouncer("Manhole", 0.2f, 1f, 3.5f, 1f);
            RegisterBouncer("Giant_Wind_Fan", 0.5f, 1.5f, 6f, 1.6f);
            RegisterTriggered();

            // The runner stops this far before the obstacle's front: a jump or slide started there clears it.
            RegisterObstacle("Tutorial_Barrier", 0f, 1f, 0.4f, DeathType.NORMAL, PlayerCommands.JUMP, 2f);
            RegisterObstacle("Tutorial_Banner", 1.1f, 2.5f, 0.3f, DeathType.SLIDE, PlayerCommands.ROLL, 1.5f);
            RegisterObstacle("Tutorial_Car_Left", 0f, 1.6f, 4f, DeathType.SPLAT, PlayerCommands.TURN_LEFT, 5f);
            RegisterObstacle("Tutorial_Car_Right", 0f, 1.6f, 4f, DeathType.SPLAT, PlayerCommands.TURN_RIGHT, 5f);
            RegisterTutorialEnd();
        }

        private static void RegisterObstacle(string name, float bottom, float top, float depth, DeathType death,
            PlayerCommands stop = PlayerCommands.NONE, float stopAhead = 0f)
        {
            Resources.Register("Obstacles/" + name, () =>
            {
                Obstacle obstacle = Build<Obstacle>(name, "Obstacle", bottom, top, depth, false);
                obstacle.deathType = death;
                if (stop != PlayerCommands.NONE)
                {
                    // Time runs at the share of the box still ahead, so it stops at the box's far end.
                    GameObject zone = new GameObject("Stop_" + stop);
                    zone.transform.SetParent(obstacle.transform, false);
                    zone.transform.localPosition = new Vector3(0f, 0f, -depth * 0.5f - stopAhead);
                    RunPrefabs.TriggerBox(zone, BaseTrigger.LayerName, new Vector3(0f, 0.9f, -2f), new Vector3(Width, 1.8f, 4f));
                    zone.AddComponent<StopTrigger>().command = stop;
                }
                return obstacle.gameObject;
            });
        }

        /// <summary>
        /// Not in the way of anything (Trigger layer, no rail under the runner): a box across the three lanes that
        /// ends the tutorial's command filter when the runner passes it.
        /// </summary>
        private static void RegisterTutorialEnd()
        {
            Resources.Register("Obstacles/Tutorial_End", () =>
            {
                Obstacle marker = Build<Obstacle>("Tutorial_End", BaseTrigger.LayerName, 0f, 1.8f, 0.5f, false);
                ((BoxCollider)marker._selfCollider).size = new Vector3(6f, 1.8f, 0.5f);
                marker.gameObject.AddComponent<TutorialTrigger>().command = TutorialCommand.TUTORIAL_END;
                return marker.gameObject;
            });
        }

        /// <summary>
        /// Leads onto the Car laid 3 ahead of it (street_spike). Its box is a low slab from 1 behind the root to
        /// 0.7 ahead, so the ground ray from the runner's centre keeps hitting it; the runner climbs the rail, which
        /// slopes from the slab's front to 1.7 high at its back, and meets the Car's front above the Car's top.
        /// </summary>
        private static void RegisterRamp()
        {
            Resources.Register("Obstacles/Ramp", () =>
            {
                RampObstacle ramp = Build<RampObstacle>("Ramp", "Obstacle", 0f, 0.3f, 1.7f, true);
                ((BoxCollider)ramp._selfCollider).center = new Vector3(0f, 0.15f, -0.15f);
                ramp.waypoint.transform.localPosition = new Vector3(0f, 0f, -1f);
                ramp.waypoint.transform.localRotation = Quaternion.Euler(-45f, 0f, 0f);
                return ramp.gameObject;
            });
        }

        /// <summary>
        /// A flat pad the runner bounces off; its animator plays the trigger on the bounce.
        /// </summary>
        private static void RegisterBouncer(string name, float top, float depth, float jumpHeight, float jumpDuration)
        {
            Resources.Register("Obstacles/" + name, () =>
            {
                Bouncer bouncer = Build<Bouncer>(name, Bouncer.LayerName, 0f, top, depth, true);
                bouncer.jumpHeight = jumpHeight;
                bouncer.jumpDuration = jumpDuration;
                return bouncer.gameObject;
            });
        }

        /// <summary>
        /// Obstacles set off by an ObstacleTrigger box across the three lanes as the runner enters it. The trigger
        /// starts ahead of the moving ones by their trigger distance (ObstacleTrigger.Awake) and they start that much
        /// further on (Initialize), so a car driving toward the runner, or a bouncer sliding toward it, meets it
        /// about where the segment lays it; the timed barrier's animation plays timeOffset seconds before the runner
        /// is on it.
        /// </summary>
        private static void RegisterTriggered()
        {
            Resources.Register("Obstacles/Moving_Car", () =>
            {
                MovingObstacle car = Build<MovingObstacle>("Moving_Car", "Obstacle", 0f, 1.6f, 4f, false);
                car.deathType = DeathType.SPLAT;
                AddTrigger(car);
                return car.gameObject;
            });
            Resources.Register("Obstacles/Moving_Trampoline", () =>
            {
                MovingBouncer pad = Build<MovingBouncer>("Moving_Trampoline", Bouncer.LayerName, 0f, 0.2f, 1f, true);
                pad.jumpHeight = 3.5f;
                pad.jumpDuration = 1f;
                AddTrigger(pad);
                return pad.gameObject;
            });
            Resources.Register("Obstacles/Timed_Barrier", () =>
            {
                TimedTriggerableObstacle barrier = Build<TimedTriggerableObstacle>("Timed_Barrier", "Obstacle", 0f, 1f, 0.4f, true);
                barrier.timeOffset = 0.5f;
                barrier.triggerObject = AddTrigger(barrier);
                return barrier.gameObject;
            });
        }

        private static Transform AddTrigger(TriggerableObstacle target)
        {
            GameObject zone = new GameObject("ObstacleTrigger");
            zone.transform.SetParent(target.transform, false);
            RunPrefabs.TriggerBox(zone, BaseTrigger.LayerName, new Vector3(0f, 0.9f, 0f), new Vector3(6f, 1.8f, 0.5f));
            zone.AddComponent<ObstacleTrigger>().target = target;
            return zone.transform;
        }

        private static T Build<T>(string name, string layer, float bottom, float top, float depth, bool animated) where T : Obstacle
        {
            GameObject root = new GameObject(name);
            GameObject art = RunPrefabs.Child(root.transform, name + "_Art", Vector3.zero);
            if (animated)
            {
                art.AddComponent<Animator>();
            }

            BoxCollider box = RunPrefabs.TriggerBox(root, layer, new Vector3(0f, (bottom + top) * 0.5f, 0f), new Vector3(Width, top - bottom, depth));

            GameObject rail = new GameObject("Top");
            rail.transform.SetParent(root.transform, false);
            rail.transform.localPosition = new Vector3(0f, top, 0f);
            Waypoint waypoint = rail.AddComponent<Waypoint>();
            waypoint.type = WaypointType.TEMPORARY;

            T obstacle = root.AddComponent<T>();
            obstacle._selfCollider = box;
            obstacle.waypoint = waypoint;
            return obstacle;
        }
    }
}
