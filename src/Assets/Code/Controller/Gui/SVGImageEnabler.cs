/*
 * Switches an object's SVG image and its optional Animator on or off, and reports the object's
 * vertical extent in world space. In Start it registers with SVGImageEnablerManager, which calls
 * GetWorldRect every frame and then calls EnableComponents or DisableComponents.
 */
using UnityEngine;

public class SVGImageEnabler : MonoBehaviour {
	RectTransform rt;
	SVGImporter.SVGImage img;
	Animator anim;

	void Awake(){
		rt = (RectTransform)transform;
		img = GetComponent<SVGImporter.SVGImage> ();
		anim = GetComponent<Animator> ();
	}

	/// <summary>
	/// Takes the corner with the lowest y as min and the corner with the highest y as max. Because
	/// of &lt;= and &gt;=, a later corner wins a tie.
	/// </summary>
	void GetMinMaxY(Vector3[] corners, out Vector2 min, out Vector2 max){
		min = (Vector2) corners [0];
		max = (Vector2) corners [0];
		for (int i = 1; i < corners.Length; i++) {
			if (corners [i].y <= min.y)
				min = (Vector2)corners [i];
			if (corners [i].y >= max.y)
				max = (Vector2)corners [i];
		}
	}

	/// <summary>
	/// The manager's overlap test reads only yMin and yMax from this rect.
	/// </summary>
	public Rect GetWorldRect(){
		Vector3[] imgCorners = new Vector3[4];
		rt.GetWorldCorners (imgCorners);
		Vector2 min, max;
		GetMinMaxY (imgCorners, out min, out max);
		return new Rect (min, max - min);
	}

	void DrawWorldRect(){
		var r = GetWorldRect ();
		Gizmos.color = Color.black;
		var center = (Vector3)r.center;
		center.z = transform.position.z;
		Gizmos.DrawWireCube (center, (Vector3) r.size);
	}

	public void DisableComponents(){
		if (img.enabled)
			img.enabled = false;
		// GetComponent returns null when there is no Animator, so the Animator is optional here
		// and the SVG image is required.
		if (anim && anim.enabled)
			anim.enabled = false;
	}

	public void EnableComponents(){
		if (!img.enabled)
			img.enabled = true;
		if (anim && !anim.enabled)
			anim.enabled = true;
	}

	void Start(){
		SVGImageEnablerManager.RegisterEnabler (this);
	}
}
