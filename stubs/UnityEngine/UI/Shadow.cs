// Stand-in for UnityEngine.UI's Shadow (engine not available here): a switchable effect on a graphic, nothing drawn.
namespace UnityEngine.UI
{
    /// <summary>
    /// A drop-shadow effect that is only switched on and off.
    /// </summary>
    public class Shadow : MonoBehaviour
    {
    }
}
