/*
 * Turns a line in world space into rope cuts: CutRope raycasts from startPos to endPos and raises
 * OnRopeCut for each collider tagged Rope that it hits. The line comes either from the start and
 * end points of one touch or from AutoCut. AutoCut runs on a one-finger double tap or the Space
 * key and draws a horizontal line just above the dragged object. Double taps over the drop return
 * area are ignored.
 */
using System;
using UnityEngine;

public class RopeCutter : PersistentManager<RopeCutter>
{
	private Vector3 startPos;
	private Vector3 endPos;

	public Action<Rope, Vector2, Vector2> OnRopeCut;

	/// <summary>
	/// -1 means no touch is being tracked, and only the finger recorded at touch start can finish a
	/// cut.
	/// </summary>
	private int touchID = -1;

	public DropableObjectReturnArea dropableArea;

	public override void Initialize()
	{
		base.Initialize();
		dropableArea = FindObjectOfType<DropableObjectReturnArea>();
	}

	private void OnEnable()
	{
		TouchesManager.OnDoubleTap += OnTouchDoubleTap;
	}

	private void OnDisable()
	{
		TouchesManager.OnDoubleTap -= OnTouchDoubleTap;
	}

	private void OnTouchBegan(Touch touch)
	{

		// No cut starts while there is a dragged object whose initialMove is false.
		if(DragableRigidbody.current != null && !DragableRigidbody.current.initialMove) return;

		if (Inputs.touchCount == 1)
		{
			touchID = touch.fingerId;

			startPos = Camera.main.ScreenToWorldPoint(touch.position);
		}
	}

	private void OnTouchEnded(Touch touch)
	{
		if (touch.fingerId == touchID)
		{
			endPos = Camera.main.ScreenToWorldPoint(touch.position);
			CutRope();
			touchID = -1;
		}
	}

	private void AutoCut()
	{
		var draggable = PlayerController.self.GetCurrentDragableObject();
		if (draggable)
		{
			var bounds = draggable.GetBounds();

			// Builds a horizontal line one unit above the dragged bounds and one unit wider on
			// each side. For example, bounds min (0, 0) and max (2, 3) give start (-1, 4) and end
			// (3, 4).
			endPos = bounds.max + new Vector3(1, 1);
			startPos = bounds.min;
			startPos.y = endPos.y;
			startPos.x--;
			CutRope();
		}
	}

	private void OnTouchDoubleTap(Touch touch)
	{
		if(dropableArea && dropableArea.IsOverlapping(Camera.main.ScreenToWorldPoint(touch.position))) return;

		if (Inputs.touchCount == 1)
		{
			AutoCut();
		}
	}

	private void CutRope()
	{
		// Trigger colliders are included for this one cast only, and the global setting is
		// restored right after.
		bool previousQueriesHitTriggers = Physics2D.queriesHitTriggers;
		Physics2D.queriesHitTriggers = true;
		var hits = Physics2D.RaycastAll(startPos, endPos - startPos, Vector2.Distance(startPos, endPos));
		Physics2D.queriesHitTriggers = previousQueriesHitTriggers;
		foreach (var hit in hits)
		{
			if (hit.collider.tag == "Rope")
			{
				// The direction passed on is the raw line, not normalized, so its length equals
				// the cut length.
				if (OnRopeCut != null) OnRopeCut(hit.collider.GetComponent<Rope>(), hit.point, (endPos-startPos));
			}
		}
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.Space)) AutoCut();
	}
}
