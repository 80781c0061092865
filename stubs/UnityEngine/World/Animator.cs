// Stand-in for UnityEngine's Animator and AnimatorStateInfo (engine not available here): parameters, layer weights
// and the current state's name are kept; nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps its parameters (a copy made by Instantiate starts with none, as in Unity). Play makes the named state
    /// current; triggers stay set, as no controller consumes them.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        private readonly Dictionary<int, string> current = new Dictionary<int, string>();

        public bool applyRootMotion { get; set; }

        public void SetTrigger(string name)
        {
            bools[name] = true;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            bools.TryGetValue(name, out value);
            return value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            floats.TryGetValue(name, out value);
            return value;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            ints.TryGetValue(name, out value);
            return value;
        }

        public void SetLayerWeight(int layer, float weight)
        {
            weights[layer] = weight;
        }

        public void Play(string stateName, int layer = -1)
        {
            current[layer < 0 ? 0 : layer] = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            string name;
            current.TryGetValue(layer, out name);
            return new AnimatorStateInfo(name);
        }
    }

    /// <summary>
    /// The state a layer is in. With no controller a state's tag is taken to be its name.
    /// </summary>
    public struct AnimatorStateInfo
    {
        private readonly string _name;

        public AnimatorStateInfo(string name)
        {
            _name = name;
        }

        public bool IsName(string name)
        {
            return _name != null && _name == name;
        }

        public bool IsTag(string tag)
        {
            return _name != null && _name == tag;
        }
    }
}
