/*
 * Steps a drag hint and a double-tap hint in response to PlayerController and spawner events.
 * Creating an object from the bar hides both hints, a finished drag shows double tap, and a
 * confirmation hides both. A returned object restarts at the drag hint for item 0. Subscriptions
 * last from OnEnable to OnDisable.
 */
using UnityEngine;

public class GameTutorial_1 : MonoBehaviour {
	#region GameObjects
	public GameObject drag;
	public GameObject doubleTap;
	#endregion
	
	/// <summary>
	/// The static OnObjectCreated event is always unsubscribed, since a static event would keep
	/// this component referenced. The PlayerController events are skipped when findSelf is null or
	/// destroyed.
	/// </summary>
	void SetCallbacksState(bool addCallback){
		if (addCallback) {
			UIOnDragInstantiate<DragableObject>.OnObjectCreated += OnNewObjectCreated;
			PlayerController.findSelf.OnObjectFinishedDragging += OnDragFinished;
			PlayerController.findSelf.OnNewObjectConfirmed += OnItemCommited;
			PlayerController.findSelf.OnObjectReturned += ResetCurrentSequence;
		} else {
			UIOnDragInstantiate<DragableObject>.OnObjectCreated -= OnNewObjectCreated;
			if (PlayerController.findSelf) {
				PlayerController.findSelf.OnObjectFinishedDragging -= OnDragFinished;
				PlayerController.findSelf.OnNewObjectConfirmed -= OnItemCommited;
				PlayerController.findSelf.OnObjectReturned -= ResetCurrentSequence;
			}
		}
	}
	
	void OnEnable () {
		// The Canvas sits on the parent object, and its world camera is pointed at the main
		// camera.
		transform.parent.gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
		SetCallbacksState(true);
		drag.SetActive(true);
		doubleTap.SetActive(false);
	}

	void OnDisable(){
		SetCallbacksState (false);
	}
	
	void OnNewObjectCreated(DragableObject dragable, UIOnDragInstantiate<DragableObject> creator){
		drag.SetActive(false);
		
		doubleTap.SetActive(false);
	}
	
	void OnDragFinished(DragableObject dragable){
		drag.SetActive(false);
		
		doubleTap.SetActive(true);
	}

	void OnItemCommited(DragableObject dragable){
		drag.SetActive(false);
		
		doubleTap.SetActive(false);
	}
	
	void ResetCurrentSequence (DragableObject dragable) {
		drag.SetActive(false);
		doubleTap.SetActive(false);
		ShowDragAndDrop(0);
	}
	
	public void ShowDragAndDrop(int itemIndex){
		drag.SetActive(true);
		doubleTap.SetActive(false);
		// Update overwrites this position every frame in which the scroller has an active child,
		// so it holds only while no child is active.
		drag.transform.position = GameUI.self.objectsBar.scroller.transform.GetChild (itemIndex).transform.position;
	}
	void Update(){
		var child = GameUI.self.objectsBar.scroller.GetFirstActiveChild ();
		if (child) {
			drag.transform.position = child.transform.position;
		}
	}
}
