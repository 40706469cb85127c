/*
 * Drives the main-menu panel that lists the game modes: each time it is enabled it fills the
 * progress labels and decides which modes show as locked, and its button handlers hide this panel
 * and hand control to the next panel or manager. Every number shown has each digit zero swapped
 * for the letter O. Master and XMass modes are gated by checks that both the labels and the click
 * handlers repeat. A PlayerPrefs flag remembers whether the stars mode button has been opened,
 * which hides its new indicator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine;
using Spine.Unity;

public class MainMenuGameModesPanel : MonoBehaviour {

    [Header("References")]
    public CollectionModeMapsPanel collectionModePanel;
    public XMassModeMapsPanel xmassModePanel;
    public GameObject starsButtonNewIndicator;

    [Header("Buttons")]
    public Text classicModeMapsFinished;
    public Text masterModeMapsFinished;
    public Text endlessModeMapsFinished;
    public Text starsModeMapsFinished;
    public Text xmassModeMapsFinished;

    public GameObject masterUnlockInfo;
    public GameObject xmassUnlockInfo;

    /// <summary>
    /// Unset reads as 0, which shows the indicator; OnStarsButtonClicked stores 1.
    /// </summary>
    private const string starsSeenPrefsKey = "STARS_SEEN_NEW";

    /// <summary>
    /// Under a minute the result is seconds and hundredths joined by a colon, e.g. 5.3 gives
    /// "5.30", then "5.3O", then "5:3O". Otherwise it is whole minutes and rounded seconds, e.g.
    /// 125 gives 2.083 minutes, so "2m O5s".
    /// </summary>
    public string GetTimeString(float seconds) {
        float total_minutes = seconds / 60f;
        string timeStr = string.Empty;
        if(total_minutes < 1.0f) {
            // Invariant culture keeps '.' as the separator that Split relies on, and the "0.00"
            // format always leaves two digits after it for Substring.
            string[] splittedTime = seconds.ToString("0.00", CultureInfo.InvariantCulture).Replace('0','O').Split(new char[] { '.' });
            timeStr = splittedTime[0];
            timeStr += ":" + splittedTime[1].Substring(0,2);
            return timeStr;
        }
        float fractionalMinutes = total_minutes - (float)System.Math.Truncate(total_minutes);
        timeStr = (System.Math.Truncate(total_minutes) + "m " + (fractionalMinutes * 60f).ToString("00") + "s").Replace('0','O');
        return timeStr;
    }

    private void OnEnable() {
        string levelCount_Classic = (GameManager.GetTotalFinishedLevelsCount_Classic())
            + "/" + GameManager.GetLevelCount_Classic();
        levelCount_Classic = levelCount_Classic.Replace('0','O');
        classicModeMapsFinished.text = levelCount_Classic;

        // The unlock hint and the progress label are shown as opposites, so exactly one of them is
        // visible.
        masterUnlockInfo.SetActive(!GameManager.IsMasterModeUnlocked());
        masterModeMapsFinished.gameObject.SetActive(GameManager.IsMasterModeUnlocked());
        string levelCount_Master = (GameManager.GetTotalFinishedLevelsCount_Master())
            + "/" + GameManager.GetLevelCount_Master();
        levelCount_Master = levelCount_Master.Replace('0','O');
        masterModeMapsFinished.text = levelCount_Master;

        string levelCount_Endless = "BEST: " + GameManager.GetEndlessModeTopBlocks();
        levelCount_Endless = levelCount_Endless.Replace('0','O');
        endlessModeMapsFinished.text = levelCount_Endless;

        List<JSONLevel> allCollectables = LevelManager.self.GetAllCollectableMaps();
        // Each collectable map is worth three stars, so four maps give a total of 12.
        int totalStarsCollectables = allCollectables.Count * 3;
        int unlockedStarsCollected = 0;
        foreach(JSONLevel level in allCollectables) {
            // Stars on locked levels are left out of the collected count but still count toward
            // the total.
            if(GameManager.IsLevelUnlocked(level.name)) {
                unlockedStarsCollected += GameManager.GetLevelStarsRecord(level.name);
            }
        }
       
        starsButtonNewIndicator.SetActive(PlayerPrefs.GetInt(starsSeenPrefsKey,0) == 0);
        string starsModeLevelCount = string.Format("{0}/{1}",unlockedStarsCollected,totalStarsCollectables);
        starsModeLevelCount = starsModeLevelCount.Replace('0','O');
        starsModeMapsFinished.text = starsModeLevelCount;

        String xmsModeStarsCount = string.Empty;

        // The threshold is more than 10 total stars; at exactly 10 the hint stays visible and the
        // label is blank.
        xmassUnlockInfo.SetActive((GameManager.GetTotalStarsCount() <= 10));

        if(GameManager.GetTotalStarsCount() > 10) {
            xmsModeStarsCount = (GameManager.GetTotalFinishedLevelsCount_XMass())
                + "/" + GameManager.GetLevelCount_XMass();
            xmsModeStarsCount = xmsModeStarsCount.Replace('0','O');
        }
        else {
            xmsModeStarsCount = String.Empty;
        }
        xmassModeMapsFinished.text = xmsModeStarsCount;
    }

    public void OnClassicButtonClicked() {
        MenusManager.self.GoToClassicMaps();
        gameObject.SetActive(false);

        // Runs after the menu switch, and MapsManager is only initialized when one exists in the
        // scene.
        GameManager.findSelf.UnlockValidWorlds();
        if(MapsManager.findSelf != null) {
            MapsManager.findSelf.Initialize();
        }
    }

    public void OnMasterButtonClicked() {
        if(GameManager.IsMasterModeUnlocked()) {
            // Unlocked master mode goes down the same path as classic mode.
            OnClassicButtonClicked();
        }
        else {
            ShopManager.ShowPopup_UnlockMasterMode();
        }
    }

    public void OnStarsButtonClicked() {
        gameObject.SetActive(false);

        collectionModePanel.gameObject.SetActive(true);
        starsButtonNewIndicator.SetActive(false);
        // Persisting 1 keeps the indicator hidden on every later OnEnable.
        PlayerPrefs.SetInt(starsSeenPrefsKey,1);
    }

    public void OnXMassButtonClicked() {
        // Repeats the label's threshold, so clicking while locked does nothing.
        if(GameManager.GetTotalStarsCount() > 10) {
            gameObject.SetActive(false);
            xmassModePanel.gameObject.SetActive(true);
        }
    }

    public void OnEndlessButtonClicked() {
        GameManager.findSelf.LoadEndlessModeMap();
    }

    public void OnReturnButtonClicked() {
        gameObject.SetActive(false);
    }
}
