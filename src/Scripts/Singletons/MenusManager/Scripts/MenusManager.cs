/*
 * Runs the main menu UI. It slides the main menu and maps panels between their in and out
 * positions, toggles settings, home, stars and purchase buttons, and routes buttons to the shop,
 * social and game-mode panels. sliderRoutine marks a running slide: GoToClassicMaps and
 * OnHomeButtonClick ignore clicks while it is set, and SlideToMapInstant stops it and jumps
 * straight to the maps.
 */
using UnityEngine;
using System.Collections;

public class MenusManager : PersistentManager<MenusManager>
{
    [Header("References")]
    public RectTransform mainMenu;
    public RectTransform maps;
    public GameObject starsOverall;
    public GameObject diamondsOverall;
    public GameObject settings;
    public GameObject home;
    public GameObject noAdsButton;
    public GameObject buyAllLevelsButton;
    public GameObject gameModesNew;
    public MapsWindow mapWindow;
    public MainMenuGameModesPanel gameModesPanel;

    [Header("Menus Positions")]
    public Vector3 targetMainMenuPosition_In = new Vector3(0.0f, -1920.0f, 150.0f);
    public Vector3 targetMapsPosition_In = new Vector3(0, 0.0f, 150.0f);

    public Vector3 targetMainMenuPosition_Out = new Vector3(0, 0.0f, 150.0f);
    public Vector3 targetMapsPosition_Out = new Vector3(0.0f, 1920.0f, 150.0f);

    /// <summary>
    /// Scales slide positions for iPhone X aspect; for example, -1920 becomes -2436.
    /// </summary>
    float slidePositionMultiplier
    {
        get
        {
            if (ScreenManager.IsIPhoneXAspect())
                return 1.26875f;
            else
                return 1.0f;
        }
    }

    public override void Initialize()
    {
        base.Initialize();

        // Each purchase button is hidden once its item is unlocked.
        noAdsButton.SetActive(!GameManager.IsItemUnlocked(PrefsPath.noAdsKey));
        buyAllLevelsButton.SetActive(!GameManager.IsItemUnlocked(PrefsPath.allLevelsKey));
    }

    Coroutine sliderRoutine;

    public void GoToClassicMaps()
    {
        // Ignored while a slide is running.
        if(sliderRoutine == null)
        {
            settings.SetActive(false);
            home.SetActive(true);

            SlideIn(); 
        }
    }

    /// <summary>
    /// Play opens the game modes panel rather than the maps.
    /// </summary>
    public void OnPlayButtonClicked()
    {
        OnGameModesButtonClicked();
    }

    public void OnGameModesButtonClicked()
    {
        // Sets the game modes flag each time the panel is opened.
        GameManager.SetPrefsFlag(PrefsPath.gameModesButtonNew, true);
        gameModesPanel.gameObject.SetActive(true);
    }

    public void SlideToMapInstant()
    {
        // Stops a running slide so it cannot move the panels after the jump.
        if (sliderRoutine != null)
            StopCoroutine(sliderRoutine);
        sliderRoutine = null;

        settings.SetActive(false);
        home.SetActive(true);

        maps.anchoredPosition = targetMapsPosition_In * slidePositionMultiplier;
        mainMenu.anchoredPosition = targetMainMenuPosition_In * slidePositionMultiplier;

        // Enables the map window, the same end state as SlideInRoutine.
        mapWindow.gameObject.SetActive(true);
    }

    public void OpenXMassMapPanel()
    {
        gameModesPanel.xmassModePanel.gameObject.SetActive(true);
    }

    public void OpenStarsMapPanel()
    {
        gameModesPanel.collectionModePanel.gameObject.SetActive(true);
    }

    public void OnHomeButtonClick()
    {
        if (sliderRoutine == null)
        {
            settings.SetActive(true);
            home.SetActive(false);

            SlideOut();
        }
    }

    public void OnBuyAllLevelsButtonClicked()
    {
        ShopManager.ShowPopup_UnlockAllLevels();
    }

    IEnumerator SlideInRoutine()
    {
        float duration = 0.5f;
        float time = 0.0f;

        // Lerps from wherever the panels are now, so a slide that starts mid-way still ends on the
        // targets after 0.5 seconds.
        Vector3 startMainMenuPosition   = mainMenu.anchoredPosition;
        Vector3 startMapsPosition       = maps.anchoredPosition;

        while(time < duration)
        {
            time = Mathf.MoveTowards(time, duration, Time.deltaTime);

            maps.anchoredPosition = Vector3.Lerp(startMapsPosition, targetMapsPosition_In * slidePositionMultiplier, time / duration);
            mainMenu.anchoredPosition = Vector3.Lerp(startMainMenuPosition, targetMainMenuPosition_In * slidePositionMultiplier, time / duration);
            yield return null;
        }

        mapWindow.gameObject.SetActive(true);
        // Clearing the handle lets the guarded buttons start another slide.
        sliderRoutine = null;
    }

    IEnumerator SlideOutRoutine()
    {
        float duration = 0.5f;
        float time = 0.0f;

        Vector3 startMainMenuPosition = mainMenu.anchoredPosition;
        Vector3 startMapsPosition = maps.anchoredPosition;

        while (time < duration)
        {
            time = Mathf.MoveTowards(time, duration, Time.deltaTime);

            maps.anchoredPosition = Vector3.Lerp(startMapsPosition, targetMapsPosition_Out * slidePositionMultiplier, time / duration);
            mainMenu.anchoredPosition = Vector3.Lerp(startMainMenuPosition, targetMainMenuPosition_Out * slidePositionMultiplier, time / duration);
            yield return null;
        }

        sliderRoutine = null;
    }

    /// <summary>
    /// SlideIn and SlideOut do not check sliderRoutine themselves; only their callers do.
    /// </summary>
    public void SlideIn()
    {
        sliderRoutine = StartCoroutine(SlideInRoutine());
    }

    public void SlideOut()
    {
        sliderRoutine = StartCoroutine(SlideOutRoutine());
    }

    public void ShowStarsOverall()
    {
        starsOverall.SetActive(true);
    }

    public void HideStarsOverall()
    {
        starsOverall.SetActive(false);
    }

    public void ShowSettings()
    {
        settings.SetActive(true);
    }

    public void HideSettings()
    {
        settings.SetActive(false);
    }

    public void ShowMainMenu()
    {
        mainMenu.gameObject.SetActive(true);
    }

    public void HideMainMenu()
    {
        mainMenu.gameObject.SetActive(false);
    }


    public void OpenShop()
    {
        HideStarsOverall();
        HideSettings();
        HideMainMenu();

        // Hides the stars, settings and main menu before the shop opens.
        ShopManager.self.Open();
    }

    public void OnAchievementsButtonClicked()
    {
        SocialManager.findSelf.ShowAchievements();
    }

    public void OnLeaderboardsButtonClicked()
    {
        SocialManager.findSelf.ShowLeaderboards();
    }

    public void OnNoAdsButtonClicked()
    {
        // The no-ads popup opens only while that item is still locked.
        if (!GameManager.IsItemUnlocked(PrefsPath.noAdsKey))
            ShopManager.ShowPopup_NoAds();
    }

    public void OnDiamondClicked()
    {
        ShopManager.ShowPopup_OutOfDiamonds();
    }
}
