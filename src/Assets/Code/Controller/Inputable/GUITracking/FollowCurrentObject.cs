/*
 * Each frame, moves this object to the current draggable's position plus offset. With the default
 * offset, an object at (2, 4, 0) puts it at (2, -1, 0).
 */
using UnityEngine;

public class FollowCurrentObject : MonoBehaviour {
	PlayerController pc;
	public Vector3 offset = new Vector3(0,-5,0);

	void OnEnable(){
		pc = FindObjectOfType<PlayerController> ();
		UpdatePosition ();
	}

	void UpdatePosition(){
		var item = pc.GetCurrentDragableObject ();
		if (item != null) {
			transform.position = item.transform.position + offset;
		}
	}

	void Update(){
		UpdatePosition ();
	}
}
