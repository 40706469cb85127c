/*
 * Destroys the persistent game systems and the loading screen, waits a frame, clears GameSystems'
 * static references, then loads the scene whose build index is levelToLoadIndex.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ObjectsDestroyer : MonoBehaviour
{
	/// <summary>
	/// Static, so it keeps any value set before this scene loads; it defaults to build index 2.
	/// </summary>
	public static int levelToLoadIndex = 2;

	IEnumerator Start()
	{
		Transform[] transforms = FindObjectsOfType<Transform>();

		if (GameSystems.self) {
			DestroyImmediate(GameSystems.self.gameObject);
		}

		if (MainMenuLoadingScreen.self) {
			DestroyImmediate(MainMenuLoadingScreen.self.gameObject);
		}

		yield return null;

		GameSystems.self		= null;
		GameSystems.gameManager 	= null;
		GameSystems.soundManager	= null;
		GameSystems.touchesManager	= null;
		GameSystems.playerController	= null;
		GameSystems.timeManager		= null;
		GameSystems.levelManager	= null;

		SceneManager.LoadScene(levelToLoadIndex);
	}
}
