using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// The root of a character's selection prefab ("CharacterData/&lt;path&gt;_Selection"); the start screen keeps its
    /// preview model.
    /// </summary>
    public class CharacterData : MonoBehaviour
    {
        public Transform previewModel;
    }
}
