/*
 * Animates a background image's material between colors: ChangeColor queues targets, and a
 * coroutine started in Awake takes them one at a time, sweeping the shader's _Position along the
 * smoothing curve over colorChangeTime before storing the result in currentColor.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CameraColorChanger : MonoBehaviour {
	public Image backgroundImage;
	Material backgroundMaterial;
	public AnimationCurve smoothing;
	public static CameraColorChanger self;

	public float colorChangeTime = 1, gradientLength = 1;

	Queue<Color> colorQueue = new Queue<Color>();
	public Color currentColor = Color.white;

	void InitializeMaterial(){
		// Instantiate gives this image its own copy of the material, so the per-frame SetColor and
		// SetFloat calls change only this background.
		backgroundMaterial = Instantiate (backgroundImage.material);
		backgroundImage.material = backgroundMaterial;

		backgroundMaterial.SetColor ("_BaseColor", currentColor);
		backgroundMaterial.SetColor ("_TargetColor", currentColor);
		backgroundMaterial.SetFloat ("_Position", -gradientLength);
	}
	void Awake(){
		self = this;
		InitializeMaterial ();
		StartCoroutine (ColorChangerRoutine ());
	}

	//Call to animate color chng
	public void ChangeColor(Color targetColor){
		colorQueue.Enqueue (targetColor);
	}

	IEnumerator ColorChangerRoutine(){
		while (true) {
			if (colorQueue.Count > 0) {
				Color targetColor = colorQueue.Dequeue ();

				//Set color to target
				backgroundMaterial.SetColor ("_BaseColor", targetColor);
				//Set color from current
				backgroundMaterial.SetColor ("_TargetColor", currentColor);
				//Set gradient position
				backgroundMaterial.SetFloat ("_Position", -gradientLength);

				float time = 0;
				while (time < colorChangeTime) {
					// MoveTowards caps time at colorChangeTime, so the last frame samples the
					// curve at exactly 1; with colorChangeTime 1 and 0.4 s frames it samples 0.4,
					// 0.8, 1.
					time = Mathf.MoveTowards (time, colorChangeTime, Time.deltaTime);
					float gradPos = smoothing.Evaluate (time / colorChangeTime);
					backgroundMaterial.SetFloat ("_Position", gradPos);
					yield return null;
				}

				currentColor = targetColor;
			}
			yield return null;
		}
	}
}
