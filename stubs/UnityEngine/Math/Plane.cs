// Stand-in for UnityEngine's Plane (engine not available here): a unit normal and a signed distance.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The plane of points p with Dot(normal, p) + distance == 0; GetDistanceToPoint is positive on the normal's side.
    /// </summary>
    [Serializable]
    public struct Plane
    {
        private Vector3 _normal;
        private float _distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            _normal = inNormal.normalized;
            _distance = -Vector3.Dot(_normal, inPoint);
        }

        public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint)
        {
            _normal = inNormal.normalized;
            _distance = -Vector3.Dot(_normal, inPoint);
        }

        public float GetDistanceToPoint(Vector3 point)
        {
            return Vector3.Dot(_normal, point) + _distance;
        }
    }
}
