using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Animation component. Attach to a root game object of any prefab
/// and customize the options in the Inspector to your liking.
/// </summary>
public class AnimationConstantRotation : GenericAnimation
{
	[Header("Constant Rotation")]
	public float speed = 30;

	/// <summary>
	/// Runs until stopped. It turns speed degrees per second around the local Z axis.
	/// </summary>
	protected override IEnumerator Animation (float normalizedTime)
	{
		while (true)
		{
			transform.Rotate(0f, 0f, speed * Time.deltaTime, Space.Self);
			yield return null;
		}
	}
}
