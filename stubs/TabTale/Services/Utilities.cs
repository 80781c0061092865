// Stand-in for small pieces of the maker's framework (not available here): a coroutine runner for plain classes,
// camera cloning and the curve interface.
using System.Collections;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// Runs coroutines for objects that are not MonoBehaviours.
    /// </summary>
    public interface IRoutineRunner
    {
        Coroutine StartCoroutine(IEnumerator routine);
    }

    /// <summary>
    /// Runs coroutines on RoutineManager.Core's hidden object, kept across scene loads.
    /// </summary>
    public class RoutineRunner : IRoutineRunner
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return RoutineManager.Core.StartCoroutine(routine);
        }
    }

    /// <summary>
    /// Camera helpers.
    /// </summary>
    public static class CameraUtils
    {
        /// <summary>A new camera object at the original's place, with its viewport rect.</summary>
        public static Camera CloneCamera(Camera original)
        {
            Camera clone = new GameObject(original.name + " Clone").AddComponent<Camera>();
            clone.transform.position = original.transform.position;
            clone.transform.rotation = original.transform.rotation;
            clone.rect = original.rect;
            return clone;
        }
    }
}

namespace TabTale.Animation
{
    /// <summary>
    /// A curve sampled by ratio.
    /// </summary>
    public interface ICurve
    {
        float Get(float ratio);
    }
}
