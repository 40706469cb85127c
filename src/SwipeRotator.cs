/*
 * Turns a transform about a reference point by the angle a finger sweeps around it.
 * TouchesManager's began and ended events start and stop tracking of one finger id, and Update
 * polls that finger each frame through GetTouchByID. A swipe only counts once the finger has moved
 * more than 8 screen units in total; from then on the object is turned step by step and the Began,
 * Changed and Finished callbacks fire.
 */
using UnityEngine;

public class SwipeRotator : MonoBehaviour {

    public Transform objectToRotate = null;
    public Transform referencePoint = null;
    public float rotationSpeed = 10;
    public Vector3 worldOffset = Vector3.zero;
    public float yWorldOffset = 0;

    private int fingerID = -1;
    /// <summary>
    /// World-space vector from the reference point to the touch where the gesture started; every
    /// angle is measured against it.
    /// </summary>
    private Vector2 direction = Vector3.zero;
    private bool startedRotation = false;

    public System.Action<float> OnRotationChanged;
    public System.Action OnRotationFinished;
    public System.Action OnRotationBegan;

    private float totalDelta = 0f;
    private float objectStartingAngle = 0;
    /// <summary>
    /// Angle already applied during this gesture, so that each frame rotates only by the
    /// difference.
    /// </summary>
    private float lastAngle = 0;

    /// <summary>
    /// Returns true if at least one object is being moved.
    /// </summary>
    /// <returns></returns>
    public bool rotating { get { return startedRotation; } }

    private void OnTouchBegan(Touch touch) {
        // Each new touch replaces the tracked finger, and gestures with three or more touches are
        // ignored.
        if(objectToRotate != null && Inputs.touchCount < 3 && referencePoint != null) {
            objectStartingAngle = objectToRotate.rotation.eulerAngles.z;

            direction = (Vector2)Camera.main.ScreenToWorldPoint(touch.position)
                - (Vector2)referencePoint.position;

            fingerID = touch.fingerId;
            totalDelta = 0;
            startedRotation = false;
            lastAngle = 0;
        }
    }

    private void OnTouchEnded(Touch touch) {
        if(touch.fingerId == fingerID) {
            fingerID = -1;
            if(startedRotation && OnRotationFinished != null) {
                OnRotationFinished();
            }
            startedRotation = false;
        }

    }

    private void OnEnable() {
        TouchesManager.OnTouchBegan += OnTouchBegan;
        TouchesManager.OnTouchEnded += OnTouchEnded;
    }

    private void OnDisable() {
        TouchesManager.OnTouchBegan -= OnTouchBegan;
        TouchesManager.OnTouchEnded -= OnTouchEnded;
    }

    private void Update() {
        if(!objectToRotate) {
            return;
        }

        if(fingerID != -1) {
            Touch? touch = TouchesManager.GetTouchByID(fingerID);
            if(touch != null) {
                float delta = touch.Value.deltaPosition.magnitude;
                totalDelta += delta;
                // The accumulated movement threshold separates a swipe from a tap. Crossing it
                // clears TouchesManager's double-tap timings so that the swipe cannot end in a
                // double tap.
                if(totalDelta > 8 && !startedRotation) {
                    startedRotation = true;
                    TouchesManager.self.ResetDoubleTap();
                    if(OnRotationBegan != null) {
                        OnRotationBegan();
                    }
                }
                if(startedRotation) {
                    Vector2 newDirection = (Vector2)Camera.main.ScreenToWorldPoint(touch.Value.position)
                    - (Vector2)referencePoint.position;

                    // Vector2.Angle is unsigned; the z sign of the cross product makes
                    // counter-clockwise turns positive.
                    float sign = Mathf.Sign(Vector3.Cross(direction,newDirection).z);
                    float angle = sign * Vector2.Angle(direction,newDirection);

                    if(angle != lastAngle) {
                        if(referencePoint == null) {
                            objectToRotate.rotation = Quaternion.Euler(0,0,angle + objectStartingAngle);
                        }
                        else {
                            // Rotation is incremental: if lastAngle is 10 and the angle is now 25,
                            // the object turns a further 15 degrees.
                            objectToRotate.RotateAround(
                                referencePoint.position,
                                Vector3.forward,
                                angle - lastAngle);
                        }

                        SoundManager.PlayRandomSoundVariation("02_rotate",1,4,checkCooldown : true,volume: 0.05f);
                        lastAngle = angle;
                    }

                    // Receives the finger's screen movement this frame, not an angle.
                    if(OnRotationChanged != null) {
                        OnRotationChanged(delta);
                    }
                }
            }
        }
    }
}
