/*
 * Picks the reward or offer popups to show and waits for each to close. GiftsCoordinator checks in
 * priority order: chicken unlock, music unlock, special offer, then Facebook music. The two
 * unlocks depend on total time in game and end the run. The offer and Facebook popups follow
 * schedules kept in Time.time seconds.
 */
using UnityEngine;
using System.Collections;

public class GiftsManager : PersistentManager<GiftsManager>
{
	private float nextSpecialOfferTime = 0.0f;
	private float nextShowFacebookPopupTime = 0.0f;
	/// <summary>
	/// Thresholds are in seconds; for example, 7 * 60 = 420.
	/// </summary>
	public float timeToUnlockChicken = 7 * 60;
	public float timeToUnlockMusic = 15 * 60;
	public float specialOfferFirstTime = 10 * 60;
	public float specialOfferInterval = 20 * 60;
	public float timeToShowFacebook = 12 * 60;

	public Przecinak chicken;
	public MusicItem music;
	public MusicItem facebookMusic;

	private bool chickenUnlocked { get { return GameManager.IsItemUnlocked(chicken.shopID); } }
	private bool musicUnlocked { get { return GameManager.IsItemUnlocked(music.shopID); } }
	private bool facebookMusicUnlocked { get { return GameManager.IsItemUnlocked(facebookMusic.shopID); } }

	private bool initialized = false;
	private int giftPopups = 0;

	public override void Initialize()
	{
		base.Initialize();

		// The guard stops repeated Initialize calls from resetting the schedules. With the
		// defaults, the first offer is due at 600 s and the Facebook popup at 720 s.
		if (!initialized)
		{
			initialized = true;
			nextSpecialOfferTime = specialOfferFirstTime;
			nextShowFacebookPopupTime = timeToShowFacebook;
		}
	}

	public int GetLastGiftPopupsCount()
	{
		return giftPopups;
	}

	IEnumerator GiftsCoordinator()
	{
		// Counts only this run's offer and Facebook popups; unlock popups leave it at zero.
		giftPopups = 0;
		float timeInGame = GameManager.findSelf.GetTotalTimeInGame();

		// Chicken
		if (!chickenUnlocked && timeInGame >= timeToUnlockChicken)
		{
			GameManager.UnlockItem(chicken.shopID);

			var popup = ShopManager.ShowPopup_UnlockedChicken();

			while (popup.activeInHierarchy)
				yield return null;

			yield break;
		}

		// Music
		if (!musicUnlocked && timeInGame >= timeToUnlockMusic)
		{
			GameManager.UnlockItem(music.shopID);

			var popup = ShopManager.ShowPopup_UnlockedMusic();

			while (popup.activeInHierarchy)
				yield return null;

			yield break;
		}

		// Special offer
		if (ShopManager.SpecialOfferPartsUnlocked() == 0 && Purchaser.IsInitialized() &&
			Time.time >= nextSpecialOfferTime)
		{
			giftPopups++;

			var popup = ShopManager.ShowPopup_SpecialOffer();

			while (popup.activeInHierarchy)
				yield return null;

			// The next offer is scheduled from when the popup closed; for example, a popup closed
			// at 650 s makes the next one due at 1850 s. There is no yield break here, so the
			// Facebook popup may follow in the same run.
			nextSpecialOfferTime = Time.time + specialOfferInterval;
		}

		// Facebook music
		if (!facebookMusicUnlocked && Time.time >= nextShowFacebookPopupTime)
		{
			giftPopups++;

			var popup = ShopManager.ShowPopup_JoinOnFacebook(facebookMusic);

			while (popup.activeInHierarchy)
				yield return null;

			nextShowFacebookPopupTime = Time.time + timeToShowFacebook;

			yield break;
		}
	}

	public void OpenShopWithChicken()
	{
		ShopManager.findSelf.Open();
		ShopManager.findSelf.OpenCuttersShopAt(chicken, true);
	}

	public void OpenShopWithMusic()
	{
		ShopManager.findSelf.Open();
		ShopManager.findSelf.OpenMusicShopAt(music, true);
	}

	public void OpenShopWithMusicFacebook()
	{
		ShopManager.findSelf.Open();
		ShopManager.findSelf.OpenMusicShopAt(facebookMusic, true);
	}

	public IEnumerator EvaluateGifts()
	{
		// Stops this component's coroutines first so only one coordinator runs.
		StopAllCoroutines();
		yield return StartCoroutine(GiftsCoordinator());
	}
}
