// Stand-in for UnityEngine's Animator and AnimatorStateInfo (engine not available here): parameters and the current
// state's name are kept; nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Play makes the named state current (a copy made by Instantiate starts with none, as in Unity). Parameters
    /// and layer weights are kept as they are set; no controller runs on them.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, string> current = new Dictionary<int, string>();
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();

        public bool applyRootMotion { get; set; }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public void SetLayerWeight(int layer, float weight)
        {
            layerWeights[layer] = weight;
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

        public bool IsTag(string tag)
        {
            return _name != null && _name == tag;
        }
    }
}
