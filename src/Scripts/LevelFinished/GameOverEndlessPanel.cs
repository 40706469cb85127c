/*
 * Runs the endless-mode game-over screen. Open fills the labels, activates the panel and starts
 * Coordinator, which plays a fixed sequence of sound, pop-in scaling and counting for time, blocks
 * and diamonds. Each counter advances a clock by Time.deltaTime, passes the normalized progress
 * through the easing curve and rewrites its text every frame. Every number shown has the digit
 * zero replaced by the letter O.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameOverEndlessPanel : GameFinishedScreen
{
	[Header("References")]
	public UnityEngine.UI.Text timeCounterText;
	public UnityEngine.UI.Text blocksCounterText;
	public UnityEngine.UI.Text diamondsCounterText;
	public UnityEngine.UI.Text levelNameText;
	public UnityEngine.UI.Text blocksTopText;
	public RectTransform startDiamonds;
	public RectTransform targetDiamonds;
	public RectTransform timeCounterWidget;
	public RectTransform blocksCounterWidget;
	public RectTransform diamondsCounterWidget;
	public DiamondsCollectionEffect diamondsCollectionEffect;
	public UnityEngine.UI.Text newDiamondsText;
	public DiamondsTextUpdater diamondsUpdater;

	[Header("Animations")]
	public AnimationCurve easing = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public float counterDuration = 1.0f;

	void InitializeCounters()
	{
		// Initialize texts
		timeCounterText.text = "OO:OOs";
		blocksCounterText.text = "O";
		diamondsCounterText.text = "O";
	}

	void InitializeWidgets()
	{
		timeCounterWidget.localScale = Vector3.zero;
		blocksCounterWidget.localScale = Vector3.zero;
		diamondsCounterWidget.localScale = Vector3.zero;
	}

	IEnumerator CountTime(float target, float duration)
	{
		float time = 0.0f;

		// MoveTowards clamps time to duration, so the last pass always uses progress 1. A zero
		// duration skips the loop and leaves the initial text.
		while (time < duration)
		{
			time = Mathf.MoveTowards(time, duration, Time.deltaTime);
			// For example, a target of 12.5 on the final frame gives "12.50", which splits into
			// "12" and "50" and shows as "12:5Os". The part before the colon is whole seconds, not
			// minutes.
			float seconds = Mathf.Lerp(0, target, easing.Evaluate(time / duration));
			string[] split = seconds.ToString("0.00", CultureInfo.InvariantCulture).Split(new char[] { '.' });

			string text = (split[0] + ":" + split[1].Substring(0, 2) + "s").Replace('0', 'O');
			timeCounterText.text = text;

			yield return null;
		}
	}

	IEnumerator CountBlocks(int target, float duration)
	{
		float time = 0.0f;

		while (time < duration)
		{
			time = Mathf.MoveTowards(time, duration, Time.deltaTime);

			// The cast truncates, so the final count equals the target only when the curve
			// evaluates to 1 at its end, as the default ease-in-out does.
			int blocks = (int)Mathf.Lerp(0, target, easing.Evaluate(time / duration));
			string text = blocks.ToString().Replace('0', 'O');

			blocksCounterText.text = text;

			yield return null;
		}
	}

	IEnumerator CountDiamonds(int target, float duration)
	{
		float time = 0.0f;

		while (time < duration)
		{
			time = Mathf.MoveTowards(time, duration, Time.deltaTime);

			int diamonds = (int)Mathf.Lerp(0, target, easing.Evaluate(time / duration));
			string text = diamonds.ToString().Replace('0', 'O');

			diamondsCounterText.text = text;

			yield return null;
		}
	}

	/// <summary>
	/// Scales from startScale up to popScale, then settles to endScale. The calls below go 0 to 1.2
	/// to 1 over 0.15 s and 0.05 s.
	/// </summary>
	IEnumerator PopTransform(Transform transform, float durationIn, float durationOut, Vector3 startScale, Vector3 endScale, Vector3 popScale)
	{
		float time = 0;
		while (time < durationIn)
		{
			time = Mathf.MoveTowards(time, durationIn, Time.deltaTime);
			transform.localScale = Vector3.Lerp(startScale, popScale, time / durationIn);

			yield return null;
		}

		time = 0;
		while (time < durationOut)
		{
			time = Mathf.MoveTowards(time, durationOut, Time.deltaTime);
			transform.localScale = Vector3.Lerp(popScale, endScale, time / durationOut);

			yield return null;
		}
	}

	IEnumerator TextFader(float duration, params UnityEngine.UI.Text[] texts)
	{
		float time = 0;

		while(time < duration)
		{
			time = Mathf.MoveTowards(time, duration, Time.deltaTime);

			foreach(var text in texts)
				text.color = text.color.GetWithAlpha(1 - (time / duration));

			yield return null;
		}
	}

	IEnumerator Coordinator(float time, int blocks, int diamonds)
	{
		InitializeCounters();
		InitializeWidgets();

		yield return new WaitForSeconds(0.5f);

		// Animate timer
		SoundManager.PlayRandomSoundVariation("07_stars", 1, 2, false);
		yield return StartCoroutine(PopTransform(timeCounterWidget, 0.15f, 0.05f, Vector3.zero, Vector3.one, Vector3.one * 1.2f));
		yield return StartCoroutine(CountTime(time, counterDuration));

		// Animate blocks
		SoundManager.PlayRandomSoundVariation("07_stars", 1, 2, false);
		yield return StartCoroutine(PopTransform(blocksCounterWidget, 0.15f, 0.05f, Vector3.zero, Vector3.one, Vector3.one * 1.2f));
		yield return StartCoroutine(CountBlocks(blocks, counterDuration));
		// The best-score line appears only after the blocks finish counting, because Open hid it.
		blocksTopText.gameObject.SetActive(true);

		// Animate diamonds
		SoundManager.PlayRandomSoundVariation("07_stars", 1, 2, false);
		yield return StartCoroutine(PopTransform(diamondsCounterWidget, 0.15f, 0.05f, Vector3.zero, Vector3.one, Vector3.one * 1.2f));
		newDiamondsText.gameObject.SetActive(true);
		newDiamondsText.text = "+" + diamonds.ToString().Replace('0', 'O');

		SoundManager.PlayRandomSoundVariation("08_stars_counter", 1, 2, false);
		diamondsCollectionEffect.totalDiamonds = diamonds;
		// The particle count is capped at 25. For example, 40 diamonds play 25 particles while
		// totalDiamonds still records 40.
		diamondsCollectionEffect.PlayAnimation(Mathf.Min(diamonds, 25));
		yield return StartCoroutine(CountDiamonds(diamonds, 1.0f));

		// This is not awaited, so Coordinator ends while the "+" label is still fading.
		StartCoroutine(TextFader(1f, newDiamondsText));
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		newDiamondsText.gameObject.SetActive(false);


		SoundManager.PlayRandomSoundVariation("09_game_over", 5, 5, false);

		if (AdsManager.findSelf)
		{
			AdsManager.findSelf.ShowInterstitial(null, AdsManager.INTERSITIAL_LOCATION_GAMEOVER);
		}
	}

	public void Open(float time, int blocks, int topBlocks, int diamonds, string levelName, bool newBest)
	{
		levelNameText.text = levelName;

		// The conditional binds before the concatenation. A new best shows only "NEW BEST SCORE!
		// "; otherwise the line shows "BEST: " plus the count.
		blocksTopText.text = newBest ? "NEW BEST SCORE! " : "BEST: " + topBlocks.ToString().Replace('0', 'O');


		// The panel is activated before StartCoroutine because coroutines cannot start on an
		// inactive object. Activating an inactive panel also runs OnEnable.
		gameObject.SetActive(true);
		blocksTopText.gameObject.SetActive(false);
		diamondsUpdater.SetOffset(-diamonds);
		diamondsUpdater.UpdateCounter();
		// Clears any earlier run, so a repeated Open restarts the sequence from zeroed counters.
		StopAllCoroutines();
		StartCoroutine(Coordinator(time, blocks, diamonds));
	}
}
