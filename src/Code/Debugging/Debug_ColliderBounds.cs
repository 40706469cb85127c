/*
 * Draws the world bounds of two assigned 2D colliders as on-screen GUI boxes.
 */
using UnityEngine;

public class Debug_ColliderBounds : MonoBehaviour {

	public Collider2D sceneCol, prefabCol;

	private void OnGUI()
	{
		GUILayout.Box(sceneCol.bounds.ToString());
		GUILayout.Box(prefabCol.bounds.ToString());
	}
}
