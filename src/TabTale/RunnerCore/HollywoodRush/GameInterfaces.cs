using TabTale;
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    public delegate GameElementData GameElementDataDelegate();

    /// <summary>
    /// An obstacle that a Mover moves along its lane once its trigger fires.
    /// </summary>
    public interface IMovable
    {
        void StartMoving();
        void Move();
        void Stop();
        void Clear();
        Vector3 SetCachedOffset();
        float GetTriggerDistance();
    }

    /// <summary>
    /// Driven each frame after Activate until Update answers true.
    /// </summary>
    public interface IActivatable
    {
        void Activate();
        bool Update();
    }

    public interface IToggleable
    {
    }
}
