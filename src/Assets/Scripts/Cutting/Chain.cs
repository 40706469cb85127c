/*
 * Shows a chain as a kind of Rope whose links are sprite children of a ChainJointsController. That
 * controller stays frozen until the chain is cut. A cut spawns a cutter effect, then breaks a copy
 * of the controller, and links above a clip rect are hidden every frame.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class Chain : Rope
{
	public ChainJointsController jointsController;
	public UnityEngine.Rendering.SortingGroup sortingGroup;

	public static Chain current;

	private SpriteRenderer[] spriteRenderers;

	public RectTransform clipRect;

	private Color currentColor = Color.white;

	Vector3[] corners = new Vector3[4];

	/// <summary>
	/// The clone is cut, not the original, so the untouched chain stays under jointsController for
	/// EnableRenderer to show again. The clone takes the original's position and connected body
	/// before CutAtPosition turns on its physics, and the 0.2 second wait lets the cutter effect
	/// play first.
	/// </summary>
	IEnumerator Coordinator(Vector2 position, Vector2 direction)
	{
		GameUI.self.SpawnRandomCutter(position);

		yield return new WaitForSeconds(0.2f);

		var newJointsController = Instantiate(jointsController);
		newJointsController.transform.position = jointsController.transform.transform.position;
		newJointsController.connectedBody = connectedBody;
		newJointsController.CutAtPosition(position, direction);
		jointsController.gameObject.SetActive(false);
	}

	public override void Cut(Vector2 position, Vector2 direction)
	{
		// Ropes marked as uncuttable ignore the call, and no cutter effect is spawned for them.
		if(!canBeCut) return;

		StartCoroutine(Coordinator(position,direction));
	}

	public override void EnableRenderer()
	{
		jointsController.gameObject.SetActive(true);
	}

	public override void DisableRenderer()
	{
		jointsController.gameObject.SetActive(false);
	}

	public override void SetRopeEndPoint(Vector3 position)
	{
		position.z = 0;
		transform.position = position;
	}

	public override void SetRendererSortingOrder(int order)
	{
		sortingGroup.sortingOrder = order;
	}

	/// <summary>
	/// Recolors the child sprites only when the color differs from the last one applied. Because
	/// currentColor starts white, setting white first does nothing.
	/// </summary>
	public void SetChainColor(Color col) 
	{
		if(col != currentColor) {
			var graphics = transform.GetComponentsInChildren<SpriteRenderer>();
			foreach(var graphic in graphics) {
				graphic.color = col;
			}
			currentColor = col;
		}
	}

	/// <summary>
	/// Each enable parks the chain at y = 20 until SetRopeEndPoint moves it. Only an instance
	/// enabled while current is null becomes current.
	/// </summary>
	private void OnEnable() {
		transform.position = new Vector3(0, 20, 0);
		if(current == null) current = this;
	}


	private void Awake() {
		spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
	}

	private void Update() {
		// GetWorldCorners fills the bottom-left corner first, so corners[0].y is the clip rect's
		// lower edge. With that edge at y = 3, a link at 3.4 stays visible and a link at 3.6 is
		// hidden.
		clipRect.GetWorldCorners(corners);
		for(int i=0; i<spriteRenderers.Length; i++) spriteRenderers[i].enabled = !(spriteRenderers[i].transform.position.y > (corners[0].y + 0.5f));
	}
}
