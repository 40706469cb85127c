/*
 * Walks three stage overlays, addressed as indices 0, 1 and 2 of stages, through a placement
 * tutorial. Spawning an object hides stage 0. Ending a drag shows stage 1 when rotation is taught,
 * or queues stage 2 otherwise. Rotating finishes stage 1 and queues stage 2, and cutting a rope
 * hides stage 2 and the dummy. A returned object resets every stage and shows stage 0 again.
 */
using UnityEngine;
using System;

/// <summary>
/// One tutorial overlay. Deactivate only hides it and keeps finished and wasActivated, which only
/// ObjectReturned clears.
/// </summary>
[Serializable]
public class TutorialStage {
	public GameObject item;
	public bool finished;
	public bool wasActivated;

	public void Activate(){
		item.SetActive (true);
		wasActivated = true;
	}

	public void Deactivate(){
		item.SetActive (false);
	}
}

public class Tutorial : MonoBehaviour {
	public TutorialStage[] stages;
	PlayerController playerController;
	SwipeRotator swipeRotator;
	public GameObject dummy;

	public bool showRotationTutorial;

	void OnEnable(){
		playerController = FindObjectOfType<PlayerController> ();
		swipeRotator = FindObjectOfType<SwipeRotator> ();
		playerController.OnObjectFinishedDragging += OnDragEnded;
		playerController.OnObjectRopeCut += OnRopeCut;
		playerController.OnObjectReturned += ObjectReturned;
		swipeRotator.OnRotationChanged += OnSliderValueChanged;
		UIOnDragInstantiate<DragableObject>.OnObjectCreated += OnNewObjectCreated;
	}

	void OnDisable(){
		playerController.OnObjectFinishedDragging -= OnDragEnded;
		playerController.OnObjectRopeCut -= OnRopeCut;
		playerController.OnObjectReturned -= ObjectReturned;
		swipeRotator.OnRotationChanged -= OnSliderValueChanged;
		UIOnDragInstantiate<DragableObject>.OnObjectCreated -= OnNewObjectCreated;
	}

	void ActivateStage(int index){
		stages [index].Activate ();
	}

	void DeactivateStage(int index){
		stages [index].Deactivate ();
	}

	void OnNewObjectCreated(DragableObject dragable, UIOnDragInstantiate<DragableObject> creator){
		stages [0].Deactivate ();
		stages [0].finished = true;
	}

	void OnDragEnded(DragableObject dragable){
		if (showRotationTutorial) {
			// Stage 1 is shown at most once until a return clears wasActivated.
			if (!stages [1].wasActivated) {
				stages [1].Activate ();
			}
		} else {
			waitingForStage2 = true;
		}
	}

	void OnSliderValueChanged(float f){
		// Every rotation change after stage 1 has been shown queues stage 2 again, until a return
		// clears wasActivated.
		if (showRotationTutorial && stages [1].wasActivated) {
			stages [1].Deactivate ();
			stages [1].finished = true;
			waitingForStage2 = true;
		}
	}

	void OnRopeCut(Rope rope){
		if (stages [2].wasActivated) {
			stages [2].Deactivate ();
			dummy.SetActive (false);
		}
	}

	void ObjectReturned(DragableObject dragable){
		for (int i = 0; i < stages.Length; i++) {
			stages [i].Deactivate ();
			stages [i].wasActivated = false;
			stages [i].finished = false;
		}
		stages [0].Activate ();
	}

	/// <summary>
	/// Set by a drag end or a rotation, and cleared once Update shows stage 2.
	/// </summary>
	bool waitingForStage2;

	void Update(){
		// Stage 2 waits until no finger is touching, so it appears only after the current gesture
		// ends.
		if (waitingForStage2 && Inputs.touchCount == 0) {
			waitingForStage2 = false;
			stages [2].Activate ();
		}
	}
}
