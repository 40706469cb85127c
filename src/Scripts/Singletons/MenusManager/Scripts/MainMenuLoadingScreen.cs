/*
 * Switches scenes behind an overlay. The static LoadMap restarts the singleton's Loader coroutine.
 * Loader shows the in-overlay, clears pause and level state, returns pooled objects, unloads the
 * active scene and frees unused memory, then loads the scene by build index. It then swaps to the
 * out-overlay and invokes the optional callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

public class MainMenuLoadingScreen : PersistentManager<MainMenuLoadingScreen>
{
    public GameObject overlayIn;
    public GameObject overlayOut;
    public GameObject loadingInfo;

    /// <summary>
    /// name is stored as LevelManager.levelToLoad, while index picks the build scene (2 by
    /// default). StopAllCoroutines cancels a load that is still running.
    /// </summary>
    public static void LoadMap(string name, int index = 2, Action OnLoadingFinished = null)
    {
        self.loadingInfo.SetActive(false);
        self.StopAllCoroutines();
        self.StartCoroutine(self.Loader(name, index, OnLoadingFinished));
    }

    /// <summary>
    /// Counts unscaled time, so the wait still ends while the game is paused with a time scale of
    /// zero.
    /// </summary>
    IEnumerator WaitUnsacledSeconds(float duration)
    {
        float time = 0.0f;

        while (time < duration)
        {
            time += Time.unscaledDeltaTime;
            yield return null;
        }
    }

    IEnumerator Loader(string name, int sceneIndex, Action OnLoadingFinished)
    {
        overlayIn.SetActive(true);
        overlayOut.SetActive(false);

        yield return WaitUnsacledSeconds(0.3f);

        GameManager.self.SetPauseState(false);
        LevelManager.isRestarting   = false;
        LevelManager.levelToLoad    = name;

        PoolManager.RecollectAllObjects();

        if (GameManager.IsLowEndDevice())
            loadingInfo.SetActive(true);

        // Waits one frame so the loading info can be drawn before the scene unload starts.
        yield return null;

        // Unload the active scene
        AsyncOperation unloader = SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());

        yield return unloader;
        Resources.UnloadUnusedAssets();
        GC.Collect();

        // Non-additive load by build index; the waits around it let the overlay cover the change.
        SceneManager.LoadScene(sceneIndex);

        yield return WaitUnsacledSeconds(0.1f);

        overlayIn.SetActive(false);
        overlayOut.SetActive(true);
        self.loadingInfo.SetActive(false);

        if(OnLoadingFinished != null)
            OnLoadingFinished();
    }
}
