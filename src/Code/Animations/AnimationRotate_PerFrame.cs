using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Animation component. Attach to a root game object of any prefab
/// and customize the options in the Inspector to your liking.
/// </summary>
public class AnimationRotate_PerFrame : GenericAnimation
{
	[Header("Rotation Options")]
	public Vector3 startRotation = new Vector3(0, 0, 10);
	public Vector3 endRotation = new Vector3(0, 0, -10);

	public float dgPerFrame = 2;



	/// <summary>
	/// Relative, frame-counted Z swing, so its speed depends on frame rate. With -10, 10 and a step
	/// of 2, it takes 5 frames down, then 5 frames back, for a net of zero. A step that does not
	/// divide the limits overshoots to the next multiple.
	/// </summary>
	protected override IEnumerator Animation (float normalizedTime)
	{
		float totalAngle = 0;
		while (totalAngle > endRotation.z)
		{
			totalAngle -= dgPerFrame;
			transform.Rotate(0, 0, -dgPerFrame);
			yield return null;
		}



		totalAngle = 0;
		while (totalAngle < startRotation.z)
		{
			totalAngle += dgPerFrame;
			transform.Rotate(0, 0, dgPerFrame);
			yield return null;
		}
	}
}
