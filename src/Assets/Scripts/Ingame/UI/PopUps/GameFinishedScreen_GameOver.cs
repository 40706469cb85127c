/*
 * Game-over popup that redoes its setup each time it is enabled. It restarts the logo and
 * background-fade coroutines, shows the level name and elapsed time, plays a sound, removes any
 * tutorial and may show an interstitial ad. The base OnEnable runs first, so the canvas is already
 * raised when the content appears. The logo plays its in animation, waits for the duration that
 * call returns, then switches to idle.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class GameFinishedScreen_GameOver : GameFinishedScreen
{
    #region references
    public SkeletonLogoController logoController;
    public SVGImporter.SVGImage background;

    public Text levelNameText;

    public Text diamondsOverall;
    public Text starsOverall;
    public Text timeText;
    #endregion

    #region coroutines

    private IEnumerator LogoAnimationSequence()
    {
        yield return null;
        // PlayInAnimation returns 0 when the skeleton state is missing, so the wait is then zero
        // and idle starts at once.
        yield return new WaitForSeconds(logoController.PlayInAnimation());
        logoController.PlayIdleAnimation();
    }
    #endregion

    #region visual methods

    private void InitializeLevelName()
    {
        this.levelNameText.text = LevelManager.findSelf.parsedLevelName;
    }

    private IEnumerator BackgroundFadeIn()
    {
        // With no background assigned, the fade is skipped entirely.
        if (!background) yield break;

        Color startColor = background.color;
        Color endColor = startColor;

        // Fades from fully transparent up to the background's configured color, including its own
        // alpha.
        startColor.a = 0;

        background.color = startColor;

        float curTime = 0;
        float fadeTime = 0.5f;

        while (curTime < fadeTime) 
        {
            // MoveTowards clamps time at fadeTime, so the last frame lerps exactly to endColor and
            // the loop ends.
            curTime = Mathf.MoveTowards(curTime, fadeTime, Time.deltaTime);
            background.color = Color.Lerp(startColor, endColor, curTime / fadeTime);
            yield return null;
        }
    }
    #endregion

    #region lifecycle
    /// <summary>
    /// Static, so the count covers every instance and scene reload for the life of the process.
    /// </summary>
    private static int totalEnables = 0;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Cancels sequences left from an earlier enable so the fade and logo routines don't run
        // twice.
        base.StopAllCoroutines();

        base.StartCoroutine(this.LogoAnimationSequence());
        base.StartCoroutine(this.BackgroundFadeIn());

        InitializeLevelName();

        SoundManager.PlayRandomSoundVariation("09_game_over", 5, 5, false);

        // The invariant culture guarantees a '.' separator, so the split yields two parts. E.g.
        // 10.5 becomes "10.50", then "10:50s", and with every 0 turned into the letter O it shows
        // "1O:5Os".
        string[] splitted =  TimeManager.self.timeElapsed.
                                                            ToString("0.00", CultureInfo.InvariantCulture).
                                                            Split('.');

        this.timeText.text = (splitted[0] + ":" + splitted[1].Substring(0, 2) + "s").Replace('0', 'O');

        GameTutorial tutorial = FindObjectOfType<GameTutorial>();
        if (tutorial)
        {
            Destroy(tutorial.gameObject);
        }

        // No ad on the first game over; from the second one on it shows, unless no-ads is enabled
        // or no AdsManager exists.
        totalEnables++;
        if (!GameManager.IsNoAdsEnabled() && (totalEnables > 1) && PersistentManager<AdsManager>.findSelf)
        {
            AdsManager.findSelf.ShowInterstitial(null, AdsManager.INTERSITIAL_LOCATION_GAMEOVER);
        }
    }



    #endregion

}
