/*
 * Countdown popup offering a revive. Open shows the scores, stores the callback and starts the
 * timer. A revive paid by video or by diamonds reports true to the callback; closing the popup or
 * running out of time reports false.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class EndlessRevivePopup : MonoBehaviour
{
	[Header("References")]
	public Text diamondsCostText;
	public Image progressBarFill;
	public GameObject reviveForVideoWidget;
	public Text currentBlocksText;
	public Text maxBlocksText;

	[Header("Options")]
	public float countdownDuration = 10;
	private System.Action<bool> OnReviveResolved;

	IEnumerator Countdown(float duration)
	{
		float time = 0;

		while (time < duration) {
			// MoveTowards lands exactly on duration, so the loop ends. With duration 10, the bar
			// fill is 0.75 after 2.5 s.
			time = Mathf.MoveTowards(time, duration, Time.deltaTime);
			progressBarFill.fillAmount = 1.0f - (time / duration);
			yield return null;
		}

		OnCloseButtonClicked();
	}

	private void OnEnable()
	{
		// Zero digits are shown as the letter O, here and in Open.
		diamondsCostText.text = GameManager.findSelf.endlessReviveCost.ToString().Replace('0', 'O');

		if (GameManager.IsLowEndDevice()) {
			reviveForVideoWidget.SetActive(false);
		}
	}

	public void OnCloseButtonClicked()
	{
		if (OnReviveResolved != null) {
			OnReviveResolved(false);
		}

		gameObject.SetActive(false);
	}

	public void OnReviveForVideoButtonClicked()
	{
		if (AdsManager.findSelf.ShowVideo(() => {
			gameObject.SetActive(false);

			if (OnReviveResolved != null) {
				OnReviveResolved(true);
			}
		}, null)) {
			// The timer stops only once the video has started, so a timeout cannot report false
			// while the video plays.
			StopAllCoroutines();
		}
	}

	public void OnReviveForDiamondsButtonClicked()
	{
		StopAllCoroutines();

		if (GameManager.RemoveDiamonds(PersistentManager<GameManager>.findSelf.endlessReviveCost)) {
			if (OnReviveResolved != null) {
				OnReviveResolved(true);
			}

			gameObject.SetActive(false);
		} else {
			ShopManager.ShowPopup_OutOfDiamonds();
		}
	}

	public void Open(int currentBlocks, int maxBlocks, System.Action<bool> OnResolved)
	{
		currentBlocksText.text = currentBlocks.ToString().Replace('0', 'O');
		maxBlocksText.text = "BEST: " + maxBlocks.ToString().Replace('0', 'O');
		OnReviveResolved = OnResolved;
		gameObject.SetActive(true);
		StartCoroutine(Countdown(countdownDuration));
	}
}
