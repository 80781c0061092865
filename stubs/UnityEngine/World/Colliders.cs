// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider, CapsuleCollider and Rigidbody (engine not
// available here): shapes kept as data, world bounds from the transform, no simulation.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base of the collider shapes: world-space axis-aligned bounds, enabled, isTrigger, attachedRigidbody.
    /// </summary>
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>
        /// The Rigidbody on this object or the nearest parent.
        /// </summary>
        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>
        /// The local box around the shape; the world bounds enclose it after the transform.
        /// </summary>
        protected abstract void GetLocalBox(out Vector3 center, out Vector3 size);

        public Bounds bounds
        {
            get
            {
                Vector3 center, size;
                GetLocalBox(out center, out size);
                Transform t = transform;
                Vector3 worldCenter = t.TransformPoint(center);
                Vector3 ax = t.TransformPoint(center + new Vector3(size.x * 0.5f, 0f, 0f)) - worldCenter;
                Vector3 ay = t.TransformPoint(center + new Vector3(0f, size.y * 0.5f, 0f)) - worldCenter;
                Vector3 az = t.TransformPoint(center + new Vector3(0f, 0f, size.z * 0.5f)) - worldCenter;
                Vector3 extents = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(worldCenter, extents * 2f);
            }
        }
    }

    /// <summary>
    /// A box of the given size around center, in local space.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        protected override void GetLocalBox(out Vector3 localCenter, out Vector3 localSize)
        {
            localCenter = center;
            localSize = size;
        }
    }

    /// <summary>
    /// A sphere of radius around center, in local space.
    /// </summary>
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        protected override void GetLocalBox(out Vector3 localCenter, out Vector3 localSize)
        {
            localCenter = center;
            localSize = Vector3.one * (radius * 2f);
        }
    }

    /// <summary>
    /// A capsule along the local axis direction (0 = X, 1 = Y, 2 = Z).
    /// </summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        protected override void GetLocalBox(out Vector3 localCenter, out Vector3 localSize)
        {
            localCenter = center;
            localSize = Vector3.one * (radius * 2f);
            localSize[direction] = Math.Max(height, radius * 2f);
        }
    }

    /// <summary>
    /// Body flags only; nothing is simulated. Its presence lets trigger messages flow.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }
}
