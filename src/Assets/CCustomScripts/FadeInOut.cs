/*
 * Each time the object is enabled, it fades the alpha of its Images and Texts from 0 to 1, keeps
 * them shown, fades them back to 0 and then deactivates the GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeInOut : MonoBehaviour
{
    #region Fields
    public Image[] images;
    public Text[] texts;
    public float autoDisableTime = 3f;
    public float fadeTime = 0.5f;
    #endregion

    #region

    IEnumerator Fader(float startAlpha, float endAlpha, float duration)
    {
        float time = 0f;
        // A duration of zero or less skips the loop, leaving alpha unchanged.
        while (time < duration)
        {
            // MoveTowards clamps at duration, so the last frame lands exactly on endAlpha.
            time = Mathf.MoveTowards(time, duration, Time.deltaTime);
            foreach (Image i in images)
            {
                // First, handle sprites.
                Color original = i.color;
                // Only alpha changes, and the RGB values are kept; with a 0.5 s fade, 0.25 s in
                // gives alpha 0.5.
                float lerpAlpha = Mathf.Lerp(startAlpha, endAlpha, time / duration);
                i.color = new Color(original.r, original.g, original.b, lerpAlpha);
            }

            foreach (Text text in texts)
            { 
                Color original = text.color;
                float lerpAlpha = Mathf.Lerp(startAlpha, endAlpha, time / duration);
                text.color = new Color(original.r, original.g, original.b, lerpAlpha);
            }

            yield return null;
        }
    }

    IEnumerator Coordinator()
    {
        // The fade-in is not awaited, so autoDisableTime counts from the start of the fade-in.
        StartCoroutine(Fader(0, 1, fadeTime));
        yield return new WaitForSeconds(autoDisableTime);
        // Waiting for the fade-out ensures the object is deactivated only once it is fully
        // transparent.
        yield return StartCoroutine(Fader(1, 0, fadeTime));
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        StartCoroutine(Coordinator());
    }
    #endregion

}
