/*
 * Runs the life of each block the player places. A block created from a UI handle becomes the
 * current block: it hangs on the current chain, whose end follows it each frame, and the swipe
 * rotator and rotation slider turn it. Dropping it over the return area, creating another block,
 * or rewinding sends a block back to its handle with a shrinking animation. A rope cut drops the
 * current block, which counts as placed at its first collision. Initialize clears all state and
 * subscribes to the static creation and collision events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : PersistentManager<PlayerController>
{
    [Header("References")]
    public SwipeRotator swipeRotator;
    public Rigidbody2DGroup rigidbodyGroup;

    [Header("Returning")]
    public float returnDuration = 0.25f;

    public Action<DragableObject> OnNewObjectConfirmed;
    public Action<DragableObject> OnObjectFinishedDragging;
    public Action<DragableObject> OnObjectStartedReturning;
    public Action<DragableObject> OnObjectReturned;
    public Action<Rope> OnObjectRopeCut;

    DragableObject currentDragable;
    Rope rope;
    DropableObjectReturnArea returnArea;

    /// <summary>
    /// Blocks cut loose that have not collided yet; Remove on a HashSet returns true only at the
    /// first collision, so each block is placed once.
    /// </summary>
    HashSet<DragableObject> fallingObjects = new HashSet<DragableObject>();
    /// <summary>
    /// Landed blocks in landing order; RewindLastMove takes from the end, so after A, B and C land
    /// it returns C, then B.
    /// </summary>
    List<DragableObject> placedObjects = new List<DragableObject>();

    public override void Initialize()
    {
        base.Initialize();

        StopAllCoroutines();

        currentDragable = null;
        fallingObjects.Clear();
        placedObjects.Clear();
        rigidbodyGroup.Clear();
        swipeRotator.objectToRotate = null;

        // May be null, and then a finished drag never sends a block back.
        returnArea = FindObjectOfType<DropableObjectReturnArea>();

        // Removing before adding keeps a single subscription to these static events when
        // Initialize runs again.
        UIOnDragInstantiate<DragableObject>.OnObjectCreated -= OnNewObjectCreated;
        UIOnDragInstantiate<DragableObject>.OnObjectCreated += OnNewObjectCreated;

        DragableObject.OnCollisionEnter -= OnDragableCollision;
        DragableObject.OnCollisionEnter += OnDragableCollision;

        RopeCutter ropeCutter = RopeCutter.findSelf;

        // With no RopeCutter found, rope cuts are never handled.
        if (ropeCutter)
        {
            ropeCutter.OnRopeCut -= OnRopeCut;
            ropeCutter.OnRopeCut += OnRopeCut;
        }
    }

    void OnDisable()
    {
        UIOnDragInstantiate<DragableObject>.OnObjectCreated -= OnNewObjectCreated;
        DragableObject.OnCollisionEnter -= OnDragableCollision;
    }

    public DragableObject GetCurrentDragableObject()
    {
        return currentDragable;
    }

    void OnNewObjectCreated(DragableObject dragable, UIOnDragInstantiate<DragableObject> creator)
    {
        //the block still hanging goes back to the bar
        if (currentDragable)
        {
            // ReturnToBar clears currentDragable and hides the rope before the new block takes
            // them over.
            ReturnToBar(currentDragable);
        }

        currentDragable = dragable;

        //its handle leaves the bar while the block is out
        creator.gameObject.SetActive(false);

        // The drag limits span the visible width of an orthographic main camera: size 5 and aspect
        // 0.5 give halfWidth 2.5, so a camera at x 0 keeps the block within -2.5..2.5.
        float halfWidth = Camera.main.orthographicSize * Camera.main.aspect;
        dragable.minPosX = Camera.main.transform.position.x - halfWidth;
        dragable.maxPosX = Camera.main.transform.position.x + halfWidth;

        dragable.OnDragFinished += OnDragFinished;
        dragable.OnMoveInitialized += OnMoveInitialized;
        dragable.BeginDrag(Vector3.zero);

        //hang it on the chain
        rope = Chain.current;
        // The chain is kept in rope so that LateUpdate and ReturnToBar act on the same one.
        rope.connectedBody = dragable.rbd2D;
        rope.EnableRenderer();
        rope.SetRopeEndPoint(dragable.chainPinpoint.position);

        swipeRotator.referencePoint = dragable.chainPinpoint;
        GameUI.self.rotationSlider.Reset();
        GameUI.self.rotationSlider.objectToRotate = dragable.transform;
    }

    //a touch that moves the block does not turn it: the swipe rotator has the block only while no touch moves or drags it
    void OnMoveInitialized(DragableObject dragable)
    {
        swipeRotator.objectToRotate = null;
    }

    void LateUpdate()
    {
        if (currentDragable)
        {
            // LateUpdate runs after Update, so the rope end lands where the block moved this
            // frame.
            rope.SetRopeEndPoint(currentDragable.chainPinpoint.position);

            swipeRotator.objectToRotate = currentDragable.moveBegan || currentDragable.dragging ? null : currentDragable.transform;
        }
    }

    void OnDragFinished(DragableObject dragable)
    {
        // A block dropped over the return area goes back; one dropped elsewhere stays hanging and
        // listeners are told.
        if (returnArea && returnArea.IsOverlapping(dragable.GetBounds()))
        {
            ReturnToBar(dragable);
        }
        else if (OnObjectFinishedDragging != null)
        {
            OnObjectFinishedDragging(dragable);
        }
    }

    void OnRopeCut(Rope cutRope, Vector2 position, Vector2 direction)
    {
        //nothing hangs, or the block overlaps the "Base" layer: the chain stays
        if (!currentDragable || currentDragable.isOverlapping)
        {
            return;
        }

        // The current block and its drag-finished handler are detached first, so a drag that ends
        // later cannot send the falling block back.
        DragableObject dragable = currentDragable;
        currentDragable = null;
        swipeRotator.objectToRotate = null;
        GameUI.self.rotationSlider.objectToRotate = null;
        dragable.OnDragFinished -= OnDragFinished;

        cutRope.Cut(position, direction);
        dragable.StartFallingDown();
        fallingObjects.Add(dragable);

        if (OnObjectRopeCut != null)
        {
            OnObjectRopeCut(cutRope);
        }
    }

    void OnDragableCollision(DragableObject dragable)
    {
        //a falling block has landed
        if (fallingObjects.Remove(dragable))
        {
            // Collisions of hanging or already placed blocks are ignored, because Remove returns
            // false for them.
            rigidbodyGroup.Add(dragable.rbd2D);
            placedObjects.Add(dragable);

            if (OnNewObjectConfirmed != null)
            {
                OnNewObjectConfirmed(dragable);
            }
        }
    }

    public void RewindLastMove()
    {
        // Destroyed blocks compare equal to null in Unity and are dropped, so the rewound block is
        // the last one still alive.
        placedObjects.RemoveAll(x => x == null);

        if (placedObjects.Count == 0)
        {
            return;
        }

        DragableObject dragable = placedObjects[placedObjects.Count - 1];
        placedObjects.RemoveAt(placedObjects.Count - 1);

        rigidbodyGroup.Remove(dragable.rbd2D);
        // Physics stops so the block does not fall while it shrinks back.
        dragable.rbd2D.simulated = false;

        ReturnToBar(dragable);
    }

    void ReturnToBar(DragableObject dragable)
    {
        // Only the hanging block holds the rope, rotator and slider; for a placed block these are
        // left alone.
        if (dragable == currentDragable)
        {
            currentDragable = null;
            swipeRotator.objectToRotate = null;
            GameUI.self.rotationSlider.objectToRotate = null;
            rope.DisableRenderer();
        }

        dragable.OnDragFinished -= OnDragFinished;
        dragable.canDrag = false;

        if (OnObjectStartedReturning != null)
        {
            OnObjectStartedReturning(dragable);
        }

        // Runs on this component, so Initialize's StopAllCoroutines ends any return still in
        // progress before its block is destroyed or its handle shown.
        StartCoroutine(Returning(dragable));
    }

    IEnumerator Returning(DragableObject dragable)
    {
        Transform block = dragable.transform;
        GameObject handle = dragable.uiHandle.gameObject;

        Vector3 startPosition = block.position;
        Vector3 startScale = block.localScale;
        Vector3 targetPosition = handle.transform.position;
        targetPosition.z = startPosition.z;

        float time = 0;

        while (time < returnDuration)
        {
            // MoveTowards caps time at returnDuration, so the last frame reaches exactly 1: with
            // 0.25 and 0.1 s frames the fractions are 0.4, 0.8, 1. A duration of 0 skips the loop.
            time = Mathf.MoveTowards(time, returnDuration, Time.deltaTime);
            block.position = Vector3.Lerp(startPosition, targetPosition, time / returnDuration);
            block.localScale = Vector3.Lerp(startScale, Vector3.zero, time / returnDuration);
            yield return null;
        }

        // Destroy takes effect at the end of the frame, so OnObjectReturned listeners still
        // receive a live block.
        handle.SetActive(true);
        Destroy(block.gameObject);

        if (OnObjectReturned != null)
        {
            OnObjectReturned(dragable);
        }
    }
}
