using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Animation component. Attach to a root game object of any prefab
/// and customize the options in the Inspector to your liking.
/// </summary>
public class AnimationScale : MonoBehaviour
{
	public Vector3 startScale;
	public Vector3 endScale;
	public float duration;


	/// <summary>
	/// After the loop the scale is snapped to end, because the last lerp fraction stays below 1.
	/// With a time of 0 the loop is skipped altogether.
	/// </summary>
	IEnumerator Scale(Vector3 start, Vector3 end, float time)
	{
		float curTime = 0;

		while (curTime < time)
		{
			transform.localScale = Vector3.Lerp(start, end, curTime / time);
			curTime += Time.deltaTime;
			yield return null;
		}

		transform.localScale = end;
	}



	public void SkipAnimation()
	{
		StopAllCoroutines();
		transform.localScale = endScale;
	}



	/// <summary>
	/// Every enable restarts the scale from startScale and cancels any run still in progress.
	/// </summary>
	void OnEnable()
	{
		StopAllCoroutines();
		StartCoroutine(Scale(startScale, endScale, duration));
	}
}
