/*
 * Slides a UI element's anchored position by the offset targetPosition over duration seconds,
 * starting from where it was in Awake. For example, base (10, 0) with the default (0, 200) ends at
 * (10, 200). The object must have a RectTransform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimationTranslate : GenericAnimation {
	private Vector2 basePosition = Vector3.zero;
	public float duration = 1f;
	public Vector2 targetPosition = new Vector3(0, 200);

	void Awake() {
		basePosition = (transform as RectTransform).anchoredPosition;
	}

	protected override void OnEnable() {
		base.OnEnable();
	}

	protected override IEnumerator Animation(float normalizedTime) {
		float time = 0;
		while (time < duration) {
			time = Mathf.MoveTowards(time, duration, Time.deltaTime);
			(transform as RectTransform).anchoredPosition = Vector3.Lerp(basePosition, (basePosition + targetPosition), time / duration);
			yield return null;
		}
	}
}
