/*
 * On each inspector change, puts child i at child 0's position plus i times offset; there must be
 * at least one child.
 */
using UnityEngine;

public class SetDistanceBetweenChildrenX : MonoBehaviour
{
	public Vector3 offset = new Vector3(0, 0.644f, 0);

	private void OnValidate() {
		Vector3 offsetPosition = transform.GetChild(0).position;

		for (int i = 1; i < transform.childCount; i++) {
			transform.GetChild(i).transform.position = offsetPosition + (offset * i);
		}
	}
}
