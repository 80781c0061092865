/*
 * Builds one runner prefab per registered character, each path loading through a deferred call to
 * Build. Build lays the PlayerController root, the "Visual" subtree with the super-mode meshes and
 * modifiers, then the detector children. The body detector and both counters forward contacts to
 * the PlayerController, and the magnet and double fields to the PowerupManager, which is itself a
 * child of the root. Every detector sits on the Player layer with its own kinematic body.
 */
namespace TabTale.Views
{
    using System.Collections.Generic;
    using TabTale.RunnerCore;
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;

    /// <summary>
    /// "PlayerPrefabs/&lt;gameModelPrefabPath&gt;": the runner GameRuntime instantiates for the character in use. The
    /// root holds PlayerController; "Visual" (animator, costume, power-up meshes) is what turns and tweens; the
    /// detectors are triggers with their own bodies on the Player layer: the body capsule, the slide-under and
    /// jump-over counters (off until a slide or jump), and the power-up fields.
    /// </summary>
    public static class PlayerPrefabs
    {
        public static void Register()
        {
            // Boy is the only character built with isMale true.
            RegisterCharacter("Girl", false);
            RegisterCharacter("Boy", true);
            RegisterCharacter("CheerGirl", false);
        }

        private static void RegisterCharacter(string name, bool isMale)
        {
            // The lambda runs Build only when the path is loaded, and each load makes a fresh
            // hierarchy.
            Resources.Register("PlayerPrefabs/" + name, () => Build(name, isMale));
        }

        private static GameObject Build(string name, bool isMale)
        {
            GameObject root = new GameObject(name);
            root.layer = LayerMask.NameToLayer("Player");
            PlayerController player = root.AddComponent<PlayerController>();
            player.isMale = isMale;
            // Arch returns a new curve on each call, so the two curves are separate objects: 0 at
            // start and end, 1 at the middle of the jump.
            player.jumpCurve = RunPrefabs.Arch();
            player.jumpTurnRotateCurve = RunPrefabs.Arch();
            player.jumpTurnRotateAngle = 30f;

            Transform visual = RunPrefabs.Child(root.transform, "Visual", Vector3.zero).transform;
            player.visual = visual;
            player.animator = visual.gameObject.AddComponent<Animator>();
            GameObject body = RunPrefabs.Child(visual, name + "_Body", new Vector3(0f, 0.9f, 0f));
            player._shoesMesh = MapUi.Hide(RunPrefabs.Child(visual, "Shoes", Vector3.zero));
            player._bubbleMesh = MapUi.Hide(RunPrefabs.Child(visual, "Bubble", new Vector3(0f, 0.9f, 0f)));
            MapUi.Hide(RunPrefabs.Child(visual, "Powerup_magnet", new Vector3(0f, 1f, 0.3f)));
            GameObject cape = MapUi.Hide(RunPrefabs.Child(visual, "SuperCape", new Vector3(0f, 1.2f, -0.2f)));
            // Made with new GameObject rather than Child, so it gets no MeshRenderer or material,
            // only the ParticleSystem.
            GameObject sparks = MapUi.Hide(new GameObject("SuperSparks"));
            sparks.transform.SetParent(visual, false);
            player.costumePowerup = sparks.AddComponent<ParticleSystem>();

            // Super mode has two modifiers: show the cape, and swap the body's material for a new
            // one named "<name>_SuperSuit".
            MeshModifier showCape = new MeshModifier();
            showCape.type = MeshModifier.Type.Show;
            showCape.gameObject = cape;
            MeshModifier suit = new MeshModifier();
            suit.type = MeshModifier.Type.Change;
            suit.gameObject = body;
            // Child always adds a MeshRenderer, so this lookup finds the body's renderer.
            suit.renderer = body.GetComponent<MeshRenderer>();
            suit.modifiedMaterial = RunPrefabs.Paint(name + "_SuperSuit");
            player.superModifiers = new List<MeshModifier> { showCape, suit };

            // The body sees pickups, bouncers, obstacles and rails; the counters see obstacles
            // only.
            int hits = LayerMask.GetMask("Pickup", Bouncer.LayerName, "Obstacle", Waypoint.LayerName);
            int obstacles = LayerMask.GetMask("Obstacle");
            GameObject bodyDetector = Detector(root.transform, "BodyCollider", player, hits);
            // Centred at 0.9 with height 1.8, the capsule spans 0 to 1.8, the runner's standing
            // height.
            CapsuleCollider capsule = bodyDetector.AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0f, 0.9f, 0f);
            capsule.radius = 0.3f;
            capsule.height = 1.8f;
            // Fetches the CollisionDetector that Detector added to this object.
            player.interactableCollisionDetector = bodyDetector.GetComponent<CollisionDetector>();
            // Above a sliding runner's head, and below a jumping runner's feet.
            player.rollUnderStatsDetector = Counter(root.transform, "SlideUnderCounter", player, obstacles, new Vector3(0f, 1.35f, 0f));
            player.jumpOverStatsDetector = Counter(root.transform, "JumpOverCounter", player, obstacles, new Vector3(0f, -1f, 0f));

