/*
 * Activates the object, then returns it to the given pool after delay seconds and clears the pool
 * reference.
 */
using UnityEngine;
using System.Collections;

public class ReturnToPoolAfterDuration : MonoBehaviour {

	public GameObject pool;
	public float delay = 2;

	IEnumerator Routine(){
		yield return new WaitForSeconds(delay);
		PoolManager.ReturnObject(gameObject, pool);
		pool = null;
	}

	public void SetPoolAndStartRoutine(GameObject pool){
		this.pool = pool;
		gameObject.SetActive(true);

		// This cancels any earlier countdown, so a reused object is not returned early by a
		// previous timer.
		StopAllCoroutines();
		StartCoroutine(Routine());
	}
}
