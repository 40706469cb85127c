/*
 * Keeps one persistent root object alive across scene loads and exposes the manager components
 * found under it through static fields. Whenever a scene with build index 0, 1 or 2 loads, it
 * re-runs Initialize on every active Manager. Awake claims the singleton, subscribes to scene
 * loads and fills the static references. The first qualifying load waits 0.1 s before
 * initializing, and later ones initialize at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;

public class GameSystems : MonoBehaviour
{
	public static GameSystems self;

	[Header("References")]
	public AdsManager adsManager;

	public static GameManager gameManager;
	public static SoundManager soundManager;
	public static TouchesManager touchesManager;
	public static PlayerController playerController;
	public static TimeManager timeManager;
	public static LevelManager levelManager;

	private bool didInitialise = false;

	void Awake()
	{
		// Singleton initialization
		if (self == null)
		{
			GameObject.DontDestroyOnLoad(gameObject);
			self = this;
			SceneManager.sceneLoaded += SceneManager_sceneLoaded;
		}
		else
		{
			// A second copy is destroyed and returns before InitializeReferences, so the static
			// fields keep pointing at the first instance's children.
			DestroyImmediate(gameObject);

			return;
		}

		InitializeReferences();
	}

	void InitializeReferences()
	{
		gameManager = GetComponentInChildren<GameManager>();
		soundManager = GetComponentInChildren<SoundManager>();
		touchesManager = GetComponentInChildren<TouchesManager>();
		playerController = GetComponentInChildren<PlayerController>();
		timeManager = GetComponentInChildren<TimeManager>();
		levelManager = GetComponentInChildren<LevelManager>();

		// Disable AdsManager on low-end devices
		if(GameManager.IsLowEndDevice())
			adsManager.gameObject.SetActive(false);
	}

	Manager[] GetManagersInChildren()
	{
		return GetComponentsInChildren<Manager>();
	}

	void InitializeManagers()
	{
		// This is set before the loop, so later scene loads skip the delay even if a manager
		// threw.
		didInitialise = true;

		Manager[] managers = GetManagersInChildren();

		foreach (Manager manager in managers)
		{
			// Each manager is guarded separately, so one exception is printed and the rest still
			// initialize.
			try
			{
				if(manager.gameObject.activeInHierarchy)
					manager.Initialize();
			}
			catch (Exception e)
			{
				print("====================\nEXCEPTION DURING MANAGER INITIALIZATION: \n" + e + "\n====================");
			}
		}
	}

	IEnumerator DelayedInit(float delay = 0.1f)
	{
		yield return new WaitForSeconds(delay);
		InitializeManagers();
	}

	void SceneManager_sceneLoaded(Scene scene, LoadSceneMode sceneMode)
	{
		if (scene.buildIndex <= 2)
		{
			if (didInitialise)
				InitializeManagers();
			else
				StartCoroutine(DelayedInit());
		}
	}

	void OnDisable()
	{
		SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
	}
}
