/*
 * Sets ObjectsDestroyer.levelToLoadIndex to 4 before loading the scene with build index 3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GenericScriptsCollection : MonoBehaviour {

	public void LoadEditModeScene()
    {
        ObjectsDestroyer.levelToLoadIndex = 4;
        SceneManager.LoadScene(3);
    }
}
