/*
 * Guides placing two objects with a rotation step. After a drag, the rotation hint shows unless
 * this object was already rotated. A finished rotation shows the cut-chain hint, and confirming
 * one object reveals the other's dummy and drag hint. objectRotated is cleared on each
 * confirmation and return, so every object must be rotated before the cut-chain hint appears.
 */
using UnityEngine;

public class TutorialMap2 : MonoBehaviour {
	public GameObject object1Drag;
	public GameObject object2Drag;
	public GameObject rotationShow;
	public GameObject cutChain;
	PlayerController playerController;
	bool object1Confirmed;
	bool object2Confirmed;

	public GameObject object1Dummy;
	public GameObject object2Dummy;
	SwipeRotator swipeRotator;
	bool objectRotated;
	public Canvas canvas;

	void RegisterCallbacks(){
		playerController.OnObjectStartedReturning += OnItemReturned;
		playerController.OnObjectRopeCut += OnRopeCut;
		playerController.OnObjectFinishedDragging += OnDragFinished;
		playerController.OnNewObjectConfirmed += OnItemConfirmed;
		UIOnDragInstantiate<DragableObject>.OnObjectCreated += OnNewObjectCreated;
		swipeRotator.OnRotationFinished += RotationFinished;
	}

	void DeregisterCallbacks(){
		playerController.OnObjectStartedReturning -= OnItemReturned;
		playerController.OnObjectRopeCut -= OnRopeCut;
		playerController.OnObjectFinishedDragging -= OnDragFinished;
		playerController.OnNewObjectConfirmed -= OnItemConfirmed;
		swipeRotator.OnRotationFinished -= RotationFinished;
		UIOnDragInstantiate<DragableObject>.OnObjectCreated -= OnNewObjectCreated;
	}

	void OnEnable(){
		playerController = FindObjectOfType<PlayerController> ();
		swipeRotator = FindObjectOfType<SwipeRotator> ();
		RegisterCallbacks ();
		// Child images and texts stop being UI raycast targets, so the overlay does not intercept
		// touches.
		var images = transform.GetComponentsInChildren<UnityEngine.UI.Image> ();
		foreach (var i in images) {
			i.raycastTarget = false;
		}
		var texts = transform.GetComponentsInChildren<UnityEngine.UI.Text> ();
		foreach (var i in texts) {
			i.raycastTarget = false;
		}
	}

	void OnDisable(){
		DeregisterCallbacks ();
	}

	void Start(){
		object1Drag.SetActive (true);
		object2Drag.SetActive (false);
		cutChain.SetActive (false);
		canvas.worldCamera = Camera.main;
	}

	void RotationFinished(){
		rotationShow.SetActive (false);
		cutChain.SetActive (true);
		objectRotated = true;
	}

	/// <summary>
	/// The cut-chain hint is not shown here. It waits for RotationFinished.
	/// </summary>
	void OnDragFinished (DragableObject dragable) {
		object1Drag.SetActive (false);
		object2Drag.SetActive (false);
		if (!objectRotated)
			rotationShow.SetActive (true);
	}

	/// <summary>
	/// Hides every hint and forgets the rotation. Drag hints stay hidden until a confirmation.
	/// </summary>
	void OnItemReturned(DragableObject dragable){
		print ("object returned");
		cutChain.SetActive (false);
		rotationShow.SetActive (false);
		object1Drag.SetActive (false);
		object2Drag.SetActive (false);
		objectRotated = false;
	}

	void OnNewObjectCreated (DragableObject dragable, UIOnDragInstantiate<DragableObject> creator) {
		object1Drag.SetActive (false);
		object2Drag.SetActive (false);
	}

	void OnItemConfirmed(DragableObject dragable){
		// The match is case-insensitive, so a name like "Piece_T" becomes "piece_t" and counts as
		// object 1. Any other name counts as object 2.
		if (dragable.name.ToLower ().Contains ("_t")) {
			object1Confirmed = true;
			object1Dummy.SetActive (false);
			if (!object2Confirmed) {
				object2Dummy.SetActive (true);
				object2Drag.SetActive (true);
			}
		} else {
			object2Confirmed = true;
			object2Dummy.SetActive (false);
			if (!object1Confirmed) {
				object1Drag.SetActive (true);
			}
		}
		// Cleared after either object so that the next drag shows the rotation hint again.
		objectRotated = false;
	}

	void OnRopeCut (Rope rope) {
		cutChain.SetActive (false);
	}
}
