using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Animation component. Attach to a root game object of any prefab
/// and customize the options in the Inspector to your liking.
/// </summary>
public class AnimationFade : GenericAnimation
{
	public Image img;
	public float duration = 2;

	private Color baseColor = Color.white;
	public Color targetColor = Color.clear;

	/// <summary>
	/// The start colour is read once, in Awake, so every later fade begins from the image's colour
	/// at load, not from its current colour.
	/// </summary>
	void Awake()
	{
		baseColor = img.color;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override IEnumerator Animation (float normalizedTime)
	{
		float time = 0;
		while (time < duration)
		{
			// Clamped at duration, so the final frame shows exactly targetColor.
			time = Mathf.MoveTowards(time, duration, Time.deltaTime);
			img.color = Color.Lerp(baseColor, targetColor, time / duration);
			yield return null;
		}
	}
}
