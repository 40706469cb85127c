using UnityEngine;

/// <summary>
/// Dragable component. Can be dragged with one finger and rotated with two.
/// The script will only work if there are one or two colliders attached to the object.
/// When the object is initially dragged, an offset is caculated so that it will not
/// shift suddenly.
/// </summary>
public class Dragable : MonoBehaviour {
	public bool isDragging;
	public bool draggingEnabled = true;



	private Vector3 dragOffset = Vector3.zero;
	private Bounds dragHandle;
	private Vector3 basePosition = Vector3.zero;


	protected int movingFingerID;
	protected int lastFingerDownID;
	protected Vector3 lastMovingFingerPosition = Vector3.zero;
	/// <summary>
	/// Distance in world units the finger must move away from basePosition before the ease-out lag
	/// in FixedUpdate is frozen.
	/// </summary>
	private float delayedDragDistance = 30f;
	protected bool delayedDragOffsetSet;
	protected Vector2 delayedDragOffset = Vector3.zero;

	private bool isRotating;
	protected int rotatingFingerID;
	private Vector2 rotatingFingerBasePosition = Vector3.zero;
		private float baseRotation;

	private float pressureThresholdToRotate = 5f;
	private float rotationDeltaThreshold = 2f;
	private float rotationSpeed = 90f;


	public Bounds GetHandleBounds()
	{
		return dragHandle;
	}


	void ResetTouches()
	{
		movingFingerID = 0;
		lastFingerDownID = 0;
		rotatingFingerID = 0;
		isDragging = false;
		isRotating = false;
	}



	/// <summary>
	/// Sets dragHandle to the union of every Collider2D bounds on this object. It needs at least
	/// one Collider2D, because cols[0] throws on an empty array.
	/// </summary>
	public void InitializeDragHandle()
	{
		// populate collider references
		// check with 1st one then expand with the 2nd one
		var cols = GetComponents<Collider2D>();
		var b = cols[0].bounds;
		foreach (var col in cols) b.Encapsulate(col.bounds); // this woks even with 1 collider
		// The 100-unit Z growth lets a ScreenToWorldPoint result pass Contains whatever depth the
		// camera gives it.
		b.Expand(new Vector3(0, 0, 100)); // expand Z axis
		dragHandle = b;
	}





	void Awake () {
		var boxCollider = GetComponent<BoxCollider2D>();

		// Order matters here: the handle is measured while the box collider is still enabled, and
		// only then is the collider switched off.
		InitializeDragHandle();
		boxCollider.enabled = false;
		// Captured once and kept as the origin for the ease-out offset on every later drag.
		basePosition = transform.position;


	}



	void OnTouchBegan(Touch touch)
	{
		// rotate

		// We first check if an object is being dragged and a second touch has begun.
		// This is our check to start rotating the object with two fingers.
			lastFingerDownID = touch.fingerId;

		// A second finger starts a rotation. Its world position and the current Z angle are the
		// reference for the angle worked out in FixedUpdate.
		if (Inputs.touchCount == 2)
		{
			rotatingFingerID = touch.fingerId;
			rotatingFingerBasePosition = Camera.main.ScreenToWorldPoint(touch.position);
			baseRotation = transform.rotation.eulerAngles.z;
			isRotating = true;
		}
	}


	/// <summary>
	/// Ignored unless a drag is running. If the moving finger lifts, the drag passes to the last
	/// finger that touched down.
	/// </summary>
	void OnTouchEnded(Touch touch)
	{
		if (isDragging == false)
			return;


		// rotate

		if (rotatingFingerID == touch.fingerId)
		{
			isRotating = false;
		}



		// move

		if (touch.fingerId == movingFingerID)
		{
			// We take the last fingerDown ID to still be able to drag with
			// that finger even if there are two touches.
			movingFingerID = lastFingerDownID;


			// If the handover lands on the rotating finger, rotation stops, since one finger
			// cannot both move and rotate.
			if (movingFingerID == rotatingFingerID)
			{
				isRotating = false;
			}



			var movingTouch = TouchesManager.GetTouchByID(movingFingerID);
			if (movingTouch != null)
			{
				// Once we have releaed the finger, we need to calculate
				// a new drag offset so that the iamge does not "shift"
				dragOffset =
					Camera.main.ScreenToWorldPoint(((Touch)movingTouch).position) -
					transform.position;


				// Reset the dragging offset for the ease-out calculations
				// Otherwise it will "skip" on a new position
				delayedDragOffset = Vector3.zero;
			}
		}
	}


	void OnEnable()
	{
		TouchesManager.OnTouchBegan += OnTouchBegan;
		TouchesManager.OnTouchEnded += OnTouchEnded;
	}


