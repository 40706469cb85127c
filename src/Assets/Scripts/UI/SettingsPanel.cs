/*
 * Settings window: sound, music and screenshot toggles keep their X markers in step with the
 * stored state, and it restores purchases, loads player data from the cloud or wipes progress. A
 * successful cloud load, the restart helper and a progress reset each deactivate the loaded scenes
 * through DestroyAllObjects and then load MainMenu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SettingsPanel : ManagedWindow {
	public GameObject musicX;
	public GameObject sfxX;
	public GameObject screenshotX;

    public GameObject loadingCloudDataIndicator, loadingCloudDataFailedIndicator;

    public float loadingFromCloudTimeout = 10f;

	public void ToggleSFX() {
		int status = SoundManager.ToggleSFX ();
		// The X marker shows when the returned status is 0.
		sfxX.SetActive (status == 0);
	}

	public void ToggleMusic() {
		int status = SoundManager.ToggleMusic ();
		musicX.SetActive (status == 0);
	}

    public void ToggleScreenshot() {
        // Reads the old state before flipping it; the X shows when screenshots were on and so are
        // now off.
        bool screenshotEnabled = GameManager.IsScreenshotEnabled ();
        GameManager.SetScreenshotEnabled (!screenshotEnabled);
        screenshotX.SetActive (screenshotEnabled);
    }

    protected override void OnEnable() {
        base.OnEnable ();
		if (musicX)
			musicX.SetActive (SoundManager.GetMusicState () == 0);
		if (sfxX)
			sfxX.SetActive (SoundManager.GetSFXState () == 0);
        if (screenshotX)
            screenshotX.SetActive (!GameManager.IsScreenshotEnabled ());
    }

    public void RestorePurchases() {
        PersistentManager<Purchaser>.findSelf.RestorePurchases ();
    }

    public override void Close() {
        // Inside a game, closing goes through GameUI's resume action instead of the base close.
        if (GameUI.findSelf == null) { base.Close(); return; }
        GameUI.findSelf.OnResumeButtonClicked();
    }

    IEnumerator CloudRestore() {
        loadingCloudDataIndicator.SetActive (true);
        yield return new WaitForSeconds (0.5f);
        // Asked after a 0.5 s wait with the indicator showing; the callback decides success or
        // failure.
        CloudManager.LoadPlayerData ((bool success) => {
            loadingCloudDataIndicator.SetActive (false);
            if (success) {
                // Ends this coroutine too, so the timeout below can't mark a successful load as
                // failed.
                StopAllCoroutines ();
                DestroyAllObjects ();
                SceneManager.LoadScene ("MainMenu");    
            } else {
                loadingCloudDataFailedIndicator.SetActive(true);
            }
        });

        // If no success arrives within loadingFromCloudTimeout, the load is shown as failed.
        yield return new WaitForSeconds (loadingFromCloudTimeout);
        loadingCloudDataIndicator.SetActive (false);
        loadingCloudDataFailedIndicator.SetActive (true);
    }

    IEnumerator LoadingCloudDataIndicatorRoutine() {
        loadingCloudDataIndicator.SetActive (true);
        yield return new WaitForSeconds (0.5f);
        DestroyAllObjects ();
        SceneManager.LoadScene ("MainMenu");
    }

    public void ShowLoadingIndicatorAndRestartMenu() {
        StartCoroutine (LoadingCloudDataIndicatorRoutine ());
    }

    public void OnLoadFromCloudButtonClicked() {
        StartCoroutine (CloudRestore ());
    }

    void DestroyAllObjects() {
        // Deactivates each root object in every loaded scene except the one named __PreloadedData,
        // then destroys the GameSystems and MainMenuLoadingScreen objects at once, before the
        // caller's LoadScene runs.
        for (int i = 0 ; i < SceneManager.sceneCount ; i++) {
            Scene scene = SceneManager.GetSceneAt (i);
            GameObject[] rootObjects = scene.GetRootGameObjects ();

            foreach (GameObject go in rootObjects) {
                if (go.name == "__PreloadedData")
                    continue;
                go.SetActive (false);
            }
        }
        DestroyImmediate (GameSystems.self.gameObject);
        DestroyImmediate (MainMenuLoadingScreen.self.gameObject);
    }

    public void OnResetProgressButtonClicked() {
        // Read before DeleteAll wipes the prefs, so a no-ads unlock is restored afterwards.
        bool noAds = GameManager.IsNoAdsEnabled ();

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteAll ();

        if (noAds)
            GameManager.UnlockNoAds ();
        DestroyAllObjects ();

        SceneManager.LoadScene ("MainMenu");
    }
}
