/*
 * Runs a three-second clock countdown that only moves forward while the bodies in rbdGroup are
 * slower than stopCountingVelocityThreshold. The countdown's progress sets the Spine clock
 * animation frame by frame and fires five tick sounds, each with a scale pulse. At the end, a
 * closing sound and a second animation play and the static OnFinished is raised. The other helpers
 * style, fade and pulse the number texts and the clock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CountdownTimer : MonoBehaviour {

	public Transform wskazowka;
	public GameObject[] numbers;
	public float startValue;
	public Transform clock;
	public AudioClip[] clips;
	public AudioSource audioSource;
	public float tickTransitionTime = 0.1f;

	public Rigidbody2DGroup rbdGroup;
	public float stopCountingVelocityThreshold = 0.4f;

	public Spine.Unity.SkeletonGraphic clockGraphic;

	private void HideAllNumbers() {
		for(int i=0; i<numbers.Length; i++) {
			numbers[i].SetActive(false);
		}
	}

	private void ResetNumbers() {
		foreach(var num in numbers) {
			// Uses the same opaque color that FadeOut starts from.
			num.GetComponent<Text>().color = new Color32(84, 27, 38, 255);
		}
	}

	private IEnumerator Pulse(float duration) {
		float time = 0;
		var endScale = new Vector3(1.1f, 1.1f, 1.1f);
		while(time < duration) {
			time = Mathf.MoveTowards(time, duration, Time.deltaTime);
			clock.localScale = Vector3.Lerp(Vector3.one, endScale, time/duration);
			yield return null;
		}
		time = 0;
		while(time < duration) {
			time = Mathf.MoveTowards(time, duration, Time.deltaTime);
			clock.localScale = Vector3.Lerp(endScale, Vector3.one, time/duration);
			yield return null;
		}
	}

	private IEnumerator FadeOut(Text image, float duration) {
		float time = 0;
		Color startColor = new Color32(84, 27, 38, 255);
		var endColor = startColor.GetWithAlpha(0);
		while(time < duration) {
			time = Mathf.MoveTowards(time, duration, Time.deltaTime);
			image.color = Color.Lerp(startColor, endColor, time/duration);
			yield return null;
		}
	}

	/// <summary>
	/// Pulses once right away and then once a second, pulses + 1 times in all. For example, 3 gives
	/// pulses at 0, 1, 2 and 3 seconds.
	/// </summary>
	private IEnumerator Pulsing(int pulses) {
		StartCoroutine(Pulse(tickTransitionTime));
		for(int i=0; i<pulses; i++) {
			yield return new WaitForSeconds(1f);
			StartCoroutine(Pulse(tickTransitionTime));
		}
		
	}

	/// <summary>
	/// A tick mark: the normalized progress at which it fires, and whether it has fired.
	/// </summary>
	class TickTock {
		public float time;
		public bool finished;

		public TickTock(float time, bool finished) {
			this.time = time;
			this.finished = finished;
		}
	}

	public string[] soundSets;

	private IEnumerator CountdownSmooth(float targetTime) {
		float time = 0;

		yield return null;

		List<TickTock> ticktock = new List<TickTock>();
		// Marks at 0, 0.2, 0.4, 0.6 and 0.8 of the countdown. With the 3 seconds from
		// StartCounting, they fire at 0, 0.6, 1.2, 1.8 and 2.4 seconds of counted time.
		ticktock.Add(new TickTock(0, false));
		ticktock.Add(new TickTock(0.2f, false));
		ticktock.Add(new TickTock(0.4f, false));
		ticktock.Add(new TickTock(0.6f, false));
		ticktock.Add(new TickTock(0.8f, false));

		float lastTrackTime = 0;

		// The animation is started once and then placed by setting TrackTime each frame, so its
		// speed follows the countdown.
		var trackEntry = clockGraphic.AnimationState.SetAnimation(0, "animation", false);

		float animDuration = trackEntry.animation.duration;

		Coroutine pulser = null;

		// One sound set is picked per countdown, so soundSets must hold at least one entry.
		string tickTockSoundName = soundSets[UnityEngine.Random.Range(0, soundSets.Length)];

		while(time < targetTime) {

			// While any body in the group moves faster than the threshold, counted time stands
			// still and the clock is frozen on its last frame.
			if(rbdGroup.GetMaxVelocity() > stopCountingVelocityThreshold) {
				clockGraphic.freeze = true;
				trackEntry.TrackTime = lastTrackTime;
				yield return null;
				continue;
			}
			clockGraphic.freeze = false;

			time = Mathf.MoveTowards(time, targetTime, Time.deltaTime);

			var normalizedTime = time/targetTime;

			// At most one mark fires per frame, and removing it then breaking keeps the index loop
			// valid. A running pulse is stopped, so the new one starts from normal scale.
			for(int i=0; i<ticktock.Count; i++) {
				if(!ticktock[i].finished && ticktock[i].time <= normalizedTime) {
					ticktock[i].finished = true;
					SoundManager.PlayOneShoot(tickTockSoundName + "01", 1f);
					if(pulser != null) StopCoroutine(pulser);
					pulser = StartCoroutine(Pulse(tickTransitionTime));
					ticktock.RemoveAt(i);
					break;
				}
			}

			// For example, halfway through a 2-second animation gives TrackTime 1.
			lastTrackTime = normalizedTime * animDuration;
			trackEntry.TrackTime = lastTrackTime;

			yield return null;
		}

		SoundManager.Play(tickTockSoundName + "02", 0.5f, true, false);
		clockGraphic.AnimationState.SetAnimation(0, "animation2", false);

		// OnFinished is static, so its listeners are told about every CountdownTimer that
		// finishes.
		if(OnFinished != null) OnFinished();
	}

	public void StartCounting() {
		StartCoroutine(CountdownSmooth(3));
	}

	public static Action OnFinished;
}
