/*
 * Waits delay seconds, then passes each child to PoolManager.ReturnObject with the given pool.
 * SetDelay stops any running waits and stores a new delay.
 */
using UnityEngine;
using System.Collections;

public class ReturnChildrenToPoolAfterDuration : MonoBehaviour {

	public GameObject pool;
	public float delay = 5;

	IEnumerator Returner(){
		yield return new WaitForSeconds(delay);

		for (int i = 0; i < transform.childCount; i++){
			var child = transform.GetChild(i);
			PoolManager.ReturnObject(child.gameObject, pool);
		}

	}

	public void SetDelay(float delay){
		StopAllCoroutines();
		this.delay = delay;

	}
}