            GameObject powerups = new GameObject("PowerupManager");
            powerups.transform.SetParent(root.transform, false);
            PowerupManager manager = powerups.AddComponent<PowerupManager>();
            // Both lists start empty.
            manager.magnetAffectedObjects = new List<Transform>();
            manager.doubleAffectedObjects = new List<Transform>();
            player.powerupManager = manager;
            int coins = LayerMask.GetMask("Pickup");
            // Grows to the magnet radius while the magnet is on; stretched down while the shoes are.
            GameObject magnetField = Detector(powerups.transform, "MagnetField", manager, coins);
            magnetField.transform.localPosition = new Vector3(0f, 0.9f, 0f);
            // The capsule keeps its default size; only its trigger flag is set here.
            magnetField.AddComponent<CapsuleCollider>().isTrigger = true;
            manager.magnetFieldDetector = magnetField.GetComponent<CollisionDetector>();
            // Shown while double stars is on: coins ahead of the runner grow.
            GameObject doubleField = Detector(powerups.transform, "DoubleField", manager, coins);
            // Placed 3 ahead and 1 up, so with radius 5 it covers from 2 behind the root to 8
            // ahead.
            doubleField.transform.localPosition = new Vector3(0f, 1f, 3f);
            SphereCollider sphere = doubleField.AddComponent<SphereCollider>();
            sphere.radius = 5f;
            sphere.isTrigger = true;
            manager.doubleFieldDetector = doubleField.GetComponent<CollisionDetector>();
            // Deactivated only after its detector is stored, so the manager still holds a
            // reference to it.
            doubleField.SetActive(false);
            return root;
        }

        /// <summary>
        /// A child that forwards trigger contacts on the given layers to target; the caller adds its collider.
        /// </summary>
        private static GameObject Detector(Transform parent, string name, MonoBehaviour target, int mask)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.layer = LayerMask.NameToLayer("Player");
            // The kinematic, gravity-free body lets this child report trigger contacts on its own.
            RunPrefabs.Body(go);
            CollisionDetector detector = go.AddComponent<CollisionDetector>();
            detector.target = target;
            // Contacts on layers outside this mask are not forwarded to the target.
            detector.InteractionLayerMask = mask;
            return go;
        }

        private static CollisionDetector Counter(Transform parent, string name, MonoBehaviour target, int mask, Vector3 center)
        {
            GameObject go = Detector(parent, name, target, mask);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = center;
            // A centre below 0 marks the jump counter: centred at -1 with height 2, it spans -2 to
            // 0 under the feet. The slide counter, centred at 1.35 with height 0.9, spans 0.9 to
            // 1.8, just above the 0.9-tall sliding runner.
            box.size = new Vector3(0.6f, center.y < 0f ? 2f : 0.9f, 0.6f);
            box.isTrigger = true;
            // Both counters start disabled, so they report nothing until they are enabled.
            box.enabled = false;
            return go.GetComponent<CollisionDetector>();
        }
    }
}
