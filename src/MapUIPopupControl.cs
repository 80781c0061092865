/*
 * Map view holding a click-disabled flag, reset to false in Awake, and a last-played level index.
 */
using UnityEngine;
using TabTale;

public class MapUIPopupControl : GameView {
	
	public bool mapClicksDisabled;

	public int lastPlayedLevel = 0;
	protected override void Start() {
		base.Start();
	}
	
	
	
	protected override void Awake () {
		base.Awake();

		mapClicksDisabled = false;
	}
	

}
