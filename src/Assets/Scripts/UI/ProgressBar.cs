/*
 * Sizes a filler RectTransform to a percentage of this bar's own width, at full height, at once or
 * linearly over valueChangeTime.
 */
using System.Collections;
using UnityEngine;

public class ProgressBar : MonoBehaviour {

    public RectTransform filler;

    public float maxLen = 520f;
    public float valueChangeTime = 0.15f;

    IEnumerator ChangeValue(Vector2 target) {
        // Starts from the filler's current size, so an interrupted tween resumes from where it
        // stopped.
        Vector2 start = filler.sizeDelta;
        float time = 0;
        while (time < valueChangeTime) {
            time = Mathf.MoveTowards (time, valueChangeTime, Time.deltaTime);
            filler.sizeDelta = Vector2.Lerp (start, target, time / valueChangeTime);
            yield return null;
        }
    }
    
    public virtual void SetValue(float valuePCT, bool instant = false) {
        float maxWidth = ((RectTransform)transform).rect.width;
        float maxHeight = ((RectTransform)transform).rect.height;

        // valuePCT runs 0 to 100: width 520 and 25 give 130.
        float targetValue = maxWidth * valuePCT / 100f;

        if (instant) {
            // The running tween is stopped so it can't overwrite the new value.
            StopAllCoroutines ();
            filler.sizeDelta = new Vector2 (targetValue, maxHeight);
        } else {
            StopAllCoroutines ();
            StartCoroutine(ChangeValue(new Vector2(targetValue, maxHeight)));
        }
    }
}
