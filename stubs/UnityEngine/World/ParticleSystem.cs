// Stand-in for UnityEngine's ParticleSystem (engine not available here): playing state only, no particles.
namespace UnityEngine
{
    /// <summary>
    /// Play and Stop set the playing state.
    /// </summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool enableEmission { get; set; } = true;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Removes the live particles; there are none to remove.
        /// </summary>
        public void Clear()
        {
        }
    }
}
