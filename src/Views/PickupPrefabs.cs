/*
 * Registers a factory for each pickup under a Pickups/ path. Each object is built inside a lambda
 * handed to Resources.Register, not at registration. Every factory goes through Build, which makes
 * a named root, an art child and a Pickup-layer trigger box, then adds the pickup component.
 * Register then sets the component's type through the given setter, while RegisterTourist sets the
 * avatar instead. Two currencies, two boxes, six power-ups and six tourists (three avatars, two
 * sides each) are registered.
 */
namespace TabTale.Views
{
    using TabTale.RunnerCore;
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;

    /// <summary>
    /// "Pickups/&lt;name&gt;": coins, Edgars, mystery boxes, power-ups and tourists, pooled by name. Each is a trigger
    /// on the Pickup layer with its art as first child.
    /// </summary>
    public static class PickupPrefabs
    {
        /// <summary>
        /// Trigger size shared by every pickup except the tourists; it is centred on the root.
        /// </summary>
        private static readonly Vector3 Small = new Vector3(0.8f, 0.8f, 0.8f);

        public static void Register()
        {
            Register<Currency>("SoftCurrency", p => p.type = Currency.Type.SOFT);
            Register<Currency>("HardCurrency", p => p.type = Currency.Type.HARD);
            Register<Box>("MysteryBox", p => p.type = Box.BoxType.Normal);
            Register<Box>("MysteryBoxRare", p => p.type = Box.BoxType.Premium);
            Register<Powerup>("POW_Candy", p => p.type = Powerup.Type.BUBBLE);
            Register<Powerup>("POW_Magnet", p => p.type = Powerup.Type.MAGNET);
            Register<Powerup>("POW_Double", p => p.type = Powerup.Type.DOUBLE_STARS);
            Register<Powerup>("POW_Shoes", p => p.type = Powerup.Type.SHOES);
            Register<Powerup>("POW_Super", p => p.type = Powerup.Type.SUPER_COSTUME);
            Register<Powerup>("POW_Fame", p => p.type = Powerup.Type.FAME_BOOST);
            foreach (Buff.Avatar avatar in new[] { Buff.Avatar.Stache, Buff.Avatar.TeenGirl, Buff.Avatar.Hipster })
            {
                // The name joins the enum name and the side, for example Tourist_Stache_Left, so
                // each avatar gets two entries.
                RegisterTourist(avatar, "_Left");
                RegisterTourist(avatar, "_Right");
            }
        }

        private static void Register<T>(string name, System.Action<T> set) where T : Pickup
        {
            Resources.Register("Pickups/" + name, () =>
            {
                // The lambda builds a new object on every call; the setter runs after the
                // component has been added.
                T pickup = Build<T>(name, Vector3.zero, Small);
                set(pickup);
                return pickup.gameObject;
            });
        }

        /// <summary>
        /// A fan standing in the lane at ground level.
        /// </summary>
        private static void RegisterTourist(Buff.Avatar avatar, string side)
        {
            string name = "Tourist_" + avatar + side;
            Resources.Register("Pickups/" + name, () =>
            {
                // The box is 0.8 wide, 1.8 tall and 0.5 deep, centred at y=0.9, so its bottom sits
                // at the root's origin (0.9 - 1.8/2 = 0).
                Buff buff = Build<Buff>(name, new Vector3(0f, 0.9f, 0f), new Vector3(0.8f, 1.8f, 0.5f));
                buff.avatar = avatar;
                return buff.gameObject;
            });
        }

        private static T Build<T>(string name, Vector3 center, Vector3 size) where T : Pickup
        {
            GameObject root = new GameObject(name);
            // The art child is created before anything else is parented, which keeps it at child
            // index 0.
            RunPrefabs.Child(root.transform, name + "_Art", Vector3.zero);
            RunPrefabs.TriggerBox(root, "Pickup", center, size);
            // The component is added last, once the art and trigger already exist.
            return root.AddComponent<T>();
        }
    }
}
