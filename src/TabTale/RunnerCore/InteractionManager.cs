using System.Collections.Generic;
using UnityEngine;

namespace TabTale.RunnerCore
{
    /// <summary>
    /// Shared by the runner's views: looks up interaction descriptions by the two ids of a contact
    /// and hands out pooled particle effects, instances of the "Particles/&lt;name&gt;" resources.
    /// </summary>
    public class InteractionManager
    {
        private const string EffectsPath = "Particles/";

        [Inject]
        public InteractionConfigModel interactionConfig { get; set; }

        private readonly InteractionKey _key = new InteractionKey();

        private Dictionary<string, InteractionDescription> _dictionary;

        private ComponentPool<ParticleSystem> _effects;

        /// <summary>
        /// One key for everyone: callers write both ids into it and look it up at once.
        /// </summary>
        public InteractionKey Key
        {
            get
            {
                return _key;
            }
        }

        /// <summary>
        /// Every description by id, built from the config on first use.
        /// </summary>
        public Dictionary<string, InteractionDescription> Dictionary
        {
            get
            {
                if (_dictionary == null)
                {
                    _dictionary = new Dictionary<string, InteractionDescription>();
                    foreach (InteractionConfigData row in interactionConfig.GetAllConfigs())
                    {
                        _dictionary[row.id] = row.ToDescription();
                    }
                }
                return _dictionary;
            }
        }

        /// <summary>
        /// Keys compare by reference, so the lookup goes by the ids they hold; null when missing.
        /// </summary>
        public InteractionDescription GetInteractionDescription(InteractionKey key)
        {
            return GetInteractionDescription(key.listenerId + key.otherId);
        }

        public InteractionDescription GetInteractionDescription(string key)
        {
            InteractionDescription description;
            Dictionary.TryGetValue(key, out description);
            return description;
        }

        private ComponentPool<ParticleSystem> Effects
        {
            get
            {
                if (_effects == null)
                {
                    _effects = new ComponentPool<ParticleSystem>(EffectsPath);
                }
                return _effects;
            }
        }

        /// <summary>
        /// A playing, still inactive effect named after its resource; the caller places and shows it.
        /// </summary>
        public ParticleSystem Create(string name)
        {
            ParticleSystem effect = Effects.Obtain(name);
            // Pooled effects left with the scene they were freed in, so start the pool again.
            if (effect == null)
            {
                Clear();
                effect = Effects.Obtain(name);
            }

            effect.gameObject.name = name;
            effect.Play();
            return effect;
        }

        public void FreeToPool(ParticleSystem effect)
        {
            effect.Stop();
            Effects.PreloadObject(effect.gameObject.name, 0).Free(effect);
        }

        /// <summary>
        /// Where an effect goes on first's bounds; RELATIVE is the point of first nearest to other
        /// (first's centre without one), ABOVE and BELOW lie half a height beyond the top and bottom.
        /// </summary>
        public Vector3 GetEffectPosition(Collider first, Collider other, InteractionDescription.EffectLocator locator)
        {
            Bounds bounds = first.bounds;
            Vector3 center = bounds.center;
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;

            switch (locator)
            {
                case InteractionDescription.EffectLocator.RELATIVE:
                    return other != null ? bounds.ClosestPoint(other.bounds.center) : center;
                case InteractionDescription.EffectLocator.ABOVE:
                    return new Vector3(center.x, max.y + bounds.extents.y, center.z);
                case InteractionDescription.EffectLocator.TOP:
                    return new Vector3(center.x, max.y, center.z);
                case InteractionDescription.EffectLocator.FRONT:
                    return new Vector3(center.x, center.y, max.z);
                case InteractionDescription.EffectLocator.LEFT:
                    return new Vector3(min.x, center.y, center.z);
                case InteractionDescription.EffectLocator.RIGHT:
                    return new Vector3(max.x, center.y, center.z);
                case InteractionDescription.EffectLocator.BACK:
                    return new Vector3(center.x, center.y, min.z);
                case InteractionDescription.EffectLocator.BOTTOM:
                    return new Vector3(center.x, min.y, center.z);
                case InteractionDescription.EffectLocator.BELOW:
                    return new Vector3(center.x, min.y - bounds.extents.y, center.z);
                default:
                    return center;
            }
        }

        /// <summary>
        /// Forgets the pooled effects when the level unloads; they go with its scene.
        /// </summary>
        public void Clear()
        {
            _effects = null;
        }
    }
}
