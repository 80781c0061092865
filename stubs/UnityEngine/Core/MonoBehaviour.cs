// Stand-in for UnityEngine's MonoBehaviour and Coroutine (engine not available here): script lifecycle and coroutines.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Base of scripts. The engine finds Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy and the
    /// other messages by reflection, private ones and those of base classes included.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnableSent;
        internal bool m_StartQueued;
        internal bool m_Started;

        /// <summary>Runs the routine to its first yield now, then one step a frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartRoutine(this, routine);
        }

        /// <summary>Stops that coroutine; null stops nothing.</summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }
    }

    /// <summary>
    /// A running coroutine: whatever it yields, it goes on in the next frame.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
    }
}
