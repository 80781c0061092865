using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// Shows a picture at a level of the map.
    /// </summary>
    public interface IMapImagesDisplayer
    {
        void DisplayImageForLevel(int levelNumber, Texture2D picture);
    }
}
