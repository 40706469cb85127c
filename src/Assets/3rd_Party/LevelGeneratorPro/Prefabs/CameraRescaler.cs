/*
 * Keeps an orthographic camera sized to the level while holding a tracked object at a fixed height
 * on screen. OnEnable finds the scene's Rigidbody2DGroup, the object carrying trackedObjectTag,
 * its own Camera and a PlayerController, and subscribes to that controller's OnNewObjectConfirmed
 * event until OnDisable. Start can size the camera from the summed collider heights of the
 * spawnable drag items and the "Stand" object. Each resize goes through SetCameraScale, which
 * clamps the size and shifts the camera vertically to compensate. ZoomOut animates that size over
 * time, and MatchBounds raises the camera until it reaches the top of a settled copy of the
 * rigidbody group.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CameraRescaler : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable and again in OnValidate, so the editor can resize the camera before play
    /// starts.
    /// </summary>
    Camera cam;

    PlayerController playerController;
    public string trackedObjectTag = "GROUND_LEVEL";
    /// <summary>
    /// Filled in OnEnable from the first object found with trackedObjectTag; while it is null,
    /// SetCameraScale leaves the camera untouched.
    /// </summary>
    [HideInInspector]
    public Transform objectToTrack;

    Rigidbody2DGroup rbdGroup;

    public int itemsToZoomOut = 3;
    public float zoomOutLevel = 20;

    public bool adjustToGroupBounds = true;

    public float maxCameraSize = 18.5f;
    public float minCameraSize = 9.5f;

    public bool zoomOutEnabled = true;

    public bool autocalculateSizeOnStart = true;

    public float iPhoneXOffset = 2;

    /// <summary>
    /// Last bounds measured by MatchBounds, kept only so OnDrawGizmos can draw them.
    /// </summary>
    Bounds bds;

    /// <summary>
    /// Applied through SetCameraScale by OnValidate whenever an inspector value changes.
    /// </summary>
    public float curSize = 16.5f;

    /// <summary>
    /// Interpolates from the size at call time to target; MoveTowards caps time at duration, so the
    /// last frame lands exactly on target, and a duration of zero or less skips the loop and
    /// changes nothing.
    /// </summary>
    IEnumerator ZoomOut(float target, float duration) {
        float curZoomLevel = cam.orthographicSize;

        float time = 0;
        while(time < duration) {
            time = Mathf.MoveTowards(time, duration, Time.deltaTime);
            SetCameraScale(Mathf.Lerp(curZoomLevel, target, time/duration));
            yield return null;
        }
    }

    private void OnEnable() {

        rbdGroup = FindObjectOfType<Rigidbody2DGroup>();

        GameObject obj = GameObject.FindWithTag(trackedObjectTag);
        if(obj) {
            objectToTrack = obj.transform;
        }
        cam = GetComponent<Camera>();
        playerController = FindObjectOfType<PlayerController>();
        if(playerController) {
            playerController.OnNewObjectConfirmed += OnItemConfirmed;
        }
    }


    /// <summary>
    /// Returns the collider's bounds, rebuilding the size when the collider reports a zero 2D size:
    /// a circle of radius 0.5 gives 1 x 1, a box uses its own size, and a polygon grows the
    /// zero-size box around its world-space points; any other collider type keeps size zero.
    /// </summary>
    private Bounds CalculateColliderBounds(Collider2D col) {
        Bounds bounds = col.bounds;
        if((Vector2)bounds.size == Vector2.zero) {
            if(col.GetType() == typeof(CircleCollider2D)) {
                CircleCollider2D collider2D = (CircleCollider2D)col;
                bounds.size = new Vector3(collider2D.radius * 2, collider2D.radius * 2, 0) ;
            }
            if(col.GetType() == typeof(BoxCollider2D)) {
                BoxCollider2D collider2D = (BoxCollider2D)col;
                bounds.size = collider2D.size;
            }
            if(col.GetType() == typeof(PolygonCollider2D)) {
                PolygonCollider2D collider2D = (PolygonCollider2D)col;
                foreach(var point in collider2D.points) {
                    Vector3 worldPoint = collider2D.transform.TransformPoint(point);
                    bounds.Encapsulate(worldPoint);
                }
            }

        }
        return bounds;

    }

    private void OnDisable() {
        if(playerController) {
            playerController.OnNewObjectConfirmed -= OnItemConfirmed;
        }
    }

    /// <summary>
    /// Waiting for the end of the first frame lets the other objects' Start methods run before the
    /// search. Example: items 2, 3 and 4 high plus a stand of 1 total 10, so SetCameraScale(9) is
    /// called and clamped to minCameraSize 9.5.
    /// </summary>
    IEnumerator Start() {
        if(autocalculateSizeOnStart) {
            yield return new WaitForEndOfFrame();

            var dragables = FindObjectsOfType<UIOnDragInstantiateDragableObject>();
            float totalHeight = 0;
            foreach(var dragable in dragables) {
                Collider2D col = dragable.objectToSpawn.GetComponent<Collider2D>();
                Bounds bounds = CalculateColliderBounds(col);
                totalHeight += bounds.size.y;
            }

            var standGO = GameObject.FindGameObjectWithTag("Stand");
            if(standGO) {
                var standCollider = standGO.GetComponent<Collider2D>();
                Bounds bounds = CalculateColliderBounds(standCollider);
                totalHeight += bounds.size.y;
            }
            SetCameraScale(totalHeight/2 + 4.0f);
        }
    }

    void OnItemConfirmed(DragableObject dragable) {
    }

    /// <summary>
    /// The copy references the same bodies and is destroyed after 10 seconds in any case. After
    /// delay, it waits until the summed speeds are at most 0.25, then lerps the camera's y toward
    /// the bounds top, keeping x and z, until its y reaches that top. Because start is re-read
    /// every frame, the step grows and reaches the target once time hits maxTime.
    /// </summary>
    IEnumerator MatchBounds(float delay) {
        var group = rbdGroup.CreateCopy();
        Destroy(group.gameObject, 10);
        yield return new WaitForSeconds(delay);
        bool isAboveBounds = false;

        while(group.GetVelocitiesMagnitudesSum() > 0.25f) {
            yield return null;
        }

        Bounds bounds = group.GetBounds();
        bds = bounds;
        float time = 0;
        float maxTime = 1;
        while(!isAboveBounds) {
            float myY = gameObject.transform.position.y;
            isAboveBounds = myY >= bounds.max.y;
            if(!isAboveBounds) {
                Vector3 target = bounds.max;
                Vector3 start = cam.transform.position;
                target.x = start.x;
                target.z = start.z;
                time += Time.deltaTime;
                cam.transform.position = Vector3.Lerp(start, target, time / maxTime);
            }
            else {
                if(group) {
                    Destroy(group.gameObject);
                }
                yield break;
            }
            yield return null;
        }
        if(group) {
            Destroy(group.gameObject);
        }
    }

    /// <summary>
    /// The tracked object's screen point is captured before the size changes, then turned back into
    /// a world point at the new size; the vertical gap between the two is subtracted from the
    /// camera position so the object stays at the same screen height. On iPhone X aspect both the
    /// size and the tracked point are raised by iPhoneXOffset before the clamp, so 20 plus 2 still
    /// ends at maxCameraSize 18.5.
    /// </summary>
    public void SetCameraScale(float scale) {
        if(ScreenManager.IsIPhoneXAspect()) {
            scale += iPhoneXOffset;
        }

        scale = Mathf.Clamp(scale, minCameraSize, maxCameraSize);

        if(objectToTrack) {
            Vector3 trackedObjPosition = objectToTrack.position;
            if(ScreenManager.IsIPhoneXAspect()) {
                trackedObjPosition += new Vector3(0, iPhoneXOffset, 0);
            }

            Vector3 targetPoint = cam.WorldToScreenPoint(trackedObjPosition);

            cam.orthographicSize = scale;

            //Project the trackedObj onto the screen at current zoom
            Vector3 trackedObj = cam.ScreenToWorldPoint(targetPoint);

            Vector3 delta = trackedObj - trackedObjPosition;

            // Zeroing x and z restricts the correction to vertical camera movement.
            delta.z = 0;
            delta.x = 0;
            //Calculate adjustment vector
            transform.position = transform.position - delta;
            
        }
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.magenta;
        GizmosUtility.DrawBounds(bds);
    }

    /// <summary>
    /// Fetches the camera here as well because OnValidate can run in the editor before OnEnable.
    /// </summary>
    void OnValidate() {
        cam = GetComponent<Camera>();
        SetCameraScale(curSize);
    }

}
