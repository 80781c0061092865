namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The host's finger on the 3D map. The map takes touches from the touch kit and raycasts them against its
    /// level placeholders; the host can only click named objects, so each placeholder carries a Button whose click
    /// sends the map a tap at the placeholder's point on the screen (MapManager.onTap, what the touch kit's tap calls):
    /// the map's own raycast, screen band, lock, gate and box rules then decide. The button is interactable, and its
    /// caption shown, while the slot sits in the band of the screen the map takes taps from, and the map has it
    /// unlocked (a level) or offers its locked-gate menu (a gate); the caption says what the map shows there.
    /// </summary>
    public class MapTouchTarget : MonoBehaviour
    {
        private const float BandBottom = 0.11f;
        private const float BandTop = 0.7f;

        public MapManager map;
        public LevelNumberScipt slot;
        public Button button;
        public Text caption;

        public void Tap()
        {
            Vector3 point;
            if (ScreenPoint(out point))
            {
                map.onTap(point);
            }
        }

        private void LateUpdate()
        {
            Vector3 point;
            bool visible = ScreenPoint(out point) && point.y > BandBottom * Screen.height && point.y < BandTop * Screen.height
                && point.x >= 0f && point.x <= Screen.width;
            button.interactable = visible && (slot.isGate ? slot.canOpenLockedGateMenu : slot.isUnlocked);
            caption.enabled = visible;
            if (visible)
            {
                caption.text = slot.isGate ? GateCaption() : LevelCaption();
            }
        }

        private string GateCaption()
        {
            if (slot.isUnlocked)
            {
                return "open";
            }
            return slot.doNotShowNumbers ? "locked" : slot.stars + "/" + slot.totalStars + " stars";
        }

        private string LevelCaption()
        {
            if (!slot.isUnlocked)
            {
                return "locked";
            }
            foreach (Transform child in transform)
            {
                if (child != null && child.name.StartsWith(map.mysteryBoxPrefab.name))
                {
                    return "mystery box";
                }
            }
            MapLevelsManager levels = map.GetComponent<MapLevelsManager>();
            int stars = levels.levelStars(levels.levelName(int.Parse(name.Substring("Level".Length))));
            return stars > 0 ? stars + (stars == 1 ? " star" : " stars") : "play";
        }

        /// <summary>
        /// Where the placeholder's centre shows on the screen through the map camera (the inverse of
        /// Camera.ScreenPointToRay); false when the camera is off or the slot is behind it.
        /// </summary>
        private bool ScreenPoint(out Vector3 point)
        {
            point = Vector3.zero;
            Camera camera = map.camera;
            if (camera == null || !camera.enabled || !camera.gameObject.activeInHierarchy)
            {
                return false;
            }
            Transform view = camera.transform;
            Vector3 offset = transform.position - view.position;
            float depth = Vector3.Dot(offset, view.forward);
            if (depth <= 0f)
            {
                return false;
            }
            float tan = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float nx = Vector3.Dot(offset, view.right) / (depth * tan * camera.aspect);
            float ny = Vector3.Dot(offset, view.up) / (depth * tan);
            point = new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, 0f);
            return true;
        }
    }
}
