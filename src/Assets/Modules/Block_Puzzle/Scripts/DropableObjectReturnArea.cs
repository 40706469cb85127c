/*
 * Converts this UI rect into a world Bounds, rebuilt every frame and in edit mode, so callers can
 * test whether bounds or points fall inside the area.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DropableObjectReturnArea : MonoBehaviour {
    private Bounds bounds;
    RectTransform rt;
    public Canvas canvas;
    /// <summary>
    /// The rect is scaled by the canvas scale, then placed so that it spans from the pivot downward
    /// by its height. Example: with height 4 and position y 10, it covers y 6 to 10. The depth is
    /// widened by the far clip plane.
    /// </summary>
    private void RecalculateBounds() {
        rt = (RectTransform)transform;
        Rect rect = rt.rect;
        var cs = canvas.transform.localScale;


		bounds = new Bounds ();
		rect.xMin *= cs.x;
		rect.yMin *= cs.y;
		rect.xMax *= cs.x;
		rect.yMax *= cs.y;
		float height = rect.height;
        rect.center = rt.position;
		rect.yMax -= height / 2;
		rect.yMin -= height / 2;
        bounds.center = rt.position;
		bounds.Encapsulate (rect.max);
		bounds.Encapsulate (rect.min);
        bounds.Expand(new Vector3(0, 0, Camera.main.farClipPlane));
    }


    void OnEnable() {
        RecalculateBounds();
    }
    void Start() {
        RecalculateBounds();
    }


    void OnDrawGizmos() {
        Gizmos.color = Color.red;
        GizmosUtility.DrawBounds(bounds);

    }

    public bool IsOverlapping(Bounds b) {
        return bounds.Intersects(b);
    }

    public bool IsOverlapping(Vector3 point) {
        return bounds.Contains(point);
    }

    void Update() {
        RecalculateBounds();
    }
}
