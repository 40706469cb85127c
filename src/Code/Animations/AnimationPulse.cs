using System.Collections;
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// Animation component. Attach to a root game object of any prefab
/// and customize the options in the Inspector to your liking.
/// </summary>
public class AnimationPulse : GenericAnimation
{
	public float cycleDelay;

	[Header("Pulse Options")]
	public Vector3 startSize = Vector3.one;
	public Vector3 endSize = new Vector3(1.05f, 1.05f, 1.05f);
	public float cycleTime = 0.5f;


	/// <summary>
	/// Grows from startSize to endSize, then shrinks back, each half taking cycleTime. It then
	/// pauses for cycleDelay seconds when that is positive.
	/// </summary>
	protected override IEnumerator Animation (float normalizedTime)
	{
		float time = 0;

		while (time < cycleTime)
		{
			time = Mathf.MoveTowards(time, cycleTime, Time.deltaTime);
			transform.localScale =  Vector3.Lerp(startSize, endSize, time / cycleTime);
			yield return null;
		}


		time = 0;
		while (time < cycleTime)
		{
			time = Mathf.MoveTowards(time, cycleTime, Time.deltaTime);
			transform.localScale = Vector3.Lerp(endSize, startSize, time / cycleTime);
			yield return null;
		}


		if (cycleDelay > 0)
			yield return new WaitForSeconds(cycleDelay);
	}
}
