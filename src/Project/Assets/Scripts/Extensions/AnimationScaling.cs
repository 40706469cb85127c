/*
 * Scales the object from the scale read in Awake to targetScale over duration seconds, and back
 * again when pingpong is set, as one GenericAnimation cycle. Awake runs before OnEnable starts
 * playback, so the base scale is read before any change. When looping without pingpong, each new
 * cycle jumps back to the base scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationScaling : GenericAnimation {
	public bool pingpong;
	private Vector3 baseScale = Vector3.one;
	public float duration = 2f;
	public Vector3 targetScale = new Vector3(1.5f, 1.5f, 1);

	void Awake() {
		baseScale = transform.localScale;
	}

	protected override void OnEnable() {
		base.OnEnable();
	}

	protected override IEnumerator Animation(float normalizedTime) {
		float time = 0;
		while (time < duration) {
			time = Mathf.MoveTowards(time, duration, Time.deltaTime);
			transform.localScale = Vector3.Lerp(baseScale, targetScale, time / duration);
			yield return null;
		}
		if (pingpong) {
			time = 0;
			while (time < duration) {
				time = Mathf.MoveTowards(time, duration, Time.deltaTime);
				transform.localScale = Vector3.Lerp(targetScale, baseScale, time / duration);
				yield return null;
			}
		}
	}
}
