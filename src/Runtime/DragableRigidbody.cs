/*
 * Adds physics and placement to a draggable piece. While held it is a kinematic trigger, so it
 * moves through other bodies but counts overlaps with Base-layer colliders; these tint it red and
 * block acceptance. Starting a drag makes it the shared current piece, sends the previous one back
 * to its start, raises it in draw order and scales it up. StartFalling then turns it into a
 * dynamic body and ends dragging.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base script for making something appear "dragable" and fall on objects.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class DragableRigidbody : Dragable
{
	public bool initialMove;

	private Rigidbody2D rbd2D;
	private Collider2D col2D;

	public static DragableRigidbody current;

	private int overlappingObjectsCount;
	public bool isOverlapping { get { return overlappingObjectsCount != 0; } }


	//........................
	// Sprite
	//........................
		public SpriteRenderer spriteRenderer;
		public Sprite blackAndWhite;
		public Sprite colored;
			public Sprite mini;

		public static System.Action<DragableRigidbody> OnStartedFallingDown;

		public float targetScale = 2f;
		public float scalingTime = 0.5f;

		/// <summary>
		/// Shared by every instance and bumped on each drag start, so the latest dragged piece
		/// draws above the others: the first gets 1, the next 2.
		/// </summary>
		static int currentSortingIndex = 1;
		bool wasScalledUp = false;





	//........................
	// Use this for initialization
	protected virtual void Start () {
		rbd2D = GetComponent<Rigidbody2D>();
		col2D = GetComponent<Collider2D>();


		ResetRigidbody();

		if (spriteRenderer)
		{
			baseColor = spriteRenderer.color;
		}


		startingPosition = transform.position;
	}




	void ResetRigidbody()
	{
		rbd2D.isKinematic = true;
		rbd2D.velocity = Vector2.zero;



		col2D.isTrigger = true;
	}



	void UpdateRendererSortingOrder()
	{
		if (spriteRenderer)
			spriteRenderer.sortingOrder = currentSortingIndex;



		currentSortingIndex++;
	}



	protected override void OnDragStarted()
	{
		if (current != null && current != this)
		{
			current.ResetPosition();
		}


		// For a fresh pick-up, the eased drag offset is left for the base FixedUpdate to compute.
		// When taking over from another piece, it is zeroed and marked set, so the piece follows
		// the finger with no ease-in.
		if (current == null)
		{
			GameUI.self.rotationSlider.Reset();
			delayedDragOffsetSet = false;
		}
		else
		{
			delayedDragOffsetSet = true;
			delayedDragOffset = Vector3.zero;
		}

		current = this;

		UpdateRendererSortingOrder();
		ResetRigidbody();
		ScaleUp();


		if (spriteRenderer)
			spriteRenderer.sprite = blackAndWhite;
	}



	bool IsOverlappingBaseObject()
	{
		var filter = new ContactFilter2D();
		filter.layerMask = LayerMask.GetMask("Base");
		filter.useLayerMask = true;

		var result = col2D.OverlapCollider(filter, overlappingColliders);

		return result > 0;
	}


	IEnumerator ColorChange(SpriteRenderer sr, Color baseColor, Color targetColor, float time)
	{
		float curTime = 0;

		while (curTime < time)
		{
			sr.color = Color.Lerp(baseColor, targetColor, curTime / time);
			curTime += Time.deltaTime;
			yield return null;
		}

		sr.color = targetColor;
	}


	void ChangeToColoredVersion()
	{
		if (spriteRenderer)
		{
			var go = new GameObject();
			var sr = go.AddComponent<SpriteRenderer>();
			// The overlay sits one sorting step above the base sprite and is parented with
			// identity rotation and unit scale so it lines up with this object. It then fades in
			// from transparent over one second.
			sr.sortingOrder = spriteRenderer.sortingOrder + 1;
			sr.sortingLayerID = spriteRenderer.sortingLayerID;
			sr.transform.position = transform.position;
			sr.transform.SetParent(transform);
			sr.transform.localRotation = Quaternion.identity;
			sr.transform.localScale = Vector3.one;
			sr.sprite = colored;
			StartCoroutine(ColorChange(sr, new Color(1, 1, 1, 0), Color.white, 1f));
		}
	}


	protected override void OnDragFinished()
	{
		base.OnDragFinished();
	}



	public void CommitMove()
	{
		StartFalling();
		ChangeToColoredVersion();
		current = null;
	}



	public void ClearCurrent()
	{
		current = null;
	}



	private IEnumerator Scaler(float scale, float time)
	{
		float curTime = 0;
		while (curTime < time)
		{
			curTime += Time.deltaTime;
			// Lerps from 1 to the targetScale field; with targetScale 2 and time 0.5, the scale is
			// 1.5 at 0.25 seconds. The final line sets the exact value because curTime overshoots.
			float val = Mathf.Lerp(1, targetScale, curTime / time);
			transform.localScale = new Vector3(val, val, 1);
			yield return null;
		}
		transform.localScale = new Vector3(targetScale, targetScale, 1);
	}



	private void ScaleUp()
	{
		// Prevents repeat scaling on later drags until ResetPosition clears the flag and restores
		// unit scale.
		if (wasScalledUp)
			return;

		StartCoroutine(Scaler(targetScale, scalingTime));
		wasScalledUp = true;
	}



	public void StartFalling()
	{
		rbd2D.isKinematic = false;
		draggingEnabled = false;
		col2D.isTrigger = false;


		OnStartedFallingDown?.Invoke(this);



		this.enabled = false; // without this, it doesn't delay the execution
	}


	void OnCollisionEnter2D(Collision2D col)
	{
		SoundManager.PlayRandomSoundVariation("10_damage_blocks", 1, 3);


		SoundManager.Play("shatter");



	}


	/// <summary>
	/// Returns the piece to its mini state at the spot captured in Start, upright and draggable,
	/// and recomputes the drag handle from the collider bounds at the new size.
	/// </summary>
	public void ResetPosition()
	{
		transform.position = startingPosition;
		transform.localScale = Vector3.one;
		wasScalledUp = false;

		draggingEnabled = true;

		transform.rotation = Quaternion.identity;
		delayedDragOffsetSet = false;

		if (spriteRenderer)
			spriteRenderer.sprite = mini;


		InitializeDragHandle();


		initialMove = false;
		delayedDragOffsetSet = false;
	}



	Vector3 startingPosition = Vector3.zero;
	Collider2D[] overlappingColliders = new Collider2D[32];
	Color baseColor = Color.white;
	Color overlappingColor = new Color(1, 0, 0, 1);
	bool canPlaySound = true;


	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.layer == LayerMask.NameToLayer("Base"))
		{
			overlappingObjectsCount++;



			// The error sound plays once per stretch of overlap: entering two Base colliders plays
			// it once, and it is re-armed only when the count drops back to zero.
			if (canPlaySound)
			{
				SoundManager.Play("13_error", 0.5f);
				canPlaySound = false;
			}

			if (spriteRenderer)
			{
				spriteRenderer.color = overlappingColor;
			}

		}
	}


	void OnTriggerExit2D(Collider2D col)
	{

		if (col.gameObject.layer == LayerMask.NameToLayer("Base"))
		{
			overlappingObjectsCount--;

			if (overlappingObjectsCount == 0)
			{
				canPlaySound = true;
			}

			if (spriteRenderer && overlappingObjectsCount == 0)
			{
				spriteRenderer.color = baseColor;
			}
		}
	}



	protected override void FixedUpdate()
	{
		base.FixedUpdate();
	}
}
