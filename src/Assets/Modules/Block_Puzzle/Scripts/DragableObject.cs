/*
 * Lets the player pick up a puzzle piece by touch and drag it along. A touch that begins inside
 * the union of the piece's collider bounds starts a pending move. Once the first touch has
 * travelled at least 0.25 world units, the piece becomes the static current and follows the touch,
 * keeping the grab offset and clamping x between minPosX and maxPosX. The drag ends when no
 * touches remain. Instance and global callbacks report the start, each position change and the
 * finish. While enabled, the colliders are triggers and any "Base"-layer contact tints the piece;
 * StartFallingDown hands it to physics and disables this script.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DragableObject : MonoBehaviour {
    /// <summary>
    /// Raised from OnCollisionEnter2D, which only fires once StartFallingDown has made the
    /// colliders solid.
    /// </summary>
    public static Action<DragableObject> OnCollisionEnter;
    /// <summary>
    /// The one piece being dragged; set in BeginDrag and cleared when a drag or pending move ends.
    /// </summary>
    static DragableObject _current;
    private bool isDragging;

    public ColorPalette colorPalette;
    public ObjectUIHandle uiHandle;
    public Vector4 paletteUV;
    public Transform chainPinpoint;

    /// <summary>
    /// Example: touch starts at (0,0); at (0.2,0.1) the distance is 0.22, so nothing happens; at
    /// (0.2,0.2) it is 0.28 and the drag begins.
    /// </summary>
    const float dragThreshold = 0.25f;
    public SVGImporter.SVGRenderer svgRenderer;
    /// <summary>
    /// Union of all collider bounds, used both for hit-testing new touches and as the result of
    /// GetBounds.
    /// </summary>
    Bounds dragHandle;
    Collider2D[] colliders;
    SpriteRenderer spriteRenderer;

    public float minPosX;
    public float maxPosX;

    public Action<DragableObject> OnDragStarted;
    public Action<DragableObject> OnDragFinished;
    public Action<DragableObject> OnMoveInitialized;
    public Action<DragableObject, Vector2> OnDragPositionChanged;

    public static Action<DragableObject> OnDragFinishedGlobal;

    public bool moveBegan;
    public bool dragging {
        get {
            return isDragging;
        }
    }
    public Color myColor = Color.white;
    /// <summary>
    /// Touch point minus the piece position at drag start; it is subtracted each frame so the piece
    /// does not jump under the finger.
    /// </summary>
    Vector3 dragStartOffset = Vector2.zero;

    public Color overlappingColor = Color.red;

    public bool canDrag = true;

    Vector3 moveStartPos = Vector3.zero;
    /// <summary>
    /// "Base"-layer colliders currently inside this piece's triggers; a non-empty set means
    /// isOverlapping.
    /// </summary>
    HashSet<Collider2D> overlaps = new HashSet<Collider2D>();

    /// <summary>
    /// Runs after the first frame has finished and replaces the inspector value of overlappingColor
    /// with half-transparent white.
    /// </summary>
    IEnumerator Start() {
        yield return new WaitForEndOfFrame();
        overlappingColor = new Color(1f, 1f, 1f, 0.5f);
        if (GetComponent<Substance_Glass>() == null && GameManager.self) {
            svgRenderer.transparentMaterial = GameManager.self.svgRendererFixMaterial;
        }

    }
    public Rigidbody2D rbd2D { get; private set; }

    public bool isOverlapping {
        get {
            return overlaps.Count != 0;
        }
    }
    public static bool IsActiveAny() {
        return _current != null;
    }
    public static DragableObject current {
        get {
            return _current;
        }
        private set {
            _current = value;
        }
    }

    /// <summary>
    /// Rebuilt from the colliders' current world bounds, so it needs at least one collider cached
    /// by OnEnable; colliders[0] throws if there are none.
    /// </summary>
    public void RecalculateDragHandle() {
        dragHandle = colliders[0].bounds;
        for (int i = 1; i < colliders.Length; i++) {
            dragHandle.Encapsulate(colliders[i].bounds);
        }
        dragHandle.Expand(new Vector3(0, 0, 50));
        dragHandle.Expand(new Vector3(0, 0, -50));
    }

    void OnEnable() {
        // Cached here because RecalculateDragHandle and StartFallingDown both rely on this array.
        colliders = GetComponents<Collider2D>();
        rbd2D = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        RecalculateDragHandle();
        // Paired with the unsubscribe in OnDisable, so a disabled piece, for example one that is
        // falling, ignores new touches.
        TouchesManager.OnTouchBegan += OnTouchBegan;
        // Triggers report overlaps through OnTriggerEnter2D and OnTriggerExit2D instead of pushing
        // other bodies.
        foreach (var c in colliders) {
            c.isTrigger = true;
        }
    }

    void OnDisable() {
        TouchesManager.OnTouchBegan -= OnTouchBegan;
    }

    /// <summary>
    /// Only records the start point; isDragging stays false until Update sees the threshold
    /// crossed.
    /// </summary>
    void BeginMove(Vector3 position) {
        isDragging = false;
        moveBegan = true;
        moveStartPos = position;
        if (OnMoveInitialized != null) {
            OnMoveInitialized(this);
        }
    }

    /// <summary>
    /// offset is the touch world position minus the piece position. UpdatePosition runs at once, so
    /// the piece snaps to the touch on the same frame.
    /// </summary>
    public void BeginDrag(Vector3 offset) {
        current = this;
        isDragging = true;
        moveBegan = false;
        dragStartOffset = offset;
        UpdatePosition();
        TouchesManager.findSelf.ResetDoubleTap();
        if (OnDragStarted != null) {
            OnDragStarted(this);
        }
    }

    /// <summary>
    /// The handle is refreshed every frame because the piece may have moved.
    /// </summary>
    public void Update() {
        RecalculateDragHandle();
        if (isDragging) {
            UpdatePosition();
            if (Inputs.touchCount == 0) {
                EndDrag();
            }
        } else if (moveBegan) {
            // The finger lifted before crossing the threshold, so this was a tap: the state resets
            // without raising OnDragFinished.
            if (Inputs.touchCount == 0) {
                moveBegan = false;
                current = null;
                isDragging = false;
                RecalculateDragHandle();
            } else {
                Vector3 newPosition = InputUtility.ScreenToWorldPosZ0(Inputs.touches[0].position);
                var len = (newPosition - moveStartPos).magnitude;
                if (len >= dragThreshold) {
                    BeginDrag(InputUtility.ScreenToWorldPosZ0(Inputs.touches[0].position) - transform.position);
                }
            }
        }
    }

    /// <summary>
    /// The instance callback fires before the global one.
    /// </summary>
    public void EndDrag() {
        moveBegan = false;
        current = null;
        isDragging = false;
        RecalculateDragHandle();
        if (OnDragFinished != null) {
            OnDragFinished(this);
        }

        if (OnDragFinishedGlobal != null) {
            OnDragFinishedGlobal(this);
        }
    }

    /// <summary>
    /// Nothing moves or fires when no touch with ID 0 exists or the position is unchanged. Example:
    /// a move from (1,2,0) to (1.5,2,0) reports a delta of (0.5,0).
    /// </summary>
    public void UpdatePosition() {
        var newPosition = CalculateNewPosition();
        if (newPosition != null && newPosition.Value != transform.position) {
            var prevPosition = transform.position;
            transform.position = newPosition.Value;
            if (OnDragPositionChanged != null) {
                OnDragPositionChanged(this, (Vector2)(newPosition.Value - prevPosition));
            }
        }

    }

    /// <summary>
    /// The early return makes this one-shot, since the piece disables itself here; the trigger
    /// handlers then also stop responding.
    /// </summary>
    public void StartFallingDown() {
        if (!this.enabled) {
            return;
        }
        foreach (var c in colliders) {
            c.enabled = true;
            c.isTrigger = false;
            this.enabled = false;
            this.rbd2D.isKinematic = false;
            this.rbd2D.simulated = true;
        }
    }

    /// <summary>
    /// Only x is clamped. Example: touch x 5, offset x 1 gives 4; with minPosX -3 and maxPosX 3 it
    /// becomes 3.
    /// </summary>
    Vector3? CalculateNewPosition() {
        Touch? touch = TouchesManager.GetTouchByID(0);
        if (touch != null) {
            var position = InputUtility.ScreenToWorldPosZ0(touch.Value.position) - dragStartOffset;
            position.x = Mathf.Clamp(position.x, minPosX, maxPosX);
            return position;
        }
        return null;
    }
    public Bounds GetBounds() {
        return dragHandle;

    }

    public void SetRenderersSortingOrder(int order) {
        svgRenderer.sortingOrder = order;
    }

    /// <summary>
    /// Only a single-finger touch inside the drag handle starts a pending move; multi-touch is
    /// logged and ignored.
    /// </summary>
    void OnTouchBegan(Touch touch) {
        if (!canDrag) {
            return;
        }
        if (Inputs.touchCount == 1) {
            Vector3 worldPos = InputUtility.ScreenToWorldPosZ0(touch.position);
            if (dragHandle.Contains(worldPos)) {
                BeginMove(InputUtility.ScreenToWorldPosZ0(touch.position));
            }
        } else {
            print("TOUCH COUNT != 1 " + Inputs.touchCount);
        }
    }

    void OnCollisionEnter2D(Collision2D col) {
        SoundManager.PlayRandomSoundVariation("04_drop_block", 1, 4, false, 1);
        if (OnCollisionEnter != null) {
            OnCollisionEnter(this);
        }
    }


    /// <summary>
    /// Editor gizmo drawn cyan when the piece's bottom is above the top of the group's bounds, and
    /// magenta otherwise.
    /// </summary>
    void OnDrawGizmos() {
        Rigidbody2DGroup group = GameObject.FindObjectOfType<Rigidbody2DGroup>();
        if (group) {
            bool overreach = group.GetBounds().max.y < GetBounds().min.y;
            Gizmos.color = overreach ? Color.cyan : Color.magenta;
            GizmosUtility.DrawBounds(GetBounds());
            Gizmos.DrawWireSphere(GetBounds().min, dragThreshold);
        }
    }

    /// <summary>
    /// The error sound plays only when the first "Base" collider enters, not for each further one.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col) {
        if (!this.enabled) {
            return;
        }
        if (col.gameObject.layer == LayerMask.NameToLayer("Base")) {
            overlaps.Add(col);
            if (overlaps.Count == 1) {
                SoundManager.Play("13_error", 0.5f, true, false);
            }
            if (Chain.current) {
                Chain.current.SetChainColor(overlappingColor);
            }
            if (spriteRenderer) {
                spriteRenderer.color = overlappingColor;
            }

            if (svgRenderer) {
                svgRenderer.color = overlappingColor;
            }

        }
    }

    /// <summary>
    /// Colours return to white only after the last "Base" collider has left.
    /// </summary>
    void OnTriggerExit2D(Collider2D col) {
        if (!this.enabled) {
            return;
        }
        if (col.gameObject.layer == LayerMask.NameToLayer("Base")) {
            overlaps.Remove(col);
            if (!isOverlapping) {
                if (spriteRenderer) {
                    spriteRenderer.color = Color.white;
                }
                if (svgRenderer != null) {
                    svgRenderer.color = Color.white;
                }
                if (Chain.current) {
                    Chain.current.SetChainColor(Color.white);
                }
            }
        }
    }
    /// <summary>
    /// Sets the palette coordinates on the transparent material, not the renderer colour.
    /// </summary>
    public void SetColor(Vector4 color) {
        svgRenderer.transparentMaterial.SetVector("colorPaletteUV", color);
    }
}
