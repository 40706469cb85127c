/*
 * Counts level time while started and maps the elapsed time to a star rating through descending
 * thresholds; each counting frame also pushes the time to the game UI widget.
 */
using UnityEngine;

public class TimeManager : PersistentManager<TimeManager> {

    public float[] timeForStars = new float[] { 60f, 40f, 20f };

    private float curTime = 0f;
    private bool started = false;

    /// <summary>
    /// Reset the timer and start counting
    /// </summary>
    public void StartCounting() {
        started = true;
        curTime = 0;
    }

    /// <summary>
    /// Keep counting time without resetting
    /// </summary>
    public void ResumeCounting() {
        started = true;
    }

    public void StopCounting() {
        started = false;
    }

    public float timeElapsed {
        get {
            return curTime;
        }
    }

    /// <summary>
    /// Always returns the current time. Use this on low speed levels.
    /// </summary>
    public float timeElapsedSinceTimeStart {
        get {
            return curTime;
        }
    }

    /// <summary>
    /// Starts at 1 and adds one for each threshold still above the elapsed time, stopping at the
    /// first that is not, then caps at the array length. With 60, 40 and 20: 50 seconds gives 2, 30
    /// gives 3, 10 would give 4 but is capped at 3, and 70 gives 1. The thresholds must be in
    /// descending order.
    /// </summary>
    public int GetCurrentStarsCount() {
        int retVal = 1;
        for(int i = 0; i < timeForStars.Length; i++) {
            if(timeForStars[i] > timeElapsed) {
                retVal++;
            }
            else {
                break;
            }
        }
        return Mathf.Min(retVal, timeForStars.Length);
    }

    private void Update() {
        if(started) {
            // Scaled deltaTime, so the timer does not advance while Time.timeScale is 0.
            curTime += Time.deltaTime;
            GameUI.findSelf.timeWidget.SetValue(curTime);
        }
    }

    public override void Initialize() {
        base.Initialize();
        curTime = 0f;
        started = false;
        // The UI is only reset when a GameUI exists.
        if(GameUI.findSelf) {
            GameUI.findSelf.timeWidget.SetValue(0);
        }
    }
}
