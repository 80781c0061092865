/*
 * Destroys its own game object 0.3 seconds after Kill is called.
 */
using UnityEngine;

public class RateUsClose : MonoBehaviour
{
    public void Kill()
    {
        Destroy(this.gameObject , 0.3f);
    }
}
