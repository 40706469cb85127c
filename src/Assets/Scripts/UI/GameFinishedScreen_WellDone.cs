/*
 * Runs the level-complete summary. OnEnable restarts Coordinator, which records the time, may show
 * an interstitial ad, plays the logo in-animation, counts up the time, reveals each star with its
 * diamonds, then weighs gift and rate-this-app popups before fading the "+N" texts.
 * InitializeSummaryData has to run before the screen is enabled, since OnEnable and Coordinator
 * read the values it stores. Shown numbers swap the digit 0 for the letter O.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Spine.Unity;
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameFinishedScreen_WellDone : GameFinishedScreen {

    public SkeletonLogoController logoController;

    public SVGImage background;

    public GameObject newRecordTime;
    public GameObject newRecordStars;
    public GameObject[] stars;
    public Text timeElapsedText;
    public Text levelNameText;

    public Text starsOverall;
    public Text diamondsOverall;

    public Text newStarsText;
    public Text newDiamondsText;

    public Color statsColor;

    /// <summary>
    /// Diamonds per star; its length sets how many stars are revealed, and its sum offsets the
    /// diamonds counter.
    /// </summary>
    private int[] diamondsData;
    private bool isNewRecord;

    /// <summary>
    /// When true, only the first star is revealed, with a different skin from the normal loop.
    /// </summary>
    private bool wasZeroStars;
    private int newStars, newDiamonds;

    public HorizontalLayoutGroup starsLayoutGroup;
    public Polaroid polaroid;
    public DiamondsTextUpdater diamondsUpdater;
    public GameObject timeWidget;

    /// <summary>
    /// Set by the ad-closed callback and polled by WaitForAdClose.
    /// </summary>
    private bool adClosed;

    // remind to rate this app every X seconds
    public float rateThisAppPopupInterval = 600f;
    /// <summary>
    /// Static, so the rate-this-app interval is measured against Time.time across every opening of
    /// this screen.
    /// </summary>
    private static float lastOpenTime = 0;

    #region "Animation"

    /// <summary>
    /// Waits for the duration PlayInAnimation returns before switching to the idle loop.
    /// </summary>
    IEnumerator LogoAnimationSequence() {
        yield return new WaitForSeconds (logoController.PlayInAnimation ());
        logoController.PlayIdleAnimation ();
    }

    IEnumerator BackgroundFadeIn() {
        yield break;
    }

    #endregion

    public void InitializeSummaryData(int[] diamondsData, bool isNewRecord, int newStars, int newDiamonds, bool wasZeroStars = false) {
        this.diamondsData = diamondsData;
        this.isNewRecord = isNewRecord;
        this.newStars = newStars;
        this.newDiamonds = newDiamonds;
        this.wasZeroStars = wasZeroStars;
    }

    /// <summary>
    /// A stored record of 0 counts as no record, so the first finish always sets one; a tie with
    /// the record also counts as new.
    /// </summary>
    float InitializeTimeCounter() {
        float time = TimeManager.self.timeElapsed;
        float timeRecord = time;
        timeRecord = GameManager.GetLevelTimeRecord(LevelManager.self.loadedLevel);
        newRecordTime.SetActive (false);
        if (timeRecord == 0 || time <= timeRecord) {
            newRecordTime.SetActive (true);
            GameManager.SetLevelTimeRecord (LevelManager.self.loadedLevel, time);
        }
        return time;
    }
    void InitializeLevelName() {
        levelNameText.text = LevelManager.findSelf.parsedLevelName;
    }
    public void SetPolaroidPhoto(Texture2D photo) {
        polaroid.SetPhoto (photo);
    }
    void InitializePolaroid() {
        polaroid.gameObject.SetActive (false);
    }
    
    /// <summary>
    /// Sums diamonds over all stars, e.g. {3, 2, 5} gives 10.
    /// </summary>
    int GetDiamondsSum() {
        int diamondsCount = 0;
        foreach(int i in diamondsData)
            diamondsCount += i;
        return diamondsCount;
    }
	
    protected override void OnEnable () {
        base.OnEnable ();

        // Stopping first keeps a re-enable from running two sequences at once.
        StopAllCoroutines ();
        StartCoroutine (Coordinator ());

        // The counter gets the negated sum as its offset, e.g. -10 for {3, 2, 5}.
        diamondsUpdater.SetOffset (-GetDiamondsSum ());
        diamondsUpdater.UpdateCounter ();
        SoundManager.PlayRandomSoundVariation ("06_well_done", 1, 2);

        GameTutorial tutorial = FindObjectOfType<GameTutorial> ();
        if (tutorial) Destroy (tutorial.gameObject);
    }

    /// <summary>
    /// Counts from 0 up to targetTime over 0.5 seconds. InvariantCulture keeps '.' as the separator
    /// the split relies on, and "0.00" always leaves two decimals, so 10.25 becomes "1O:25s".
    /// </summary>
    IEnumerator TimeCounter(float targetTime) {

        timeWidget.SetActive (true);
        float duration = 0.5f;
        float time = 0;
        while(time < duration) {
            time = Mathf.MoveTowards (time, duration, Time.deltaTime);
            string[] split = Mathf.Lerp(0, targetTime, (time / duration)).ToString ("0.00", CultureInfo.InvariantCulture).Split(new char[] { '.' });

            timeElapsedText.text = (split [0] + ":" + split [1].Substring (0, 2) + "s").Replace('0','O');
            yield return null;
        }
    }

    IEnumerator StarsCounter(int[] starsData, bool record, int newDiamonds = 0, int newStars = 0) {
        newRecordStars.SetActive (false);
        newDiamondsText.gameObject.SetActive (false);
        newStarsText.gameObject.SetActive (false);

        {            
            for(int i = 0; i < stars.Length; i++) {
                // Stars beyond starsData are hidden; child 0 holds the diamonds effect and child 1
                // the skeleton, both hidden until revealed.
                stars [i].gameObject.SetActive(i < starsData.Length);
                stars[i].transform.GetChild(0).gameObject.SetActive(false);
                stars[i].transform.GetChild(1).gameObject.SetActive(false);
            }

            // After a frame, toggling the layout group makes it rebuild for the new set of active
            // stars.
            yield return null;

            starsLayoutGroup.enabled = false;
            starsLayoutGroup.enabled = true;
        }

        // Show new stars the player collected
        if (newStars > 0) {
             newStarsText.gameObject.SetActive (true);
             newStarsText.color = statsColor;
             newStarsText.text = "+" + newStars.ToString().Replace('0','O');
        }

        if (starsData.Length > 0) {
            // Only star 0 is revealed here, whatever the length of starsData.
            if (wasZeroStars) {
                Debug.LogError ("WAS ZERO STARS!");
                Transform skel = stars [0].transform.GetChild (1);
                SkeletonGraphic skelGraphic = skel.GetComponent<SkeletonGraphic>();
                skel.gameObject.SetActive (true);
                skelGraphic.Skeleton.SetSkin ("biala");
                SoundManager.PlayRandomSoundVariation ("07_stars", 1, 2);
                yield return new WaitForSeconds (0.15f);

                DiamondsCollectionEffect dce = stars[0].transform.GetChild(0).GetComponent<DiamondsCollectionEffect>();
                dce.totalDiamonds = starsData[0];
                dce.gameObject.SetActive (true);
                int diamondsCount = starsData[0];

                dce.PlayAnimation(diamondsCount);
                yield return new WaitForSeconds (0.15f);
            } else {
                // Each star shows its skeleton, waits 0.15 s, plays its diamonds effect and waits
                // 0.15 s more, so three stars take about 0.9 s.
                for (int i = 0; i < starsData.Length; i++) {
                    Transform skel = stars [i].transform.GetChild (1);
                    SkeletonGraphic skelGraphic = skel.GetComponent<SkeletonGraphic>();
                    skelGraphic.Skeleton.SetSkin ("zlota");
                    skel.gameObject.SetActive (true);
                    SoundManager.PlayRandomSoundVariation ("07_stars", 1, 2);
                    yield return new WaitForSeconds (0.15f);

                    DiamondsCollectionEffect dce = stars[i].transform.GetChild(0).GetComponent<DiamondsCollectionEffect>();
                    dce.totalDiamonds = starsData[i];
                    dce.gameObject.SetActive (true);
                    int diamondsCount = starsData[i];

                    dce.PlayAnimation(diamondsCount);
                    yield return new WaitForSeconds (0.15f);
                }
            }
        }

        if (newDiamonds > 0) {
            newDiamondsText.gameObject.SetActive (true);
            newDiamondsText.color = statsColor;
            newDiamondsText.text = "+" + newDiamonds.ToString().Replace('0','O');
        }

        SoundManager.PlayRandomSoundVariation ("08_stars_counter", 1, 2);
        newRecordStars.SetActive (record);
    }

    /// <summary>
    /// Each frame passes 1 - time/duration to GetWithAlpha, so every text goes from full to zero
    /// alpha over duration.
    /// </summary>
    IEnumerator TextFader(float duration, params Text[] texts) {
        float time = 0;
        while (time < duration) {
            time = Mathf.MoveTowards (time, duration, Time.deltaTime);
            foreach (Text t in texts) {
                t.color = statsColor.GetWithAlpha (1f - time / duration);
            }
            yield return null;
        }
    }

    void OnAdClosed() {
        adClosed = true;
    }

    /// <summary>
    /// Ends when OnAdClosed fires or after 10 seconds; unscaled time keeps the timeout counting
    /// while Time.timeScale is 0.
    /// </summary>
    IEnumerator WaitForAdClose() {
        float timeout = 10f;
        float curTime = 0;
        adClosed = false;
        while (!adClosed) {
            curTime += Time.unscaledDeltaTime;
            if (curTime > timeout)
                break;
            
            yield return null;
        }
    }

    IEnumerator Coordinator() {
        // Counts ad and gift popups; rate-this-app is offered only while it stays 0.
        int popupsShown = 0;

        timeWidget.SetActive (false);
        polaroid.gameObject.SetActive (false);

        float time = InitializeTimeCounter ();
        InitializeLevelName ();
        StartCoroutine (BackgroundFadeIn ());
        yield return null;
        // Counts as a popup only when ShowInterstitial returns true; the sequence then pauses
        // until the ad closes or times out.
        if (AdsManager.findSelf && AdsManager.findSelf.ShowInterstitial(OnAdClosed, AdsManager.INTERSITIAL_LOCATION_WELLDONE)) {
            yield return StartCoroutine (WaitForAdClose ());
            popupsShown++;
        }

        yield return StartCoroutine(LogoAnimationSequence ());
        // Not awaited, so the time count runs alongside the star reveal.
        StartCoroutine(TimeCounter (time));
        yield return StartCoroutine(StarsCounter (diamondsData, isNewRecord, newDiamonds, newStars));

        // Gifts are evaluated only when no ad was shown.
        if (popupsShown == 0)
            yield return GiftsManager.findSelf.EvaluateGifts();

        popupsShown += GiftsManager.findSelf.GetLastGiftPopupsCount();

        // With the default 600, a prompt at Time.time 100 blocks the next one until after 700.
        if (popupsShown == 0 && Time.time - lastOpenTime > rateThisAppPopupInterval) {
            lastOpenTime = Time.time;
            ShopManager.ShowPopup_RateThisApp ();
        }

        // The polaroid appears only when screenshots are enabled in GameManager.
        if (GameManager.IsScreenshotEnabled())
            polaroid.gameObject.SetActive (true);

        // The "+N" texts stay for 2 seconds, then fade over 0.5.
        yield return new WaitForSeconds (2f);
        StartCoroutine (TextFader(0.5f, newDiamondsText, newStarsText));
    }
}
