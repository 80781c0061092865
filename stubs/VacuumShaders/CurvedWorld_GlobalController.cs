// Stand-in for VacuumShaders' Curved World global controller (shader package, not available here):
// holds the global bend amount; with no renderer nothing reads it but the game.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    /// <summary>
    /// Scene component that carries the world's vertical bend size.
    /// </summary>
    public class CurvedWorld_GlobalController : MonoBehaviour
    {
        public float _V_CW_Y_Bend_Size_GLOBAL;
    }
}
