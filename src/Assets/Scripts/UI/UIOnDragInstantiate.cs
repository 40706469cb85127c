/*
 * Turns drags on a UI element into either a spawn or a scroll. A single-touch drag that starts
 * mostly downward instantiates objectToSpawn and raises OnObjectCreated; a sideways single-touch
 * drag scrolls the parent ScrollableHorizontalLayout by the pointer's x movement. OnEnable wires
 * Drag and BeginDrag into the EventTrigger and adds the instance to a static set read by
 * GetAllActiveInstances, while Update records where the press began so OnBeginDrag can judge the
 * direction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIOnDragInstantiate<T> : MonoBehaviour where T:MonoBehaviour {
    [Space(20f)]
    public T objectToSpawn;
    protected Selectable selectable;

    /// <summary>
    /// Static fields are per closed type, so each T has its own event and instance set.
    /// </summary>
    public static Action<T, UIOnDragInstantiate<T>> OnObjectCreated;
    private static HashSet<UIOnDragInstantiate<T>> active = new HashSet<UIOnDragInstantiate<T>>();

    private EventTrigger.Entry dragEntry;
    private EventTrigger.Entry beginDragEntry;

    public static UIOnDragInstantiate<T>[] GetAllActiveInstances() {
        // Returns a copy, so callers can't change the set.
        UIOnDragInstantiate<T>[] instances = new UIOnDragInstantiate<T>[active.Count];
        active.CopyTo (instances);
        return instances;
    }

    #region Setup

    protected virtual void OnEnable() {
        selectable = GetComponent<Selectable> ();

        active.Add (this);

        // Entries are built once and reused, so re-enabling doesn't stack listeners.
        if (dragEntry == null) {
            dragEntry = new EventTrigger.Entry();
            dragEntry.eventID = EventTriggerType.Drag;
            dragEntry.callback.AddListener(Drag);
        }
        if (beginDragEntry == null) {
            beginDragEntry = new EventTrigger.Entry();
            beginDragEntry.eventID = EventTriggerType.BeginDrag;
            beginDragEntry.callback.AddListener(OnBeginDrag);
        }

        EventTrigger et = GetComponent<EventTrigger>();
        // Needs an EventTrigger on this object; Clear drops any other triggers set on it.
        et.triggers.Clear ();
        et.triggers.Add(dragEntry);
        et.triggers.Add(beginDragEntry);
    }

    protected virtual void OnDisable() {
        active.Remove (this);
    }

    #endregion

    #region Dragging

    protected Vector2 mouseStartPos = Vector2.zero;
    protected Vector2 dragStartPos = Vector2.zero;
    /// <summary>
    /// Downward and more than 15° from both horizontals: (10, -10) is 45° and counts, (10, -2) is
    /// about 11° and doesn't.
    /// </summary>
    bool IsMoveVertical(Vector2 dir) {
        Vector2 horiz = dir.normalized;
        float angle1 = Vector2.Angle (new Vector2 (1f, 0f), horiz);
        float angle2 = Vector2.Angle (new Vector2 (-1f, 0f), horiz);
        return dir.y < 0 && angle1 > 15f && angle2 > 15f;
    }
    private bool shouldDragLayout;
    protected virtual void Update() {
        if (Input.GetMouseButtonDown (0)) {
            mouseStartPos = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp (0)) {
            shouldDragLayout = false;
        }
    }
    private float mouseDragOffset {
        get { return Input.mousePosition.x - dragStartPos.x; }
    }
    public void Drag(BaseEventData eventData) {
        // Scrolls by the x change since the last drag event, then moves the reference point.
        if (shouldDragLayout) {
            ScrollableHorizontalLayout layout = transform.parent.GetComponent<ScrollableHorizontalLayout> ();
            layout.Scroll (mouseDragOffset);
            dragStartPos = Input.mousePosition;
        }
    }
    public void OnBeginDrag(BaseEventData eventData) {
        if (!enabled)
            return;
        
        dragStartPos = Input.mousePosition;
        // With any other touch count, shouldDragLayout keeps its earlier value.
        if (Inputs.touchCount == 1) {
            if (IsMoveVertical (dragStartPos - mouseStartPos)) {
                shouldDragLayout = false;
                CreateObject ();
            } else {
                shouldDragLayout = true;
                dragStartPos = Input.mousePosition;
            }
        }
    }

    #endregion

    public void CreateObject() {
        T created = Instantiate (objectToSpawn);
        if (OnObjectCreated != null)
            OnObjectCreated (created, this);
    }

    public virtual void EnableInteraction() {
        enabled = true;
    }
    public virtual void DisableInteraction() {
        enabled = false;
    }

}           
