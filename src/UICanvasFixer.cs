using UnityEngine;

/// <summary>
/// Parents the root of this object's hierarchy under a new object at the origin, then disables itself.
/// </summary>
public class UICanvasFixer : MonoBehaviour
{
	void Start ()
	{
		Transform p = gameObject.transform;
		// Climbs to the topmost ancestor so the whole hierarchy is reparented, not just this
		// object.
		while(p.parent != null)
		{
			p = p.parent;
		}
		var go = new GameObject();
		go.transform.position = Vector3.zero;
		p.parent = go.transform;
		// Disables this component once the reparenting is done.
		enabled = false;
	}
}
