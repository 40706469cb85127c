/*
 * Base class for coroutine animations. Play stops any running playback and starts a coordinator
 * that runs the subclass's Animation coroutine again and again, waiting for each run to end. Only
 * the first run gets the requested normalized start time; later runs get 0. With loop off,
 * playback ends after one run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenericAnimation : MonoBehaviour {
	public bool startAtRandomTime;
	[Header("Generic Options")]
	public bool startOnAwake = true;
	public bool loop = true;

	protected Coroutine animationRoutine; 
	private Coroutine nestedRoutine;
	
	public void Play(float normalizedTime = 0) { 
		Stop();
		animationRoutine = StartCoroutine(AnimationCoordinator(normalizedTime));
	}

	public void Stop() { 
		if(animationRoutine != null) StopCoroutine(animationRoutine);
		if(nestedRoutine != null) StopCoroutine(nestedRoutine);
	}

	private IEnumerator AnimationCoordinator(float normalizedTime = 0) {
		while(true) {
			nestedRoutine = StartCoroutine(Animation(normalizedTime));
			yield return nestedRoutine;
			normalizedTime = 0;
			if(!loop) yield break;
			// Keeps at least one frame between runs.
			yield return null;
		}
	}

	virtual protected IEnumerator Animation(float normalizedTime) { yield break; }
	/// <summary>
	/// Subclasses that override this must call base.OnEnable, or playback will not start on enable.
	/// </summary>
	virtual protected void OnEnable() {
		if(startOnAwake) {
			float normalizedTime = 0;
			if(startAtRandomTime) normalizedTime = UnityEngine.Random.Range(0f, 1f);
			Play(normalizedTime);
		}
	}
}
