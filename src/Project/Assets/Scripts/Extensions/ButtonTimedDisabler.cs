/*
 * Passes button clicks on to onClickEvent, then ignores further clicks for timeOut seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ButtonTimedDisabler : MonoBehaviour {

	public UnityEvent onClickEvent;
	public float timeOut = 5;
	private bool ready = true;

	private IEnumerator Enabler() {
		yield return new WaitForSeconds(timeOut);
		ready = true;
	}

	public void OnButtonClick() {
		if(ready) {
			// ready is cleared before the event fires, so a click raised from inside the event is
			// ignored.
			ready = false;
			StartCoroutine(Enabler());
			onClickEvent.Invoke();
		}
	}

	private void OnDisable() {
		// Deactivating the object stops the Enabler coroutine, so ready is reset here to stop the
		// button from staying locked.
		ready = true;
	}
}
