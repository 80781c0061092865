/*
 * Swaps the renderer material of a button, and of its carpet when one is assigned, between a
 * dimmed and a normal material; dimObjects and resetObjects undo each other.
 */
using UnityEngine;

public class ButtonClickedEffectScript : MonoBehaviour {
	
	public GameObject button;
	public GameObject buttonCarpet;
	public Material normalMat;
	public Material dimmedMat;
	
	public void dimObjects () {
		button.GetComponent<Renderer>().material = dimmedMat;
		if (buttonCarpet != null) {
			buttonCarpet.GetComponent<Renderer>().material = dimmedMat;
		}
	}
	public void resetObjects () {
		button.GetComponent<Renderer>().material = normalMat;
		if (buttonCarpet != null) {
			buttonCarpet.GetComponent<Renderer>().material = normalMat;
		}
	}
}
