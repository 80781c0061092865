using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// The run camera rig. This object follows the runner (sideways and up smoothly, forward exactly); cameraMover, its
    /// child, holds the camera's offset and leans: toward the new lane on a lane change, lower during a slide. The
    /// death sequence may turn and move cameraMover; resetCamera puts the rig back at rest on the runner.
    /// </summary>
    public class CameraController : MonoBehaviour
    {
        public PlayerController player;
        public Camera gameCamera;
        public Transform cameraMover;

        public float sideFollowSpeed = 8f;
        public float heightFollowSpeed = 5f;
        public float leanSpeed = 6f;
        public float leanShift = 0.25f;
        public float leanAngle = 3f;
        public float leanDuration = 0.3f;
        public float rollDrop = 0.35f;
        public float lookDuration = 0.2f;

        private enum State
        {
            IDLE,
            FOLLOW,
            DEATH
        }

        private State state = State.IDLE;
        private Vector3 restPosition;
        private Quaternion restRotation;
        private float lean;
        private float leanTimer;
        private float rollTimer;
        private float lookTimer;

        /// <summary>
        /// The rest pose is taken in Start, once the scene has set cameraMover.
        /// </summary>
        private void Start()
        {
            restPosition = cameraMover.localPosition;
            restRotation = cameraMover.localRotation;
        }

        public void setCameraTargetLeft()
        {
            lean = -1f;
            leanTimer = leanDuration;
        }

        public void setCameraTargetRight()
        {
            lean = 1f;
            leanTimer = leanDuration;
        }

        public void setCameraTargetRoll()
        {
            rollTimer = player.rollDuration;
        }

        /// <summary>
        /// Stops following and turns the camera to face the runner's body for a moment.
        /// </summary>
        public void RotateTowardVisual()
        {
            state = State.DEATH;
            lookTimer = lookDuration;
        }

        /// <summary>
        /// Back to rest: no lean or slide drop, cameraMover at its own place, the rig on the runner, waiting for
        /// EnterFollowState.
        /// </summary>
        public void resetCamera()
        {
            state = State.IDLE;
            lean = 0f;
            leanTimer = 0f;
            rollTimer = 0f;
            lookTimer = 0f;
            cameraMover.localPosition = restPosition;
            cameraMover.localRotation = restRotation;
            if (player != null)
            {
                transform.position = player.transform.position;
            }
        }

        public void EnterFollowState()
        {
            state = State.FOLLOW;
        }

        private void LateUpdate()
        {
            if (player == null)
            {
                return;
            }
            float deltaTime = Time.deltaTime;
            if (state == State.DEATH)
            {
                if (lookTimer > 0f)
                {
                    lookTimer -= deltaTime;
                    Quaternion look = Quaternion.LookRotation(player.visual.position - cameraMover.position);
                    cameraMover.rotation = Quaternion.Slerp(cameraMover.rotation, look, leanSpeed * deltaTime);
                }
                return;
            }
            if (state != State.FOLLOW)
            {
                return;
            }

            Vector3 target = player.transform.position;
            Vector3 position = transform.position;
            position.x = Mathf.Lerp(position.x, target.x, sideFollowSpeed * deltaTime);
            position.y = Mathf.Lerp(position.y, target.y, heightFollowSpeed * deltaTime);
            position.z = target.z;
            transform.position = position;

            leanTimer -= deltaTime;
            rollTimer -= deltaTime;
            float side = leanTimer > 0f ? lean : 0f;
            float drop = rollTimer > 0f ? rollDrop : 0f;
            Vector3 moverPosition = restPosition + new Vector3(side * leanShift, -drop, 0f);
            Quaternion moverRotation = restRotation * Quaternion.Euler(0f, 0f, -side * leanAngle);
            cameraMover.localPosition = Vector3.Lerp(cameraMover.localPosition, moverPosition, leanSpeed * deltaTime);
            cameraMover.localRotation = Quaternion.Slerp(cameraMover.localRotation, moverRotation, leanSpeed * deltaTime);
        }
    }
}
