using UnityEngine;

namespace TabTale.RunnerCore
{
    /// <summary>
    /// A rail the runner moves on: it runs along its transform's forward, its surface lies at its
    /// transform's height (normal = its up), and its right points to the next lane. CONTROLLER
    /// rails are the track's three lanes, linked left and right; TEMPORARY ones are obstacle tops.
    /// Everything is read from the transform on each call, so a rail on a moving obstacle is
    /// always current.
    /// </summary>
    public class Waypoint : MonoBehaviour, ITransformable
    {
        public const string LayerName = "Waypoint";

        public static int Layer = LayerMask.NameToLayer(LayerName);

        public Waypoint leftWaypoint;
        public Waypoint rightWaypoint;

        public Lane lane = Lane.MIDDLE;

        public WaypointType type = WaypointType.CONTROLLER;

        public Transform selfTransform
        {
            get
            {
                return transform;
            }
        }

        /// <summary>
        /// The rail's origin in world space, as it is now.
        /// </summary>
        public Vector3 UpdatePosition()
        {
            return transform.position;
        }

        /// <summary>
        /// Height of position above the rail's surface along its up; above 0 means airborne.
        /// </summary>
        public float GetDistanceFromGroundLevel(Vector3 position)
        {
            return Vector3.Dot(position - transform.position, transform.up);
        }

        /// <summary>
        /// Sideways offset of position from the rail along its right; negative to the left.
        /// </summary>
        public float DistanceFromForwardDirection(Vector3 position)
        {
            return Vector3.Dot(position - transform.position, transform.right);
        }

        /// <summary>
        /// The point of the rail's surface under (or over) position. The surface is flat along the
        /// rail, so it is the same point whichever way the runner heads.
        /// </summary>
        public Vector3 GetGroundLevel(Vector3 position, Direction direction)
        {
            return position - transform.up * GetDistanceFromGroundLevel(position);
        }

        /// <summary>
        /// from moved by distance along the rail: BACKWARDS is against the rail's forward, toward the runner.
        /// </summary>
        public Vector3 GetPosition(Vector3 from, float distance, Direction direction)
        {
            return from + (direction == Direction.BACKWARDS ? -transform.forward : transform.forward) * distance;
        }
    }
}
