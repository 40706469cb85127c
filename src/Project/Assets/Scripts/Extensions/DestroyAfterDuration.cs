/*
 * Destroys its GameObject destructionDelay seconds after Start, counted in scaled time, so a time
 * scale of 0 holds it off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyAfterDuration : MonoBehaviour {
	public float destructionDelay = 2f;

	private IEnumerator Destruction(float delay) {
		yield return new WaitForSeconds(delay);
		Destroy(gameObject);
	}

	void Start() {
		StartCoroutine(Destruction(destructionDelay));
	}
}
