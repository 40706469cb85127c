/*
 * Shows an intro visualization until a skip button is pressed. It then hides the intro, background
 * and skip buttons and hands over to a Tutorial01ControllsHints hint sequence.
 */
using UnityEngine;

public class GameTutorialLevel01 : GameTutorial {
	public Canvas canvas;
	public GameObject visualizationObject;
	public GameObject controlsHints;
	public Tutorial01ControllsHints controlHints;
	public GameObject background;
	public GameObject[] skipButtons;

	void Start(){
		GetComponent<Canvas> ().worldCamera = Camera.main;
		visualizationObject.SetActive (true);
		controlsHints.SetActive (false);
		canvas.worldCamera = Camera.main;
	}

	public void OnSkipButtonPressed(){
		visualizationObject.SetActive (false);
		background.SetActive (false);
		foreach (var button in skipButtons) {
			button.SetActive (false);
		}
		// Activating the object runs the hints' OnEnable, which hides every hint. ShowDragAndDrop
		// must come after it, or the drag hint would be hidden again.
		controlHints.gameObject.SetActive (true);
		controlHints.ShowDragAndDrop (0);
	}
}
