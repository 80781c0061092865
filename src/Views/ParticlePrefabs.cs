namespace TabTale.Views
{
    using UnityEngine;

    /// <summary>
    /// "Particles/&lt;name&gt;": the interaction effects, a ParticleSystem on the root, pooled by name.
    /// </summary>
    public static class ParticlePrefabs
    {
        public static void Register()
        {
            foreach (string name in new[] { "FX_Land", "FX_Slide", "FX_Hit", "FX_Poof", "FX_Coin", "FX_Sparkle", "FX_Powerup", "FX_Bounce" })
            {
                RegisterEffect(name);
            }
        }

        private static void RegisterEffect(string name)
        {
            Resources.Register("Particles/" + name, () => new GameObject(name).AddComponent<ParticleSystem>().gameObject);
        }
    }
}
