/*
 * Turns raw touches from Inputs into static began and ended events each frame and finds double
 * taps per finger id. Its own handler is subscribed to the began event while the component is
 * enabled, so double-tap detection runs alongside any other listeners.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchesManager : PersistentManager<TouchesManager> {

    public static System.Action<Touch> OnTouchBegan = null;
    public static System.Action<Touch> OnTouchEnded;
    public static System.Action<Touch> OnDoubleTap;

    public float doubleTapTimer = 0.2f;

    /// <summary>
    /// Time of the last unmatched tap for each finger id, in unscaled seconds.
    /// </summary>
    Dictionary<int,float> tapTimings = new Dictionary<int,float>();

    /// <summary>
    /// A finger's first tap only records its time. A second tap within doubleTapTimer seconds, or
    /// one that Unity reports with a tapCount of 2 or more, fires OnDoubleTap and clears the entry
    /// so that a third tap starts over. A slower tap replaces the stored time.
    /// </summary>
    private void DoubleTapHandler(Touch touch) {
        if(!tapTimings.ContainsKey(touch.fingerId)) {
            tapTimings.Add(touch.fingerId,Time.unscaledTime);
            return;
        }

        if((Time.unscaledTime - tapTimings[touch.fingerId] <= doubleTapTimer) || touch.tapCount >= 2) {
            tapTimings.Remove(touch.fingerId);
            if(OnDoubleTap != null)
                OnDoubleTap(touch);
            return;
        }
        tapTimings[touch.fingerId] = Time.unscaledTime;
    }

    public override void Initialize() {
        base.Initialize();
        tapTimings = new Dictionary<int,float>();
    }

    private void OnEnable() {
        OnTouchBegan += DoubleTapHandler;
    }

    private void OnDisable() {
        OnTouchBegan -= DoubleTapHandler;
    }

    private void Update() {
        Touch[] touches = Inputs.touches;
        for(int i = 0;i < touches.Length;i++) {
            if(touches[i].phase == TouchPhase.Began) {
                if(OnTouchBegan != null) {
                    OnTouchBegan(touches[i]);
                }
            }
            // Canceled touches are reported as ended too, so listeners always see the finger
            // released.
            if(touches[i].phase == TouchPhase.Ended || touches[i].phase == TouchPhase.Canceled) {
                if(OnTouchEnded != null) {
                    OnTouchEnded(touches[i]);
                }
            }
        }
    }

    /// <summary>
    /// Returns null once the finger is no longer touching.
    /// </summary>
    public static Touch? GetTouchByID(int id) {
        Touch[] touches = Inputs.touches;
        for(int i = 0;i < touches.Length;i++) {
            if(touches[i].fingerId == id) {
                return touches[i];
            }
        }
        return null;
    }

    public void ResetDoubleTap() {
        tapTimings.Clear();
    }
}
