/*
 * Each time it is enabled, hides its text, waits initialDelay, then shows it fully opaque and
 * plays an animation. After showTime it fades the text out over fadeTime.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EndlessInfoPop : MonoBehaviour
{
    #region references
    [Header("References")]
    public Text text;
    public GenericAnimation anim;
    #endregion

    #region parameters
    [Header("Options")]
    public float initialDelay = 1;
    public float showTime     = 3;
    public float fadeTime     = 1;
    #endregion

    #region coordinator

    private IEnumerator Coordinator()
    {
        Color startColor;
        Color endColor;

        // Hidden first so the text doesn't show during the initial delay.
        this.text.enabled = false;

        yield return new WaitForSeconds(this.initialDelay);

        this.text.enabled  = true;
        this.text.color    = text.color.GetWithAlpha(1);
        anim.Play();

        startColor = text.color.GetWithAlpha(1);
        endColor   = startColor.GetWithAlpha(0);


        yield return new WaitForSeconds(this.showTime);
        //fade out
        float time = 0;
        while (time < fadeTime)
        {
            time       = Mathf.MoveTowards(time, fadeTime, Time.deltaTime);
            text.color = Color.Lerp(startColor, endColor, time / fadeTime);
            yield return null;
        }


    }
    #endregion

    #region lifecycle

    void OnEnable()
    {
        StartCoroutine(Coordinator());
    }

    #endregion

}
