namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The 3D map: the camera, and the "Map" root with MapManager, MapGuiControl, MapLevelsManager and MapController
    /// (MapManager finds the other two on its own object) over a strip of 110 placeholders along z, ten levels then
    /// a gate, ten times, as MapManager counts them (100 levels and 10 gates with a gate after every 10 levels). Each
    /// placeholder is a "LevelOnMap" collider with its LevelNumberScipt, a friend picture and a box anchor; MapManager
    /// puts the buttons, gates, digits and boxes on them from the hidden prefabs under "MapPrefabs". The strip's node is
    /// "The Map Model", which the first-launch character pick hides.
    /// </summary>
    internal static class MapWorld
    {
        internal const int Slots = 110;
        private const float SlotSpacing = 10f;
        private const float FirstSlotZ = MapManager.CAMERA_START - MapManager.CAMERA_ADDS_TO_LEVEL_COORDZ;

        /// <summary>
        /// The map camera looks down at 45 degrees from 67 up, so the level 67 ahead in z sits at the centre of the
        /// screen (MapManager.CAMERA_ADDS_TO_LEVEL_COORDZ); it starts on level 1 (CAMERA_START).
        /// </summary>
        internal static Camera BuildCamera()
        {
            GameObject go = new GameObject("MapCamera");
            go.tag = "MainCamera";
            Camera camera = go.AddComponent<Camera>();
            camera.fieldOfView = 60f;
            go.transform.position = new Vector3(0f, -MapManager.CAMERA_ADDS_TO_LEVEL_COORDZ, MapManager.CAMERA_START);
            go.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
            return camera;
        }

        internal static MapManager Build(Camera camera)
        {
            GameObject root = new GameObject("Map");
            MapGuiControl gui = root.AddComponent<MapGuiControl>();
            MapManager map = root.AddComponent<MapManager>();
            root.AddComponent<MapLevelsManager>();
            root.AddComponent<MapController>();
            gui.manager = map;
            map.camera = camera;
            BuildPrefabs(map, root.transform);

            Transform path = MapUi.Node("The Map Model", root.transform).transform;
            map.levelPlaceholders = new Collider[Slots];
            int level = 0;
            int gate = 0;
            for (int i = 0; i < Slots; i++)
            {
                bool isGate = (i + 1) % 11 == 0;
                string name = isGate ? "Gate" + (++gate) : "Level" + (++level);
                map.levelPlaceholders[i] = Placeholder(name, path, i, isGate, map);
            }
            map.levelButtonObjects = new GameObject[level + 1];
            map.gateObjects = new GameObject[gate + 1];
            return map;
        }

        private static Collider Placeholder(string name, Transform path, int slot, bool isGate, MapManager map)
        {
            GameObject go = MapUi.Node(name, path);
            float x = isGate ? 0f : 8f * Mathf.Sin(slot * 0.7f);
            go.transform.position = new Vector3(x, 0f, FirstSlotZ + slot * SlotSpacing);
            go.tag = "LevelOnMap";
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = isGate ? new Vector3(20f, 0.5f, 6f) : new Vector3(6f, 0.5f, 6f);
            LevelNumberScipt number = go.AddComponent<LevelNumberScipt>();
            GameObject picture = MapUi.Node("FriendPicture", go.transform);
            picture.AddComponent<SpriteRenderer>();
            picture.SetActive(false);
            number.friendPictureObject = picture;
            number.mysteryBoxObject = MapUi.Node("BoxAnchor", go.transform);
            number.mysteryBoxObject.transform.localPosition = new Vector3(LevelNumberScipt.FRIEND_PICTURE_DELTAX, 0f, 0f);

            MapTouchTarget target = go.AddComponent<MapTouchTarget>();
            target.map = map;
            target.slot = number;
            target.button = go.AddComponent<Button>();
            target.button.onClick.AddListener(target.Tap);
            target.button.interactable = false;
            target.caption = MapUi.Label(name + "Label", go.transform, string.Empty);
            target.caption.enabled = false;
            return box;
        }

        /// <summary>
        /// What the map instantiates: the level button (its art carries the animator), the state prefabs whose
        /// rotation the button takes, the gate, the digit sprite, the map box and the effects.
        /// </summary>
        private static void BuildPrefabs(MapManager map, Transform root)
        {
            Transform prefabs = MapUi.Node("MapPrefabs", root).transform;
            prefabs.gameObject.SetActive(false);
            Quaternion facing = Quaternion.Euler(LevelNumberScipt.TEXT_ROTATION_GATE, 0f, 0f);

            map.prefabButton = MapUi.Node("MapLevelButton", prefabs);
            MapUi.Model("MapLevelButtonArt", map.prefabButton.transform).AddComponent<Animator>();
            map.prefabLocked = Facing("LevelLocked", prefabs, facing);
            map.prefabUnfinished = Facing("LevelPlayable", prefabs, facing);
            map.prefabFinished1 = Facing("LevelOneStar", prefabs, facing);
            map.prefabFinished2 = Facing("LevelTwoStars", prefabs, facing);
            map.prefabFinished3 = Facing("LevelThreeStars", prefabs, facing);
            map.prefabGate = MapUi.Model("MapGate", prefabs);
            map.prefabGate.AddComponent<Animator>();
            map.numberPrefab = Facing("MapDigit", prefabs, facing);
            map.numberPrefab.AddComponent<SpriteRenderer>();
            map.mysteryBoxPrefab = MapUi.Model("MapMysteryBox", prefabs);

            Sprite[] digits = MapUi.Arts("digit", 10);
            map.digit0 = digits[0];
            map.digit1 = digits[1];
            map.digit2 = digits[2];
            map.digit3 = digits[3];
            map.digit4 = digits[4];
            map.digit5 = digits[5];
            map.digit6 = digits[6];
            map.digit7 = digits[7];
            map.digit8 = digits[8];
            map.digit9 = digits[9];
            map.slash = MapUi.Art("slash");

            map.effectNextLevel = MapUi.Particles("EffectNextLevel", prefabs);
            map.effectUnlockLevel = MapUi.Particles("EffectUnlockLevel", prefabs);
            map.effectStar_0to1 = MapUi.Particles("EffectStar0to1", prefabs);
            map.effectStar_0to2 = MapUi.Particles("EffectStar0to2", prefabs);
            map.effectStar_0to3 = MapUi.Particles("EffectStar0to3", prefabs);
            map.effectStar_1to2 = MapUi.Particles("EffectStar1to2", prefabs);
            map.effectStar_1to3 = MapUi.Particles("EffectStar1to3", prefabs);
            map.effectStar_2to3 = MapUi.Particles("EffectStar2to3", prefabs);
        }

        private static GameObject Facing(string name, Transform parent, Quaternion rotation)
        {
            GameObject go = MapUi.Node(name, parent);
            go.transform.rotation = rotation;
            return go;
        }
    }
}
