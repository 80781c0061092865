namespace TabTale.Views
{
    using UnityEngine;

    /// <summary>
    /// The run's Resources prefabs (pickups, obstacles, track pieces, effects, characters, intros) and the pieces
    /// they share: placeholder art and the trigger body every interactable needs.
    /// </summary>
    public static class RunPrefabs
    {
        public static void Register()
        {
            PickupPrefabs.Register();
            ObstaclePrefabs.Register();
            TrackPrefabs.Register();
            ParticlePrefabs.Register();
            PlayerPrefabs.Register();
            IntroPrefabs.Register();
        }

        /// <summary>
        /// A blank material named after the piece it paints.
        /// </summary>
        internal static Material Paint(string name)
        {
            Material material = new Material(Shader.Find("Mobile/Diffuse"));
            material.name = name;
            return material;
        }

        /// <summary>
        /// A child object at localPosition, painted with a blank mesh.
        /// </summary>
        internal static GameObject Child(Transform parent, string name, Vector3 localPosition)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent, false);
            child.transform.localPosition = localPosition;
            child.AddComponent<MeshRenderer>().sharedMaterial = Paint(name);
            return child;
        }

        /// <summary>
        /// A trigger box with a kinematic body on go, on the named layer, as Interactable.SetupComponents expects.
        /// </summary>
        internal static BoxCollider TriggerBox(GameObject go, string layer, Vector3 center, Vector3 size)
        {
            go.layer = LayerMask.NameToLayer(layer);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            box.isTrigger = true;
            Body(go);
            return box;
        }

        internal static void Body(GameObject go)
        {
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
        }

        /// <summary>
        /// A rising and falling curve, 0 at both ends and 1 halfway.
        /// </summary>
        internal static AnimationCurve Arch()
        {
            return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
        }
    }
}
