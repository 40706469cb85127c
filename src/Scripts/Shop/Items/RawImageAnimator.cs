/*
 * Each time the component is enabled, the animation coroutine restarts. Every frame it sends
 * Advancement, Amplitude and WaveLength values to the RawImage's material, so the shader's wave
 * changes over time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RawImageAnimator : MonoBehaviour {

	public RawImage img;
	public AnimationCurve amplitudeCurve;
	public AnimationCurve waveLengthCurve;
	public float speed = 1;
	public float amplitudeSpeed = 1;
	public float waveLength = 0.15f;
	public float waveLengthSpeed = 0.5f;

	IEnumerator Animate(){
		float time = 0;
		float amplitude = 0;
		float advancement = 0;
		float waveLength = 0.15f;

		while (true){
			time += Time.deltaTime;
			// Advancement grows without bound at speed units per second. For example, a speed of 1
			// gives 10 after ten seconds.
			advancement += Time.deltaTime * speed;

			// Amplitude comes from the curve sampled at time × amplitudeSpeed, so the curve's
			// shape sets how the amplitude changes over time.
			amplitude = amplitudeCurve.Evaluate(time * amplitudeSpeed);
			// Since (sin + 1) / 2 stays between 0 and 1, the wavelength moves between 0.15 and
			// 0.5. At time 0 it is 0.325.
			waveLength = (Mathf.Sin(time * waveLengthSpeed) + 1)/2 * (0.5f-0.15f) + 0.15f;

			img.material.SetFloat("Advancement", advancement);
			img.material.SetFloat("Amplitude", amplitude);
			img.material.SetFloat("WaveLength", waveLength);


			yield return null;
		}
	}

	void OnEnable(){
		// Stopping first means repeated enabling never runs two loops at once.
		StopAllCoroutines();
		StartCoroutine(Animate());
	}
}
