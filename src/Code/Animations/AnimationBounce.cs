using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Animation component. Attach to a root game object of any prefab
/// and customize the options in the Inspector to your liking.
/// Mirrors the effect seen in Tap Titans 2.
/// </summary>
public class AnimationBounce : GenericAnimation
{
	[Header("Bounce Options")]
	public float height = 100f;
	public float cycleTime = 0.5f;


	/// <summary>
	/// One bounce: the anchored position rises by height over cycleTime seconds, then falls back
	/// over the same time. Casting to RectTransform throws on a plain Transform.
	/// </summary>
	protected override IEnumerator Animation (float normalizedTime)
	{
		var rt = (RectTransform)transform;
		var basePosition = rt.anchoredPosition;
		var targetPosition = basePosition;

		targetPosition += new Vector2(0, height);

		float time = 0;

		while (time < cycleTime)
		{
			// MoveTowards never passes cycleTime, so the last frame lands exactly on the target
			// and the loop exits.
			time = Mathf.MoveTowards(time, cycleTime, Time.deltaTime);
			rt.anchoredPosition = Vector2.Lerp(basePosition, targetPosition, time / cycleTime);
			yield return null;
		}


		time = 0;
		while (time < cycleTime)
		{
			time = Mathf.MoveTowards(time, cycleTime, Time.deltaTime);
			rt.anchoredPosition = Vector2.Lerp(targetPosition, basePosition, time / cycleTime);
			yield return null;
		}
	}


}
