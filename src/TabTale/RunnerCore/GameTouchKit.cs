/*
 * Turns mouse-button input into swipe events. A press starts a gesture, and each held frame
 * accumulates horizontal and vertical travel and pushes the position into a seven-slot history. A
 * swipe fires once the history shows steady movement and the pointer is far enough from the start.
 * At most one swipe fires per press, either while held or at release. The direction follows the
 * axis with more accumulated travel and the sign of the net displacement, and one shared instance
 * is reached through the instance getter.
 */
namespace TabTale.RunnerCore
{
    using UnityEngine;

    public class GameTouchKit : MonoBehaviour
    {
        private static GameTouchKit _instance;

        /// <summary>
        /// Raised with the recognised direction; SwipeGestureTrigger skips it when nothing is
        /// subscribed.
        /// </summary>
        public delegate void SwipeGesture(Direction direction);
        public event SwipeGesture SwipeGestureEvent;

        /// <summary>
        /// counter counts the frames this component has updated.
        /// </summary>
        [Header("Gesture Stat")]
        public int counter;

        public bool triggeredGesture;

        public bool gestureActive;

        public float totalX;

        public float totalY;

        public float gestureDuration;

        [Header("Recognition")]
        public float swipeRecognitionTime = 0.1f;

        public float swipeRecognitionDistance = 45f;
        public Vector3 gestureStartPos = Vector3.zero;
        
        /// <summary>
        /// Most recent position first; seven samples give six neighbouring pairs for
        /// GetAnomaliesCount.
        /// </summary>
        public Vector3[] prevPositionQueue = new Vector3[7];

        public static GameTouchKit instance
        {
            get
            {
                // Created on first access when no instance has registered itself in Awake.
                if (_instance == null)
                {
                    _instance = new GameObject("GameTouchKit").AddComponent<GameTouchKit>();
                }
                return _instance;
            }
        }

        void Awake()
        {
            // One placed in the scene is the instance, so the getter creates none beside it.
            if (_instance == null)
            {
                _instance = this;
            }
        }

        void Start()
        {
        }

        void Update()
        {
            counter += 1;
            if (Input.GetMouseButtonDown(0))
            {
                // A press resets the history and totals, so the first sample is the press position
                // itself.
                ClearPreviousPositionQueue();
                UpdatePreviousPositionQueue(Input.mousePosition);
                gestureStartPos = Input.mousePosition; //Rember starting position
                gestureActive = true;

                totalX = 0;
                totalY = 0;
                gestureDuration = 0;
            }

            if (Input.GetMouseButton(0) && gestureActive)
            {
                // Adds the distance moved since the previous sample on each axis. Absolute values
                // are used, so back-and-forth movement still counts toward the totals.
                totalX += Mathf.Abs(Input.mousePosition[0] - prevPositionQueue[0][0]);
                totalY += Mathf.Abs(Input.mousePosition[1] - prevPositionQueue[0][1]);

                UpdatePreviousPositionQueue(Input.mousePosition);
                gestureDuration += Time.deltaTime;

                // More than 2 changes between neighbouring samples means the pointer moved on at
                // least 3 recent frames; a finger held still, or moved less than
                // swipeRecognitionDistance from the press, produces no swipe.
                if (!triggeredGesture && GetAnomaliesCount() > 2 && (Input.mousePosition - gestureStartPos).magnitude >= swipeRecognitionDistance)
                {
                    // Worked case: press at (100,100), now at (160,110). That gives totalX 60 and
                    // totalY 10, so horizontal, and x displacement 60 is non-negative, so RIGHT.
                    // The distance of about 60.8 passes the 45 threshold.
                    Direction direction = Direction.RIGHT;
                    Vector3 endingDir = (Input.mousePosition - gestureStartPos);

                    // A tie goes to the vertical branch; zero displacement on the chosen axis
                    // yields RIGHT or UP.
                    if (totalX > totalY) //Horizontal is dominant
                    {
                        if (endingDir[0] >= 0) //Right
                        {
                            direction = Direction.RIGHT;
                        }
                        else //Left
                        {
                            direction = Direction.LEFT;
                        }
                    }
                    else //Vertical is dominant
                    {
                        if (endingDir[1] >= 0) //Up
                        {
                            direction = Direction.UP;
                        }
                        else //Down
                        {
                            direction = Direction.DOWN; ;
                        }
                    }

                    SwipeGestureTrigger(direction);
                    // Blocks further swipes until release clears the flag.
                    triggeredGesture = true;
                }
            }

            // Release takes one more sample, so a quick flick that never met the conditions while
            // held can still fire here.
            if (Input.GetMouseButtonUp(0))
            {
                totalX += Mathf.Abs(Input.mousePosition[0] - prevPositionQueue[0][0]);
                totalY += Mathf.Abs(Input.mousePosition[1] - prevPositionQueue[0][1]);

                UpdatePreviousPositionQueue(Input.mousePosition);
                gestureDuration += Time.deltaTime;

                if (!triggeredGesture && GetAnomaliesCount() > 2 && (Input.mousePosition - gestureStartPos).magnitude >= swipeRecognitionDistance)
                {

                    Direction direction = Direction.RIGHT;
                    Vector3 endingDir = (Input.mousePosition - gestureStartPos);

                    if (totalX > totalY) //Horizontal is dominant
                    {
                        if (endingDir[0] >= 0) //Right
                        {
                            direction = Direction.RIGHT;
                        }
                        else //Left
                        {
                            direction = Direction.LEFT;
                        }
                    }
                    else //Vertical is dominant
                    {
                        if (endingDir[1] >= 0) //Up
                        {
                            direction = Direction.UP;
                        }
                        else //Down
                        {
                            direction = Direction.DOWN;;
                        }
                    }

                    SwipeGestureTrigger(direction);
                }

                // Both flags reset so the next press starts fresh.
                gestureActive = false;
                triggeredGesture = false;
            }
        }

        public void ClearPreviousPositionQueue()
        {
            for (int i = 0; i < prevPositionQueue.Length; i++)
            {
                prevPositionQueue[i] = Vector3.zero;
            }
        }

        public void UpdatePreviousPositionQueue(Vector3 lastPos)
        {
            for (int i = prevPositionQueue.Length - 1; i > 0; i--)
            {
                prevPositionQueue[i] = prevPositionQueue[i - 1];
            }

            prevPositionQueue[0] = lastPos;
        }

        /// <summary>
        /// Counts non-zero slots; a sample exactly at the origin cannot be told from an empty one.
        /// </summary>
        public int CheckPrevPosQueueFillAmount()
        {
            int counter = 0;

            for (int i = 0; i < prevPositionQueue.Length; i++)
            {
                if (prevPositionQueue[i] != Vector3.zero)
                {
                    counter++;
                }
            }

            return counter;
        }

        /// <summary>
        /// Counts neighbouring samples that differ. Right after a press at a non-zero point the
        /// history is [p,0,0,...], giving 1. A pointer held still adds no new differences as older
        /// ones shift out.
        /// </summary>
        public int GetAnomaliesCount()
        {
            int anomaliesCounter = 0;
            for (int i = 0; i < prevPositionQueue.Length - 1; i++)
            {
                if (prevPositionQueue[i] != prevPositionQueue[i + 1])
                    anomaliesCounter++;
            }

            return anomaliesCounter;
        }

        public void SwipeGestureTrigger(Direction direction)
        {
            if (SwipeGestureEvent != null)
            {
                SwipeGestureEvent(direction);
            }
        }
    }
}
