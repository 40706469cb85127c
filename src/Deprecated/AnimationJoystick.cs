/*
 * Plays one joystick-like flick. It tilts the local z rotation from zero to a random angle in a
 * random direction over rotationDuration, returns along the same path in the same time, then
 * pauses for a random time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Animation component. Attach to a root game object of any prefab
/// and customize the options in the Inspector to your liking.
/// </summary>
public class AnimationJoystick : GenericAnimation
{
	[Header("Joystick")]
	public float minRotation = 15f;
	public float maxRotation = 60;
	public float rotationDuration = 0.1f;

	public float pauseTimeMin = 0.5f;
	public float pauseTimeMax = 1.5f;

	protected override IEnumerator Animation (float normalizedTime)
	{
		// The integer overload excludes 2, so each direction has an even chance.
		var direction = Random.Range(0, 2) == 1 ? 1 : -1;
		float time = 0;

		var angle = Random.Range(minRotation, maxRotation) * direction;
		var rotation = new Vector3(0, 0, angle);

		while (time < rotationDuration)
		{
			time = Mathf.MoveTowards(time, rotationDuration, Time.deltaTime);
			transform.localRotation = Quaternion.Euler(Vector3.Lerp(Vector3.zero, rotation, time / rotationDuration));
			yield return null;
		}

		// The first loop leaves time at rotationDuration, so this counts it back down to zero.
		while (time > 0)
		{
			time = Mathf.MoveTowards(time, 0, Time.deltaTime);
			transform.localRotation = Quaternion.Euler(Vector3.Lerp(Vector3.zero, rotation, time / rotationDuration));
			yield return null;
		}

		yield return new WaitForSeconds(Random.Range(pauseTimeMin, pauseTimeMax));
	}
}
