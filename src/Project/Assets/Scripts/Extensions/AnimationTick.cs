/*
 * Plays a short pop once per animation cycle, scaling from startScale to endScale and back over
 * two tickTime periods. With tickTime 0.1 and cycleTime 1, the pop takes 0.2 seconds and the
 * object then rests.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimationTick : GenericAnimation {
	[Header("Tick Settings")]
	public float tickTime = 0.1f;
	public float cycleTime = 1;

	public Vector3 startScale = Vector3.one;
	public Vector3 endScale = new Vector3(1.1f, 1.1f, 1.1f);
	
	public int maxCycles = 3;
	private int currentCycles;

	protected override void OnEnable() {
		base.OnEnable();
		currentCycles = 0;
	}

	private IEnumerator Pop(float duration) {
		float time = 0;
		while (time < duration) {
			time = Mathf.MoveTowards(time, duration, Time.deltaTime);
			transform.localScale = Vector3.Lerp(startScale, endScale, time/duration);
			yield return null;
		}
		time = 0;
		while (time < duration) {
			time = Mathf.MoveTowards(time, duration, Time.deltaTime);
			transform.localScale = Vector3.Lerp(endScale, startScale, time/duration);
			yield return null;
		}
	}

	protected override IEnumerator Animation(float normalizedTime) {
		// Once currentCycles reaches maxCycles, each cycle ends at once and no pop plays.
		if(currentCycles >= maxCycles) yield break;
		
		// Pop runs as its own coroutine, so the wait below counts cycleTime from the start of the
		// pop.
		StartCoroutine(Pop(tickTime));
		currentCycles++;

		yield return new WaitForSeconds(cycleTime);
	}
}
