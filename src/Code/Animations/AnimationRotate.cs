using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Animation component. Attach to a root game object of any prefab
/// and customize the options in the Inspector to your liking.
/// </summary>
public class AnimationRotate : GenericAnimation
{
	[Header("Rotation Options")]
	public Vector3 startRotation = new Vector3(0, 0, 30);
	public Vector3 endRotation = new Vector3(0, 0, -30);
	public AnimationCurve easing = AnimationCurve.EaseInOut(0, 0, 1 , 1);
	public float cycleTime = 0.5f;

	protected override IEnumerator Animation (float normalizedTime)
	{
		// normalizedTime from 0 to 1 starts the first swing partway. For example, 0.5 with
		// cycleTime 0.5 begins at 0.25 s. The return swing always starts from 0.
		float time = normalizedTime * cycleTime;

		while (time < cycleTime)
		{
			time = Mathf.MoveTowards(time, cycleTime, Time.deltaTime);
			// The easing curve maps the elapsed fraction to the blend amount, so linear time gives
			// an eased angle.
			transform.rotation = Quaternion.Euler(Vector3.Lerp(startRotation, endRotation, easing.Evaluate(time / cycleTime)));
			yield return null;
		}


		time = 0;
		while (time < cycleTime)
		{
			time = Mathf.MoveTowards(time, cycleTime, Time.deltaTime);
			transform.rotation = Quaternion.Euler(Vector3.Lerp(endRotation, startRotation, easing.Evaluate(time / cycleTime)));
			yield return null;
		}
	}
}
