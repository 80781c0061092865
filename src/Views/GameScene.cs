namespace TabTale.Views
{
    using TabTale.RunnerCore;
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using VacuumShaders.CurvedWorld;

    /// <summary>
    /// The run scene "Game": the game root, the two event hubs (before anything that subscribes to them), the
    /// runtime (before the track, whose registration reads it), the track with its three lane rails, the camera rig
    /// and the victory cutscene that the runtime finds by name, then the in-run UI (RunUI). The runner itself comes
    /// from Resources ("PlayerPrefabs/...", loaded by GameRuntime). With the map's debug switch on ("debug_on"), the debug
    /// overlay goes in last.
    /// </summary>
    public static class GameScene
    {
        private const float LaneWidth = 2f;

        public static void Register()
        {
            UnityEngine.SceneManagement.SceneManager.RegisterScene("Game", Build);
            Resources.Register("DebugCanvas", DebugCanvasPrefab.Build);
        }

        private static void Build()
        {
            new GameObject("GameRoot").AddComponent<GameRoot>();
            new GameObject("CoreEventManager").AddComponent<CoreEventManager>();
            new GameObject("GameEventManager").AddComponent<GameEventManager>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("GameRuntime").AddComponent<GameRuntime>();
            BuildTrack();
            CameraController camera = BuildCamera();
            BuildVictory(camera);
            RunUI.Build();
            if (PlayerPrefs.GetInt("debug_on") == 1)
            {
                // The overlay loads itself on first use.
                DebugLevelStats.Stats.gameObject.SetActive(true);
            }
        }

        private static void BuildTrack()
        {
            GameObject trackObject = new GameObject("Track");
            trackObject.AddComponent<CurvedWorld_GlobalController>();
            Track track = trackObject.AddComponent<Track>();
            track.left = Rail("left", Lane.LEFT, -LaneWidth, trackObject.transform);
            track.middle = Rail("middle", Lane.MIDDLE, 0f, trackObject.transform);
            track.right = Rail("right", Lane.RIGHT, LaneWidth, trackObject.transform);
            track.left.rightWaypoint = track.middle;
            track.middle.leftWaypoint = track.left;
            track.middle.rightWaypoint = track.right;
            track.right.leftWaypoint = track.middle;
            track.allButPlayer = ~LayerMask.GetMask("Player");
        }

        private static Waypoint Rail(string name, Lane lane, float x, Transform parent)
        {
            GameObject rail = new GameObject(name);
            rail.layer = LayerMask.NameToLayer(Waypoint.LayerName);
            rail.transform.SetParent(parent, false);
            rail.transform.localPosition = new Vector3(x, 0f, 0f);
            Waypoint waypoint = rail.AddComponent<Waypoint>();
            waypoint.lane = lane;
            waypoint.type = WaypointType.CONTROLLER;
            return waypoint;
        }

        /// <summary>
        /// "CameraController" (found by name) with cameraMover, which holds the camera's offset behind and above the
        /// runner, and the main camera under it.
        /// </summary>
        private static CameraController BuildCamera()
        {
            GameObject rig = new GameObject("CameraController");
            CameraController controller = rig.AddComponent<CameraController>();
            GameObject mover = new GameObject("cameraMover");
            mover.transform.SetParent(rig.transform, false);
            mover.transform.localPosition = new Vector3(0f, 2.6f, -4.5f);
            mover.transform.localRotation = Quaternion.Euler(12f, 0f, 0f);
            GameObject cameraObject = new GameObject("gameCamera");
            cameraObject.tag = "MainCamera";
            cameraObject.transform.SetParent(mover.transform, false);
            controller.cameraMover = mover.transform;
            controller.gameCamera = cameraObject.AddComponent<Camera>();
            CameraRenderManager.CameraSubscribe(controller.gameCamera, CameraRenderManager.Type.GAME_MAIN);
            return controller;
        }

        /// <summary>
        /// "VictoryScreen" (found by name): the three-star cutscene, its own cameras, backdrop and objective banner,
        /// all hidden until it plays.
        /// </summary>
        private static void BuildVictory(CameraController camera)
        {
            GameObject root = new GameObject("VictoryScreen");
            VictorySequence victory = root.AddComponent<VictorySequence>();
            victory.camController = camera;

            GameObject holder = MapUi.Node("VictoryHolder", root.transform);
            holder.SetActive(false);
            victory.holder = holder.transform;
            victory.playerCamera = MapUi.Node("VictoryPlayerCamera", holder.transform).AddComponent<Camera>().transform;
            victory.gameCamera = MapUi.Node("VictoryFlashCamera", holder.transform).AddComponent<Camera>().transform;
            victory.playerTarget = MapUi.Node("VictoryPlayerTarget", holder.transform).transform;
            GameObject camTarget = MapUi.Node("VictoryCamTarget", holder.transform);
            camTarget.transform.localPosition = new Vector3(0f, 1.2f, 3f);
            camTarget.transform.localRotation = Quaternion.Euler(5f, 180f, 0f);
            victory.customCamTarget = camTarget.transform;
            victory.whiteBackground = MapUi.Node("VictoryWhiteBackground", holder.transform).AddComponent<SpriteRenderer>();
            victory.whiteBackground.sprite = MapUi.Art("white");
            victory.stripes = MapUi.Node("VictoryStripes", holder.transform).AddComponent<SpriteRenderer>();
            victory.stripes.sprite = MapUi.Art("victory_stripes");
            victory.winSfx = new[]
            {
                MapUi.Node("VictoryConfettiLeft", holder.transform).AddComponent<ParticleSystem>(),
                MapUi.Node("VictoryConfettiRight", holder.transform).AddComponent<ParticleSystem>()
            };

            // The banner's canvas sits in the holder, which the cutscene hides when it ends.
            RectTransform ui = MapUi.Canvas("VictoryUI");
            ui.SetParent(holder.transform, false);
            ui.gameObject.SetActive(false);
            victory.uiHolder = ui;
            victory.Anchors = new[]
            {
                MapUi.Rect("VictoryBannerStart", ui, new Vector2(0f, 1200f)),
                MapUi.Rect("VictoryBannerShown", ui, new Vector2(0f, 500f)),
                MapUi.Rect("VictoryBannerEnd", ui, new Vector2(0f, 700f))
            };
            victory.objectiveBanner = MapUi.Rect("VictoryBanner", ui, new Vector2(0f, 1200f));
            MapUi.Label("VictoryTitle", victory.objectiveBanner, "OBJECTIVE COMPLETE!", sized: false);
            victory.objectiveDescription = MapUi.Label("VictoryObjective", victory.objectiveBanner, string.Empty, sized: false);
        }
    }
}
