/*
 * Each frame, passes the viewport y of its RectTransform's bottom-left corner to the material's
 * _CropYPosition, where 0 is the screen bottom and 1 is the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChainCropper : MonoBehaviour {
	private RectTransform rectTransform;
	public Material material;

	Vector3[] corners = new Vector3[4];

	private void Awake() {
		rectTransform = transform as RectTransform;
	}

	void Update() {
		rectTransform.GetWorldCorners(corners);
		var viewpointCorner = Camera.main.WorldToViewportPoint(corners[0]);
		material.SetFloat("_CropYPosition", viewpointCorner.y);
	}
}
