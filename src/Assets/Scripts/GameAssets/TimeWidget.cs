/*
 * Shows a time in seconds across two text fields and a row of star images whose sprites switch
 * between active and inactive. When auto-update is on, it polls the time manager for the current
 * star count every frame; on a change it plays a sound and repaints the stars.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
public class TimeWidget : MonoBehaviour
{
    public Text preText;
    public Text postText;
    public Transform starsRoot;
    public Sprite starNotActive;
    public Sprite starActive;
    private int lastStarsCount = 3; // Show 3 stars at default
    //By default we handle data and update stars
    //used in preview
    public bool autoUpdateStarsCount = true;
    public void SetValue(float seconds)
    {
        // Formatting with two decimals under the invariant culture always gives a '.' separator,
        // so the split yields the whole part and the fraction; e.g. 7.456 becomes "7.46", then "7"
        // and "46", with each digit zero swapped for the letter O.
        string[] strTimeParts = seconds.ToString("0.00", CultureInfo.InvariantCulture).Split('.');
        preText.text = strTimeParts[0].Replace('0', 'O');
        postText.text = strTimeParts[1].Substring(0, 2).Replace('0', 'O');
    }
    public void SetStarsCount(int count)
    {
        // The count is clamped to the number of star children, so the first count stars get the
        // active sprite and the rest get the inactive one.
        count = Mathf.Clamp(count, 0, starsRoot.childCount);
        for (int i = 0; i < count; i++)
            starsRoot.GetChild(i).GetComponent<Image>().sprite = starActive;
        for (int i = count; i < starsRoot.childCount; i++)
            starsRoot.GetChild(i).GetComponent<Image>().sprite = starNotActive;
    }
    #region UNITY
    void Update()
    {
        if (autoUpdateStarsCount)
        {
            var starsCount = TimeManager.findSelf.GetCurrentStarsCount();
            // Because the remembered count starts at 3, nothing is played or redrawn until the
            // manager reports a count other than 3.
            if (lastStarsCount != starsCount)
            {
                lastStarsCount = starsCount;
                SoundManager.Play("12_disappear_star", 0.5f, true);
                SetStarsCount(starsCount);
            }
        }
    }
    #endregion
}
