/*
 * Registers this GameObject's Camera with the shared CamDepthController when Start runs, then
 * removes this component.
 */
using UnityEngine;

public class CamDepthSubscriber : MonoBehaviour {
	// Use this for initialization
	void Start () {

        CamDepthController.instance.Subscribe(gameObject.GetComponent<Camera>());
        Destroy(this);

    }
}
