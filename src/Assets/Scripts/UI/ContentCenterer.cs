/*
 * Lines up each child RectTransform left to right from x 0 by its width, every frame and in the
 * editor too, then sets this object's width to the children's summed widths.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ContentCenterer : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		float totalWidth = 0;
		for (int i = 0; i < transform.childCount; i++) {
			totalWidth += ((RectTransform)transform.GetChild (i)).sizeDelta.x;
		}

		Vector2 pos = Vector2.zero;
		for (int i = 0; i < transform.childCount; i++) {
			RectTransform rt = ((RectTransform)transform.GetChild (i));
			rt.anchoredPosition = pos;
			pos += new Vector2 (rt.sizeDelta.x, 0);
		}

		Vector2 size = ((RectTransform)transform).sizeDelta;
		size.x = totalWidth;
		((RectTransform)transform).sizeDelta = size;
	}
}
