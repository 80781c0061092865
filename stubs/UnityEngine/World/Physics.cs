// Stand-in for UnityEngine's Physics and RaycastHit (engine not available here): ray and sphere queries against
// the colliders' world bounds, and the per-frame trigger messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// What a ray hit: the collider, the point and the distance along the ray.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    /// <summary>
    /// Queries over the enabled colliders of active objects (triggers included, layer masks by gameObject.layer),
    /// and Step, which the frame loop calls to send OnTriggerEnter/Stay/Exit.
    /// </summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static HashSet<Pair> _touching = new HashSet<Pair>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, maxDistance, layerMask).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in ActiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) != 0
                    && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Sends the trigger messages for this frame: a pair of overlapping colliders counts when one is a trigger and
        /// one side has a Rigidbody (not the same one). As in Unity, a pair that ends because a side was disabled,
        /// deactivated or destroyed gets no OnTriggerExit.
        /// </summary>
        public static void Step()
        {
            List<Collider> colliders = ActiveColliders();
            int n = colliders.Count;
            Bounds[] bounds = new Bounds[n];
            Rigidbody[] body = new Rigidbody[n];
            int[] order = new int[n];
            float[] minZ = new float[n];
            for (int i = 0; i < n; i++)
            {
                bounds[i] = colliders[i].bounds;
                body[i] = colliders[i].attachedRigidbody;
                order[i] = i;
                minZ[i] = bounds[i].min.z;
            }
            Array.Sort(minZ, order);

            HashSet<Pair> now = new HashSet<Pair>();
            List<Pair> events = new List<Pair>();
            for (int i = 0; i < n; i++)
            {
                int a = order[i];
                Vector3 aMin = bounds[a].min, aMax = bounds[a].max;
                for (int j = i + 1; j < n && minZ[j] <= aMax.z; j++)
                {
                    int b = order[j];
                    // Same body covers both sides having none.
                    if (!(colliders[a].isTrigger || colliders[b].isTrigger) || ReferenceEquals(body[a], body[b]))
                    {
                        continue;
                    }
                    Vector3 bMin = bounds[b].min, bMax = bounds[b].max;
                    if (aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y)
                    {
                        Pair p = new Pair(colliders[a], colliders[b]);
                        now.Add(p);
                        events.Add(p);
                    }
                }
            }

            HashSet<Collider> live = new HashSet<Collider>(colliders, ReferenceEqualityComparer.Instance);
            List<Pair> ended = new List<Pair>();
            foreach (Pair p in _touching)
            {
                if (!now.Contains(p) && live.Contains(p.A) && live.Contains(p.B))
                {
                    ended.Add(p);
                }
            }
            HashSet<Pair> before = _touching;
            _touching = now;

            foreach (Pair p in events)
            {
                Send(p, before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            foreach (Pair p in ended)
            {
                Send(p, "OnTriggerExit");
            }
        }

        private static void Send(Pair p, string message)
        {
            Send(p.A, p.B, message);
            Send(p.B, p.A, message);
        }

        private static void Send(Collider self, Collider other, string message)
        {
            // An earlier message of this step may have switched a side off; Unity sends nothing to it then.
            GameObject go = self.gameObject;
            if (!self.enabled || !go.activeInHierarchy || !other.gameObject.activeInHierarchy)
            {
                return;
            }
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && !ReferenceEquals(body.gameObject, go))
            {
                body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Hits sorted nearest first. A collider whose bounds hold the origin is not hit, as in Unity.
        /// </summary>
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Ray ray = new Ray(origin, direction);
            foreach (Collider c in ActiveColliders())
            {
                float distance;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.IntersectRay(ray, out distance)
                    && distance >= 0f && distance <= maxDistance)
                {
                    RaycastHit hit = new RaycastHit();
                    hit.collider = c;
                    hit.distance = distance;
                    hit.point = ray.origin + ray.direction * distance;
                    hits.Add(hit);
                }
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        /// <summary>
        /// Enabled colliders on active objects of the scene.
        /// </summary>
        private static List<Collider> ActiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject root in Engine.RootObjects)
            {
                foreach (Collider c in root.GetComponentsInChildren<Collider>())
                {
                    if (c.enabled && c.gameObject.activeInHierarchy)
                    {
                        list.Add(c);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// An unordered pair of colliders, compared by reference.
        /// </summary>
        private struct Pair : IEquatable<Pair>
        {
            public readonly Collider A;
            public readonly Collider B;

            public Pair(Collider a, Collider b)
            {
                A = a;
                B = b;
            }

            public bool Equals(Pair o)
            {
                return (ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B))
                    || (ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A));
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
            }
        }
    }
}
