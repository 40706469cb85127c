/*
 * Removes itself when the level is restarting or running from the editor; otherwise it activates
 * go.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PostLoadingScreen : MonoBehaviour
{
	public GameObject go;

	void OnEnable()
	{
		if (LevelManager.isRestarting || LevelManager.runningFromEditor) {
			Destroy(gameObject);
		} else {
			go.SetActive(true);
		}
	}
}
