/*
 * Scrolls this RectTransform vertically with y kept between -maxDrag and 0. Scroll eases toward a
 * new target along the easing curve; SetScroll and ScrollToTransform jump there at once.
 */
using System.Collections;
using UnityEngine;

public class Scroller : MonoBehaviour {

    RectTransform rt;
    public float maxDrag = 2600f;
    /// <summary>
    /// Target y, not the live position while a tween runs.
    /// </summary>
    private float currentDrag = 0;
    public float dragDistanceMultiplier = 1.5f;

    public AnimationCurve easing;
    public float targetPositionTime = 0.25f;

    private void OnEnable() {
        rt = (RectTransform)transform;
    }

    public void AlignMaxDragWithTransform(RectTransform target) {
        // A target at y 1000 with height 400 gives 1000 + 260 = 1260.
        maxDrag = target.anchoredPosition.y + target.sizeDelta.y * 0.65f;
    }

    Coroutine scrollingRoutine;
    IEnumerator Scrolling(Vector2 targetPosition) {
        Vector2 startPos = rt.anchoredPosition;
        float time = 0;

        while (time < targetPositionTime) {
            time = Mathf.MoveTowards (time, targetPositionTime, Time.deltaTime);
            rt.anchoredPosition = Vector2.Lerp (startPos, targetPosition, easing.Evaluate(time / targetPositionTime));
            yield return null;
        }
    }

    public void Scroll(float distance) {
        distance *= dragDistanceMultiplier;
        // Stopping the running tween lets the new one start from where the view is now.
        if (scrollingRoutine != null)
            StopCoroutine (scrollingRoutine);
        // A 100-unit drag moves the target 150 with the default multiplier.
        currentDrag = Mathf.Clamp (currentDrag + distance, -maxDrag, 0);
        scrollingRoutine = StartCoroutine(Scrolling(new Vector2(0, currentDrag)));
    }

    public void ScrollToTransform(Transform t) {
        Vector3 dif = t.position - transform.position;
        SetScroll (-dif.y);
    }

    public void SetScroll(float value) {
        if (scrollingRoutine != null)
            StopCoroutine (scrollingRoutine);
        currentDrag = Mathf.Clamp (value, -maxDrag, 0);
        ((RectTransform)transform).anchoredPosition = new Vector2(0, currentDrag);
    }
}
