// Stand-in for the maker's touch kit (framework not available here): drag and tap gestures read from the mouse,
// which the host drives, in screen pixels.
using System;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// Scene singleton that turns the mouse into drag gestures (start, move, end) and taps (a release without movement).
    /// </summary>
    public class TTouchKit : MonoBehaviour
    {
        private static TTouchKit _instance;

        public event Action<Vector3> DragGestureStartEvent;
        public event Action<Vector3, Vector3> DragGestureEvent;
        public event Action<Vector3, Vector3, float> DragGestureEndEvent;
        public event Action<Vector3> tapGestureEvent;

        public float gestureDuration;

        /// <summary>Ring of the last 7 positions, newest at index 0; a zero vector marks an empty slot.</summary>
        private Vector3[] prevPositionQueue = new Vector3[7];

        private bool pressed;
        private bool moved;
        private Vector3 startPos;
        private Vector3 curPos;
        private Vector3 prevPos;

        public static TTouchKit instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("TTouchKit").AddComponent<TTouchKit>();
                }
                return _instance;
            }
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                pressed = true;
                moved = false;
                gestureDuration = 0f;
                startPos = curPos = prevPos = Input.mousePosition;
                for (int i = 0; i < prevPositionQueue.Length; i++)
                {
                    prevPositionQueue[i] = Vector3.zero;
                }
                prevPositionQueue[0] = startPos;
            }
            else if (pressed && Input.GetMouseButton(0))
            {
                Track();
            }
            if (pressed && Input.GetMouseButtonUp(0))
            {
                Track();
                pressed = false;
                if (moved)
                {
                    if (DragGestureEndEvent != null)
                    {
                        DragGestureEndEvent(curPos, prevPos, gestureDuration);
                    }
                }
                else if (tapGestureEvent != null)
                {
                    tapGestureEvent(curPos);
                }
            }
        }

        /// <summary>
        /// Takes this frame's position; a change starts the drag (from the press point) and reports the move. curPos and
        /// prevPos are the two ends of the last move.
        /// </summary>
        private void Track()
        {
            gestureDuration += Time.deltaTime;
            Vector3 position = Input.mousePosition;
            for (int i = prevPositionQueue.Length - 1; i > 0; i--)
            {
                prevPositionQueue[i] = prevPositionQueue[i - 1];
            }
            prevPositionQueue[0] = position;
            if (position == curPos)
            {
                return;
            }
            prevPos = curPos;
            curPos = position;
            if (!moved)
            {
                moved = true;
                if (DragGestureStartEvent != null)
                {
                    DragGestureStartEvent(startPos);
                }
            }
            if (DragGestureEvent != null)
            {
                DragGestureEvent(curPos, prevPos);
            }
        }

        /// <summary>Counts neighbouring samples of the ring that differ, an empty slot included.</summary>
        public int GetAnomaliesCount()
        {
            int count = 0;
            for (int i = 0; i < prevPositionQueue.Length - 1; i++)
            {
                if (prevPositionQueue[i] != prevPositionQueue[i + 1])
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>Vertical speed: the mean absolute y change a frame over the filled part of the ring.</summary>
        public float GetAverageY()
        {
            float sum = 0f;
            int count = 0;
            for (int i = 0; i < prevPositionQueue.Length - 1 && prevPositionQueue[i + 1] != Vector3.zero; i++)
            {
                sum += Mathf.Abs(prevPositionQueue[i].y - prevPositionQueue[i + 1].y);
                count++;
            }
            return count == 0 ? 0f : sum / count;
        }
    }
}
