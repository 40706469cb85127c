/*
 * Culls the registered SVG images by their vertical overlap with the main orthographic camera's
 * view. Each frame it drops destroyed enablers, builds the camera's world rect and turns each
 * enabler on or off. The enabler list is static and shared, and Awake empties it before scene
 * objects register in their Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class SVGImageEnablerManager : MonoBehaviour {
	static List<SVGImageEnabler> enablers = new List<SVGImageEnabler>();

	public static void RegisterEnabler(SVGImageEnabler enabler){
		enablers.Add (enabler);
	}
		
	/// <summary>
	/// Example: orthographicSize 5 and aspect 1.6 give a 16 by 10 rect centred on the camera. Size
	/// is set before center because assigning size keeps the minimum corner fixed.
	/// </summary>
	Rect GetMainCameraRect(){
		Vector3 pos = Camera.main.transform.position;
		float height = Camera.main.orthographicSize * 2;
		Vector2 size = new Vector2 (height * Camera.main.aspect, height);
		Rect r = new Rect ();
		r.size = size;
		r.center = pos;
		return r;
	}

	void Awake(){
		enablers.Clear ();
	}

	bool ShouldRender(ref Rect left, ref Rect right){
		// The comparisons are strict. With the camera spanning y -5 to 5 and an item spanning 5 to
		// 8, 5 < 5 is false, so an item that only touches the edge gets disabled.
		return left.yMax > right.yMin && left.yMin < right.yMax;
	}

	void Update(){
		var cameraRect = GetMainCameraRect ();
		// Unity's bool conversion is false for destroyed objects, so these are removed before
		// GetWorldRect runs on them.
		enablers.RemoveAll (x => !x);

		for (int i = 0; i < enablers.Count; i++) {
			var enabler = enablers [i];
			var item = enabler.GetWorldRect ();
			if (ShouldRender (ref cameraRect, ref item))
				enabler.EnableComponents ();
			else
				enabler.DisableComponents ();
		}
	}

	void OnDrawGizmos(){
		var cameraRect = GetMainCameraRect ();
		Gizmos.color = Color.cyan;
		var center = (Vector3)cameraRect.center;
		center.z = transform.position.z;
		Gizmos.DrawWireCube (center, (Vector3) cameraRect.size);
	}
}
