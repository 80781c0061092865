/*
 * Resizes a leaderboard panel vertically between a collapsed and an expanded height, moving a play
 * button with it and flipping an arrow to match. Dragging resizes the panel directly by the
 * pointer delta, scaled to a reference screen height. EndDrag and HeaderClicked set a target
 * height, and Update moves toward it in fixed steps, one step per frame. The expandable flag gates
 * all of this, and CheckSize snaps the panel back to collapsed at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class LeaderboardsExpandScript : MonoBehaviour {


	/// <summary>
	/// The sizes and positions are paired: the button's y is always panel height minus 1000. So 730
	/// gives -270 and 1690 gives 690.
	/// </summary>
	public static float MIN_LEADERBOARD_SIZE = 730f;
	public static float MAX_LEADERBOARD_SIZE = 1690f;
	public static float MIN_PLAY_POSITION = -270f;
	public static float MAX_PLAY_POSITION = 690f;
	/// <summary>
	/// Reference height that GetFixedY scales pointer pixels into.
	/// </summary>
	public static float SCREEN_Y_SIZE = 2050f;
	
	public GameObject LeaderboardsRect;
	public GameObject Arrow;
	public GameObject ButtonPlay;
	
	private bool expanded = false;
	private bool autoExpand = false;
	private float autoExpandTo = 0;
	/// <summary>
	/// Direction of the latest drag step. EndDrag uses it to pick the target height.
	/// </summary>
	private bool shouldExpand = true;
	private bool expandable = true;

	// Use this for initialization
	void Start () {
		expanded = false;
		autoExpand = false;
		autoExpandTo = 0f;
		shouldExpand = true;
	}

	public void setExpandable (bool expa) {
		expandable = expa;
		Arrow.SetActive (expandable);
	}
	
	// Update is called once per frame
	void Update () {
		// Each frame moves a tenth of the range: (1690 - 730) / 10 = 96 units, so a full open or
		// close takes 10 frames.
		if (autoExpand && expandable) {
			float size = LeaderboardsRect.GetComponent<RectTransform> ().sizeDelta.y;
			if ((autoExpandTo >= MIN_LEADERBOARD_SIZE) && (autoExpandTo <= MAX_LEADERBOARD_SIZE)) {
				if (size < autoExpandTo) {
					size = size + (MAX_LEADERBOARD_SIZE - MIN_LEADERBOARD_SIZE) / 10f;
					if (size >= autoExpandTo) {
						size = autoExpandTo;
						autoExpand = false;
					}
				} else if (size > autoExpandTo) {
					size = size - (MAX_LEADERBOARD_SIZE - MIN_LEADERBOARD_SIZE) / 10f;
					if (size <= autoExpandTo) {
						size = autoExpandTo;
						autoExpand = false;
					}
				}
				if (size > MAX_LEADERBOARD_SIZE) {
					size = MAX_LEADERBOARD_SIZE;
					autoExpand = false;
				} else if (size < MIN_LEADERBOARD_SIZE) {
					size = MIN_LEADERBOARD_SIZE;
					autoExpand = false;
				}
				// Also stops the animation when the size already equalled the target, so neither
				// step branch ran.
				if (size == autoExpandTo) {
					autoExpand = false;
				}
				LeaderboardsRect.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, size);
				// Keeps the button tied to the panel edge. For example, a size of 1210 puts the
				// button at 210.
				ButtonPlay.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, size - 1000f);
			} else {
				// A target outside the allowed range cancels the animation without changing
				// anything.
				autoExpand = false;
			}
		}
	}

	/// <summary>
	/// Cancels any animation, resets the arrow and forces the collapsed size and button position
	/// immediately.
	/// </summary>
	public void CheckSize() {
		autoExpand = false;
		if (expanded) {
			Arrow.transform.localScale = new Vector3 (1f, 1f, 1f);
			expanded = false;
		}
		LeaderboardsRect.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, MIN_LEADERBOARD_SIZE);
		ButtonPlay.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, MIN_PLAY_POSITION);
	}
	
	/// <summary>
	/// The target is chosen from the last drag direction, not from the current size: a final upward
	/// move expands.
	/// </summary>
	public void EndDrag(BaseEventData eventData) {
		if (expandable) {
			autoExpand = true;
			if (shouldExpand) {
				autoExpandTo = MAX_LEADERBOARD_SIZE;
				Arrow.transform.localScale = new Vector3 (1f, -1f, 1f);
				expanded = true;
			}
			else {
				autoExpandTo = MIN_LEADERBOARD_SIZE;
				Arrow.transform.localScale = new Vector3 (1f, 1f, 1f);
				expanded = false;
			}
		}
	}
	
	public void DragActive(BaseEventData eventData) {
		if (expandable) {
			float newSize = LeaderboardsRect.GetComponent<RectTransform> ().sizeDelta.y + GetFixedY(((PointerEventData)eventData).delta);
			float newBtnPosition = ButtonPlay.GetComponent<RectTransform> ().anchoredPosition.y + GetFixedY(((PointerEventData)eventData).delta);
			if (newSize > MAX_LEADERBOARD_SIZE) {
				newSize = MAX_LEADERBOARD_SIZE;
				newBtnPosition = MAX_PLAY_POSITION;
			}
			else if (newSize < MIN_LEADERBOARD_SIZE) {
				newSize = MIN_LEADERBOARD_SIZE;
				newBtnPosition = MIN_PLAY_POSITION;
			} 
			else {
				LeaderboardsRect.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, newSize);
				ButtonPlay.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, newBtnPosition);
			}

			// A zero vertical delta counts as a downward move, so shouldExpand becomes false.
			if (((PointerEventData)eventData).delta.y > 0f) {
				shouldExpand = true;
			}
			else {
				shouldExpand = false;
			}
		}
	}

	public float GetFixedY (Vector2 v){
		
		// Converts screen pixels to layout units. On a 1025-pixel-tall screen, a 10-pixel move
		// becomes 20 units.
		return v.y * SCREEN_Y_SIZE / Screen.height;
		
	}
	
	public void HeaderClicked(BaseEventData eventData) {
		// Clicks are ignored while an animation runs; otherwise the click toggles between the two
		// end sizes.
		if (!autoExpand && expandable) {
			autoExpand = true;
			if (expanded) {
				autoExpandTo = MIN_LEADERBOARD_SIZE;
				Arrow.transform.localScale = new Vector3 (1f, 1f, 1f);
				expanded = false;
			} else {
				autoExpandTo = MAX_LEADERBOARD_SIZE;
				Arrow.transform.localScale = new Vector3 (1f, -1f, 1f);
				expanded = true;
			}
		}
	}
	
}
