using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Animation component. Attach to a root game object of any prefab
/// and customize the options in the Inspector to your liking.
/// </summary>
public class AnimationPop : GenericAnimation
{
	public Vector3 minScale, maxScale, targetScale;
	public float durationIn = 0.25f;
	public float durationOut = 0.125f;

	/// <summary>
	/// Snaps to minScale, overshoots to maxScale over durationIn, then settles at targetScale over
	/// durationOut. smoothDeltaTime damps jumps when a single frame runs long.
	/// </summary>
	protected override IEnumerator Animation (float normalizedTime)
	{
		float time = 0;
		transform.localScale = minScale;

		while (time < durationIn)
		{
			time = Mathf.MoveTowards(time, durationIn, Time.smoothDeltaTime);
			transform.localScale = Vector3.Lerp(minScale, maxScale, time / durationIn);
			yield return null;
		}

		time = 0;

		while (time < durationOut)
		{
			time = Mathf.MoveTowards(time, durationOut, Time.smoothDeltaTime);
			transform.localScale = Vector3.Lerp(maxScale, targetScale, time / durationOut);
			yield return null;
		}
	}
}