	void OnDisable()
	{
		TouchesManager.OnTouchBegan -= OnTouchBegan;
		TouchesManager.OnTouchEnded -= OnTouchEnded;
	}


	protected virtual void FixedUpdate()
	{
		// move

		// Check if touch within the object's drag handle to start dragging
		// This is checked in FixedUpdate so no delay is created
		if (Inputs.touchCount > 0 && isDragging == false)
			{
				var touch = Inputs.touches[0];
				if (touch.phase == TouchPhase.Began && dragHandle.Contains(Camera.main.ScreenToWorldPoint(touch.position)))
				{
					movingFingerID = touch.fingerId;
					StartDragging();
				}
			}

		if (isDragging)
		{
			// When no finger is left, every Dragable's touch state is reset. The handle is then
			// rebuilt, because the object may have moved or rotated.
			if (Input.touches.Length == 0)
			{
				OnDragFinished();
				InitializeDragHandle();
				isDragging = false;
			}

			else
			{
				var basePos = transform.position;
				var touch = TouchesManager.GetTouchByID(movingFingerID);
				var position = basePos;
				if (touch != null)
				{
					lastMovingFingerPosition = Camera.main.ScreenToWorldPoint(((Touch)touch).position);
					// Ease-out lag. Below 30 units the offset is scaled by (length/30)/3, so a
					// length of 15 becomes 2.5. From 30 on it is frozen at a third, so 30 becomes
					// 10, for the rest of the drag.
					if (delayedDragOffsetSet == false)
					{
						delayedDragOffset = lastMovingFingerPosition - basePosition - dragOffset;
						if (delayedDragOffset.magnitude >= delayedDragDistance)
						{
							delayedDragOffsetSet = true;
							delayedDragOffset /= 3;
						}
						else
						{
							// InverseLerp(0, 1, x) clamps the ratio to the range [0, 1].
							float scale = Mathf.InverseLerp(0f, 1f, delayedDragOffset.magnitude / delayedDragDistance);
							delayedDragOffset *= scale / 3;
						}
					}
					position = Camera.main.ScreenToWorldPoint(((Touch)touch).position) - dragOffset - (Vector3)delayedDragOffset;


					// A firm press that moves less than 2 screen pixels this step turns the piece
					// through the slider at 90 degrees per second. Inside FixedUpdate, deltaTime
					// is the fixed step.
					if (((Touch)touch).pressure >= pressureThresholdToRotate)
					{
						if (((Touch)touch).deltaPosition.magnitude < rotationDeltaThreshold)
						{
							float angle = rotationSpeed * Time.deltaTime;
							GameUI.self.rotationSlider.AddAngle(angle);
							DragableRigidbody.current.InitializeDragHandle();
						}
					}
				}

				// Keeps the object's own Z rather than the depth ScreenToWorldPoint returns.
				position.z = basePos.z;
				transform.position = position;
			}



			// rotate
			if (isRotating)
			{
				var rotatingTouch = TouchesManager.GetTouchByID(rotatingFingerID);
				if (rotatingTouch != null) {
					var initialTouchPosition = rotatingFingerBasePosition;

					var currentTouchPosition = (Vector2)Camera.main.ScreenToWorldPoint(((Touch)rotatingTouch).position);


                    var a = initialTouchPosition - (Vector2)transform.position;
                    var b = currentTouchPosition - (Vector2)transform.position;

					// Vector2.Angle is unsigned, from 0 to 180, and the cross-product sign makes
					// counter-clockwise positive. For example, a=(1,0) and b=(0,1) give +90.
					// Sign(0) is 1.
					var sign = Mathf.Sign(Vector3.Cross(a, b).z);
					var angle = sign * Vector2.Angle(a, b);

					transform.rotation = Quaternion.Euler(0, 0, baseRotation + angle);
				}
				else
				{
					isRotating = false;
				}
			}
		}
	}


	/// <summary>
	/// Does nothing while dragging is disabled. It reads Input.touches[0], so at least one touch
	/// must exist.
	/// </summary>
	public void StartDragging()
	{
		if (draggingEnabled == false)
			return;

		isDragging = true;
		isRotating = false;
     	dragOffset = Camera.main.ScreenToWorldPoint(Input.touches[0].position) - transform.position;
		OnDragStarted();
	}


	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		GizmosUtility.DrawBounds(dragHandle);
	}



	//........................
	// Abstract methods
	//........................

	protected virtual void OnDragStarted()
	{
	}


	/// <summary>
	/// Resets touch state on every Dragable in the scene, not only on this one.
	/// </summary>
	protected virtual void OnDragFinished()
	{
		var list = GameObject.FindObjectsOfType<Dragable>();
		foreach (var dragable in list)
		{
			dragable.ResetTouches();
		}
	}


	protected virtual void OnDragPositionChanged(Vector2 delta)
	{
	}
}
