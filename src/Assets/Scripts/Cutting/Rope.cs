/*
 * Base component for cuttable ropes. It caches an EdgeCollider2D on Awake and declares empty
 * virtual hooks for cutting, showing, sorting and placing the end point, which Chain overrides.
 */
using UnityEngine;

public class Rope : MonoBehaviour {
	protected EdgeCollider2D edgeCollider;

	public Rigidbody2D connectedBody;

	public bool canBeCut = true;

	private void Awake() {
		edgeCollider = GetComponent<EdgeCollider2D>();
	}

	virtual public void SetRendererSortingOrder(int order) {}

	virtual public void EnableRenderer() {}
	virtual public void DisableRenderer() {}

	virtual public void Cut(Vector2 position, Vector2 direction) {}

	virtual public void SetRopeEndPoint(Vector3 position) {}
}
