/*
 * On each enable, sets the image to white at a start alpha and waits for a delay. It then fades
 * the alpha to an end value over a duration using unscaled time. Finally it destroys the parent
 * object, or, if that option is off, can disable itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
public class ImageFade : MonoBehaviour
{
    public float endAlpha;
    public bool disableAfterDuration;
    public Image img;
    public float duration = 0.25f;
    public float startAlpha = 1f;
    public float delay = 0.5f;
    public bool destroyAfterDuration = true;
    IEnumerator Animation()
    {
        // WaitForSeconds uses scaled time, while the fade below uses unscaled time.
        yield return new WaitForSeconds(delay);
        var startColor = Color.white.GetWithAlpha(startAlpha);
        var endColor = Color.white.GetWithAlpha(endAlpha);
        float time = 0;
        while (time < duration)
        {
            // MoveTowards clamps time at the duration, so the last frame lands exactly on the end
            // colour.
            time = Mathf.MoveTowards(time, duration, Time.unscaledDeltaTime);
            img.color = Color.Lerp(startColor, endColor, time / duration);
            yield return null;
        }
        // Destruction takes precedence, so disabling only happens when destroyAfterDuration is
        // false.
        if (destroyAfterDuration)
            Destroy(transform.parent.gameObject);
        else if (disableAfterDuration)
        {
            gameObject.SetActive(false);
        }
    }
    void OnEnable()
    {
        img.color = Color.white.GetWithAlpha(startAlpha);
        StartCoroutine(Animation());
    }
}
