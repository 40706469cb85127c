/*
 * Holds spawnable objects under objectsRoot: adds and clears them, shuffles their order with the
 * level's seed, and turns pointer drags into scroller steps.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ObjectsBar : MonoBehaviour {
    public Transform objectsRoot;
    public RectTransform barRect;
    public ScrollableHorizontalLayout scroller;

    private Vector2 dragMousePos = Vector2.zero;

    public int GetObjectsCount() {
        return objectsRoot.childCount;
    }

    public static float GetBarMinX() {
        return 0;
    }

    public void Clear() {
        // Destroy is deferred to the end of the frame, so childCount stays fixed during the loop.
        for (int i = objectsRoot.childCount - 1; i >= 0; i--)
            Destroy (objectsRoot.GetChild (i).gameObject);
    }

    public void RandomizeObjectsPositions() {
        // The same seed gives the same order each time.
        System.Random random = new System.Random (LevelManager.currentRandomSeed);
        for (int i = 0; i < objectsRoot.childCount; i++)
            objectsRoot.GetChild (i).SetSiblingIndex (random.Next (0, objectsRoot.childCount));
    }

    public void Add(GameObject go) {
        go.transform.SetParent(objectsRoot, false);
    }

    private float mouseDragOffset {
        get { return Input.mousePosition.x - dragMousePos.x; }
    }

    public void StartDrag(BaseEventData data) {
        dragMousePos = Input.mousePosition;
    }

    public void PerformDrag(BaseEventData data) {
        // Scrolls by the x change since the last call: mouse at 300 then 320 scrolls 20.
        scroller.Scroll (mouseDragOffset);
        dragMousePos = Input.mousePosition;
    }
}
