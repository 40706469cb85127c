/*
 * Adds a rotate hint to the drag and double-tap sequence. After a drag, the rotate hint shows
 * until the first rotation begins, and a finished rotation shows double tap. Each confirmed object
 * advances currentObjectIndex. Hints respond to PlayerController, its SwipeRotator and the
 * spawner's static event, all subscribed from OnEnable to OnDisable.
 */
using UnityEngine;

public class GameTutorial_2 : MonoBehaviour {
	#region GameObjects
	public GameObject drag;
	public GameObject rotate;
	public GameObject doubleTap;
	#endregion

	/// <summary>
	/// Index of the bar item the drag hint points at. Confirmations also advance it.
	/// </summary>
	int currentObjectIndex;

	/// <summary>
	/// Cleared when a rotation begins and set again by ShowDragAndDrop, so each new item shows the
	/// rotate hint only until its first rotation.
	/// </summary>
	bool showRotationHint = true;
	
	void SetCallbacksState(bool addCallback){
		if (addCallback) {
			UIOnDragInstantiate<DragableObject>.OnObjectCreated += OnNewObjectCreated;
			PlayerController.findSelf.OnObjectFinishedDragging += OnDragFinished;
			PlayerController.findSelf.swipeRotator.OnRotationBegan += OnRotationBegan;
			PlayerController.findSelf.swipeRotator.OnRotationFinished += OnRotationFinished;
			PlayerController.findSelf.OnNewObjectConfirmed += OnItemCommited;
			PlayerController.findSelf.OnObjectReturned += ResetCurrentSequence;
		} else {
			UIOnDragInstantiate<DragableObject>.OnObjectCreated -= OnNewObjectCreated;
			// A null or destroyed controller is skipped. The static spawner event above is removed
			// regardless.
			if (PlayerController.findSelf) {
				PlayerController.findSelf.OnObjectFinishedDragging -= OnDragFinished;
				PlayerController.findSelf.swipeRotator.OnRotationBegan -= OnRotationBegan;
				PlayerController.findSelf.swipeRotator.OnRotationFinished -= OnRotationFinished;
				PlayerController.findSelf.OnNewObjectConfirmed -= OnItemCommited;
				PlayerController.findSelf.OnObjectReturned -= ResetCurrentSequence;
			}
		}
	}
	
	void OnEnable () {
		transform.parent.gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
		SetCallbacksState(true);
		drag.SetActive(true);
		rotate.SetActive(false);
		
		doubleTap.SetActive(false);
	}

	void OnDisable(){
		SetCallbacksState (false);
	}
	
	void OnNewObjectCreated(DragableObject dragable, UIOnDragInstantiate<DragableObject> creator){
		drag.SetActive(false);
		rotate.SetActive(false);
		
		doubleTap.SetActive(false);
	}
	
	void OnDragFinished(DragableObject dragable){
		drag.SetActive(false);
		// doubleTap keeps whatever state it had.
		rotate.SetActive(showRotationHint);		
	}
	void OnRotationBegan(){
		drag.SetActive(false);
		rotate.SetActive(false);
		
		doubleTap.SetActive(false);

		showRotationHint = false;
	}
	void OnRotationFinished(){
		drag.SetActive(false);
		rotate.SetActive(false);

		doubleTap.SetActive(true);
	}

	void OnItemCommited(DragableObject dragable){
		drag.SetActive(false);
		rotate.SetActive(false);
		
		doubleTap.SetActive(false);
		// The first confirmation moves the index from 0 to 1 and points the drag hint at item 1.
		// The second makes it 2, and no drag hint follows.
		currentObjectIndex++;
		if (currentObjectIndex == 1) {
			ShowDragAndDrop(1);
		}
	}
	
	void ResetCurrentSequence (DragableObject dragable) {
		drag.SetActive(false);
		rotate.SetActive(false);
		doubleTap.SetActive(false);
		// A returned object replays the hints for the same item and re-enables the rotate hint.
		ShowDragAndDrop(currentObjectIndex);
	}
	
	public void ShowDragAndDrop(int itemIndex){
		currentObjectIndex = itemIndex;
		showRotationHint = true;
		drag.SetActive(true);
		rotate.SetActive(false);
		doubleTap.SetActive(false);
		drag.transform.position = GameUI.self.objectsBar.scroller.transform.GetChild (itemIndex).transform.position;
	}
	void Update(){
		var child = GameUI.self.objectsBar.scroller.GetFirstActiveChild ();
		if (child) {
			drag.transform.position = child.transform.position;
		}
	}
}
