/*
 * Keeps a UI Button clickable except during a drag that the touch kit reports with more than three
 * anomalies; drag events can disable it and the drag-end event turns it back on.
 */
using UnityEngine;
using UnityEngine.UI;


namespace TabTale.RunnerCore
{
    public class ButtonBlocker : MonoBehaviour
    {
        private Button btn;

        private void Start()
        {
            // The Button must sit on this same GameObject, since both handlers read btn.
            btn = gameObject.GetComponent<Button>();
            // Removed again in OnDestroy, so the touch kit stops calling this component.
            TTouchKit.instance.DragGestureEvent += DisableInteraction;
            TTouchKit.instance.DragGestureEndEvent += EnableInteraction;
        }

        private void OnDestroy()
        {
            TTouchKit.instance.DragGestureEvent -= DisableInteraction;
            TTouchKit.instance.DragGestureEndEvent -= EnableInteraction;
        }

        public void DisableInteraction(Vector3 currentPos, Vector3 prevPos)
        {
            int anomalyCount = TTouchKit.instance.GetAnomaliesCount();
            // Disabling also drops this handler, so later drag frames do nothing until
            // EnableInteraction adds it back at drag end.
            if (anomalyCount > 3)
            {
                btn.interactable = false;
                TTouchKit.instance.DragGestureEvent -= DisableInteraction;
            }
        }

        public void EnableInteraction(Vector3 currentPos, Vector3 prevPos, float duration)
        {
            btn.interactable = true;
            TTouchKit.instance.DragGestureEvent += DisableInteraction;
        }
    }
}
