/*
 * Keeps an indicator beside the player's current draggable object. Each frame the indicator goes
 * to leftOffset. If any of its four world corners then falls outside the main camera's viewport,
 * it moves to rightOffset, and that side is not checked.
 */
using UnityEngine;

public class TrackCurrentDragableOnScreen : MonoBehaviour {
	PlayerController pc;
	RectTransform rectTransform;
	public Vector3 leftOffset = new Vector3(-4, 2);
	public Vector3 rightOffset = new Vector3(4, 2);
	void OnEnable(){
		pc = FindObjectOfType<PlayerController> ();
		rectTransform = (RectTransform)transform;
	}

	bool IsInRange(float value, float min, float max){
		return value > min && value < max;
	}

	/// <summary>
	/// Viewport coordinates run from 0 to 1 across the screen, and IsInRange excludes both ends, so
	/// a corner exactly on an edge counts as off screen.
	/// </summary>
	bool ArePointsOnScreen(Vector3[] points){
		for (int i = 0; i < points.Length; i++) {
			var viewportPos = Camera.main.WorldToViewportPoint (points [i]);
			if (!IsInRange (viewportPos.x, 0, 1) || !IsInRange (viewportPos.y, 0, 1))
				return false;
		}
		return true;
	}

	void Update(){
		var dragableObj = pc.GetCurrentDragableObject ();
		// When there is no current object, the indicator keeps its last position.
		if (!dragableObj)
			return;

		// Set the position to the left side
		transform.position = dragableObj.transform.position + leftOffset;

		// Check if the indicators is on screen
		var corners = new Vector3[4];
		rectTransform.GetWorldCorners (corners);
		bool onScreen = ArePointsOnScreen (corners);
		if (!onScreen) {
			transform.position = dragableObj.transform.position + rightOffset;
		}
	}
}
