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
        private static readonly Vector3 Small = new Vector3(0.8f, 0.8f, 0.8f);

        public static void Register()
        {
            RegisterCurrency("SoftCurrency", Currency.Type.SOFT);
            RegisterCurrency("HardCurrency", Currency.Type.HARD);
            RegisterBox("MysteryBox", Box.BoxType.Normal);
            RegisterBox("MysteryBoxRare", Box.BoxType.Premium);
            RegisterPowerup("POW_Candy", Powerup.Type.BUBBLE);
            RegisterPowerup("POW_Magnet", Powerup.Type.MAGNET);
            RegisterPowerup("POW_Double", Powerup.Type.DOUBLE_STARS);
            RegisterPowerup("POW_Shoes", Powerup.Type.SHOES);
            RegisterPowerup("POW_Super", Powerup.Type.SUPER_COSTUME);
            RegisterPowerup("POW_Fame", Powerup.Type.FAME_BOOST);
            foreach (Buff.Avatar avatar in new[] { Buff.Avatar.Stache, Buff.Avatar.TeenGirl, Buff.Avatar.Hipster })
            {
                RegisterTourist(avatar, "_Left");
                RegisterTourist(avatar, "_Right");
            }
        }

        private static void RegisterCurrency(string name, Currency.Type type)
        {
            Resources.Register("Pickups/" + name, () =>
            {
                Currency currency = Build<Currency>(name, Vector3.zero, Small);
                currency.type = type;
                return currency.gameObject;
            });
        }

        private static void RegisterBox(string name, Box.BoxType type)
        {
            Resources.Register("Pickups/" + name, () =>
            {
                Box box = Build<Box>(name, Vector3.zero, Small);
                box.type = type;
                return box.gameObject;
            });
        }

        private static void RegisterPowerup(string name, Powerup.Type type)
        {
            Resources.Register("Pickups/" + name, () =>
            {
                Powerup powerup = Build<Powerup>(name, Vector3.zero, Small);
                powerup.type = type;
                return powerup.gameObject;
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
                Buff buff = Build<Buff>(name, new Vector3(0f, 0.9f, 0f), new Vector3(0.8f, 1.8f, 0.5f));
                buff.avatar = avatar;
                return buff.gameObject;
            });
        }

        private static T Build<T>(string name, Vector3 center, Vector3 size) where T : Pickup
        {
            GameObject root = new GameObject(name);
            RunPrefabs.Child(root.transform, name + "_Art", Vector3.zero);
            RunPrefabs.TriggerBox(root, "Pickup", center, size);
            return root.AddComponent<T>();
        }
    }
}
