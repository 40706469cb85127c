/*
 * Loads the scene named in levelToLoad as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevelOnStart : MonoBehaviour
{
    public string levelToLoad = "LevelLoader";
	// Use this for initialization
	void Start () {
        SceneManager.LoadScene(levelToLoad);
	}
}
