/*
 * Each GUI pass, while toggle is true, draws a Restart button that reloads the active scene by its
 * build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugUI : MonoBehaviour
{
    private bool toggle = true;

    void OnGUI()
    {
        if (!toggle)
            return;

        if (GUILayout.Button("Restart", GUILayout.Width(150), GUILayout.Height(50)))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
