/*
 * On start, a coroutine loads every Resources path from a PreloaderAssetsList, in a shuffled
 * order, into a holder object that survives scene changes, which keeps the loaded assets
 * referenced. It then loads the MainMenu scene asynchronously. The bar's first
 * assetsProgressMultiplier fraction tracks asset loading and the rest tracks the scene load.
 * Devices under 512 MB skip asset loading, and so does any run where a PreloaderDataHolder already
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;

public class Preloader : MonoBehaviour {

	public RectTransform filler;
	public PreloaderAssetsList resourcesToLoad;
	public Text infoText;
	public float maxFillerWidth = 500;
	public int assetsPerFrame = 5;
	public float assetsProgressMultiplier = 0.6f;
	public int randomSeed = 1337;

	void OnEnable(){
		// The filler's width in the editor becomes the full-bar width, which replaces the
		// inspector value before Start runs.
		maxFillerWidth = filler.sizeDelta.x;
	}

	void SetProgress(float pct){
		var size = filler.sizeDelta;
		// For example, a full width of 500 and pct 0.3 give a width of 150, with the height
		// unchanged.
		filler.sizeDelta = new Vector2(maxFillerWidth * pct, size.y);
	}

	IEnumerator Loader(){
		// systemMemorySize is measured in megabytes.
		if (SystemInfo.systemMemorySize >= 512){
			List<string> errors = new List<string>();
			int assetsLoaded = 0;

			List<string> lst = new List<string>(resourcesToLoad.list);
			List<string> randomed = new List<string>();

			// A fixed seed gives the same order on every run. Each pass moves a random remaining
			// entry into randomed until the list is empty.
			System.Random randomizer = new System.Random(randomSeed);

			while (lst.Count > 0){
				var index = randomizer.Next(0, lst.Count);
				randomed.Add(lst[index]);
				lst.RemoveAt(index);
			}

			var currentHolder = FindObjectOfType<PreloaderDataHolder>();

			// If a holder is already present, for example when this scene runs again, no assets
			// are reloaded and the code goes straight to the scene load.
			if (currentHolder == null){
				var dataHolder = new GameObject("__PreloadedData");
				var holderComponent = dataHolder.AddComponent<PreloaderDataHolder>();
				DontDestroyOnLoad(dataHolder);

				foreach (var asset in randomed){
					infoText.text = asset;
					assetsLoaded++;

					var loadedAsset = Resources.Load(asset);

					holderComponent.AddItem(loadedAsset);


					// For example, with 10 assets and a multiplier of 0.6, the bar reaches 0.3
					// after the fifth asset.
					SetProgress(assetsLoaded / (float)resourcesToLoad.list.Length * assetsProgressMultiplier);

					if (loadedAsset == null)
						errors.Add(asset);

					// The coroutine yields after every assetsPerFrame loads and after any
					// AudioClip, so several small loads can share one frame. A null load never
					// yields, even on a multiple of assetsPerFrame.
					if (loadedAsset != null)
						if (assetsLoaded % assetsPerFrame == 0 || loadedAsset.GetType() == typeof(AudioClip))
							yield return null;
				}
			
				foreach (var error in errors)
					print(error);
			}
		}
		else{
			infoText.text = "LOW MEMORY DEVICE, CANT PRELOAD DATAZ";
			Debug.LogWarning("Low memory device, skipping preloading data");
			yield return new WaitForSeconds(1);
		}

		AsyncOperation loader = SceneManager.LoadSceneAsync("MainMenu");
		// With activation held back, progress stops at 0.9. Activation is then allowed at 0.9, so
		// the bar reaches 0.6 + 0.9 × 0.4 = 0.96 before the scene switches.
		loader.allowSceneActivation = false;
		infoText.text = "Loading Scene";

		while (!loader.isDone){
			SetProgress(assetsProgressMultiplier + loader.progress*(1-assetsProgressMultiplier));
			if (loader.progress >= 0.9f){
				loader.allowSceneActivation = true;
			}
			yield return null;
		}
	}

	// Use this for initialization
	void Start () {
		StartCoroutine(Loader());
	}
}
