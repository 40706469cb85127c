/*
 * Each frame, places this object a fixed offset above the top of the current draggable's bounds,
 * starting from its own x and z.
 */
using UnityEngine;

public class CutLineFollowCurrentObject : MonoBehaviour {
	PlayerController pc;
	public Vector3 offset = new Vector3(0,3,0);

	void OnEnable(){
		pc = FindObjectOfType<PlayerController> ();
		UpdatePosition ();
	}

	void UpdatePosition(){
		var item = pc.GetCurrentDragableObject ();
		if (item) {
			var pos = transform.position;
			pos.y = item.GetBounds ().max.y;
			pos += offset;
			transform.position = pos;
		}
	}

	void Update(){
		UpdatePosition ();
	}
}
