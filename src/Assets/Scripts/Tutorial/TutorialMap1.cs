/*
 * Guides placing a box and a triangle. The box drag hint shows first, and a finished drag swaps
 * the drag hints for a cut-chain hint, which a cut rope or a return hides. Each confirmed object
 * reveals the other object's hint until both are confirmed. Callbacks are registered on enable and
 * removed on disable.
 */
using UnityEngine;

public class TutorialMap1 : MonoBehaviour {
	public GameObject boxDrag;
	public GameObject triangleDrag;
	public GameObject cutChain;
	GameObject currentDragTutorial;

	PlayerController playerController;
	bool boxConfirmed;
	bool triangleConfirmed;

	public GameObject dummyBox;
	public GameObject dummyTriangle;
	public Canvas canvas;

	void RegisterCallbacks(){
		playerController.OnObjectStartedReturning += OnItemReturned;
		playerController.OnObjectRopeCut += OnRopeCut;
		playerController.OnObjectFinishedDragging += OnDragFinished;
		playerController.OnNewObjectConfirmed += OnItemConfirmed;
		UIOnDragInstantiate<DragableObject>.OnObjectCreated += OnNewObjectCreated;
	}

	void DeregisterCallbacks(){
		playerController.OnObjectStartedReturning -= OnItemReturned;
		playerController.OnObjectRopeCut -= OnRopeCut;
		playerController.OnObjectFinishedDragging -= OnDragFinished;
		playerController.OnNewObjectConfirmed -= OnItemConfirmed;
		UIOnDragInstantiate<DragableObject>.OnObjectCreated -= OnNewObjectCreated;
	}

	void OnEnable(){
		playerController = FindObjectOfType<PlayerController> ();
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
		boxDrag.SetActive (true);
		triangleDrag.SetActive (false);
		cutChain.SetActive (false);
		canvas.worldCamera = Camera.main;
	}

	void OnDragFinished(DragableObject dragable){
		boxDrag.SetActive (false);
		triangleDrag.SetActive (false);
		cutChain.SetActive (true);
	}

	/// <summary>
	/// This only hides hints. No drag hint returns until an object is confirmed.
	/// </summary>
	void OnItemReturned(DragableObject dragable){
		print ("object returned");
		cutChain.SetActive (false);
		boxDrag.SetActive (false);
		triangleDrag.SetActive (false);
	}

	void OnNewObjectCreated(DragableObject dragable, UIOnDragInstantiate<DragableObject> creator){
		boxDrag.SetActive (false);
		triangleDrag.SetActive (false);
	}

	void OnItemConfirmed(DragableObject dragable){
		// The match is case-insensitive, so an instance named "Box(Clone)" takes this branch. Any
		// name without "box" counts as the triangle.
		if (dragable.name.ToLower ().Contains ("box")) {
			boxConfirmed = true;
			dummyBox.SetActive (false);
			// Until the triangle is confirmed, its dummy and its drag hint appear.
			if (!triangleConfirmed) {
				dummyTriangle.SetActive (true);
				triangleDrag.SetActive (true);
			}
		} else {
			triangleConfirmed = true;
			dummyTriangle.SetActive (false);
			// dummyBox is not touched in this branch.
			if (!boxConfirmed) {
				boxDrag.SetActive (true);
			}
		}
	}

	void OnRopeCut(Rope rope){
		cutChain.SetActive (false);
	}
}
