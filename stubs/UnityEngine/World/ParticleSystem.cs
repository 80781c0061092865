// Stand-in for UnityEngine's ParticleSystem (engine not available here): playing state only, no particles.
namespace UnityEngine
{
    /// <summary>
    /// Play and Stop act on this system and the systems below it, as Unity's defaults do.
    /// </summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool enableEmission { get; set; } = true;

        public void Play()
        {
            SetPlaying(true);
        }

        public void Stop()
        {
            SetPlaying(false);
        }

        /// <summary>
        /// Removes the live particles; there are none to remove.
        /// </summary>
        public void Clear()
        {
        }

        private void SetPlaying(bool playing)
        {
            isPlaying = playing;
            foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
            {
                child.isPlaying = playing;
            }
        }
    }
}
