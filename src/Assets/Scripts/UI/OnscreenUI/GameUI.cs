/*
 * Runs the in-game UI for a level scene. It holds inspector references to widgets and panels, and
 * its button handlers pause, resume, restart, advance or leave the level. It also spawns cutter
 * objects onto the top-most canvas. Awake publishes a static instance, which findSelf finds lazily
 * for other callers. Most scene-leaving handlers share the isLoading flag, so only the first click
 * starts a load. Choosing the next level depends on whether the current game mode is StarsMode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
    /// <summary>
    /// ReturnToGameModesMenu, OnRestartLevelButtonClick, GoToMainMenu and GoToMap set this to true,
    /// and nothing in this class sets it back to false.
    /// </summary>
    private bool isLoading;
    [Header("References")]
    public ObjectsBar objectsBar;
    public ProgressBar progressBar;

    public static GameUI self;
    public RotationSlider rotationSlider;

    public Canvas canvas;
    public Canvas topMostCanvas;
    public TimeWidget timeWidget;

    public Text levelName;
    public CountdownTimer countdownTimer;
    public GameObject hintWidget;
    public GameObject finishedAllLevelsPopup;
    public GameObject hintAvialablePopup;

    public GameObject dangerWoodFire;

    public GameOverEndlessPanel gameOverEndless;
    public GameFinishedScreen_GameOver gameOverStars;

    public GameObject allLevelFinishedXMas;
    public GameObject editorButton;

    /// <summary>
    /// Returns the cached instance, or searches the scene and caches what it finds. It can still
    /// return null when no GameUI exists.
    /// </summary>
    public static GameUI findSelf
    {
        get
        {
            if (self != null)
            {
                return self;
            }
            self = FindObjectOfType<GameUI>();
            return self;
        }
    }

    /// <summary>
    /// The countdown timer is hidden each time this component is enabled, so other code must show
    /// it.
    /// </summary>
    private void OnEnable()
    {
        countdownTimer.gameObject.SetActive(false);
    }


    #region endless

    [Header("Endless")] public EndlessWidgets endlessWidgets;
    public GameObject endlessWidgetsRoot;
    public EndlessDotsBar endlessDotsBar;
    public EndlessPointsBar endlessPointsBar;
    public EndlessTimeLeftBar endlessTimeBar;

    #endregion

    [Header("Panels")] public GameObject pausePanel;

    #region game-finished-screens

    [Header("Game-Finished-Screens")] public GameObject levelCompletedScreen;
    public GameObject levelFailedScreen;


    #endregion


    /// <summary>
    /// Replaces the inspector-assigned references. objectsBar is searched across the whole scene,
    /// while the others are searched only on this object and its children.
    /// </summary>
    private void UpdateReferences()
    {
        progressBar = transform.GetComponentInChildren<ProgressBar>();
        objectsBar = FindObjectOfType<ObjectsBar>();
        rotationSlider = transform.GetComponentInChildren<RotationSlider>();
        canvas = transform.GetComponentInChildren<Canvas>();
    }

    void Awake()
    {
        // Once this object has awakened, findSelf returns this instance without searching.
        self = this;
        UpdateReferences();
    }


    #region --- GAME MENU ACTIONS ---

    public void ReturnToGameModesMenu()
    {
        if (isLoading)
        {
            return;
        }
        MainMenu.SetTargetMapToOpenAfterLoad(MapScreenType.GameModes);
        isLoading = true;
        MainMenuLoadingScreen.LoadMap("01", 1, null);
    }

    public void OnNextLevelButtonClick()
    {
        // Runs when there is no game mode or the mode is not StarsMode. The end of the campaign is
        // the last map of the last game world.
        if (GameManager.findSelf.currentGameMode == null || GameManager.findSelf.currentGameMode.GetType()!=typeof(StarsMode))
        {
            GameWorld lastGameWorld = LevelManager.findSelf.gameWorlds[LevelManager.findSelf.gameWorlds.Count - 1];
            string last = lastGameWorld.maps[lastGameWorld.maps.Count - 1];
            // Levels whose name starts with "xms_" are first checked against the last Christmas
            // map. Reaching that map shows its own popup and returns.
            if (LevelManager.self.loadedLevel.StartsWith("xms_"))
            {
                List<JSONLevel> xmassMaps = LevelManager.findSelf.GetAllXMassMaps();

                if (xmassMaps[xmassMaps.Count - 1].name == LevelManager.self.loadedLevel)
                {
                    allLevelFinishedXMas.gameObject.SetActive(true);
                    return;
                }
            }
            if (last == LevelManager.self.loadedLevel)
            {
                ShowFinishedAllLevelsPopup();
            }
            else
            {
                LevelManager.self.LoadNextLevel();
            }
        }
        else
        {
            List<JSONLevel> collectable = LevelManager.findSelf.GetAllCollectableMaps();
            // FindIndex gives -1 when the loaded level is not in the list. Example with 5 maps:
            // index 2 loads map 3, index 4 shows the popup, and -1 loads map 0. An empty list does
            // nothing.
            int index = collectable.FindIndex(x => x.name == LevelManager.self.loadedLevel);

            if (collectable.Count > 0)
            {
                if (index < collectable.Count - 1)
                {
                    // The try count is reset before the next stars map loads.
                    GameManager.findSelf.ResetLevelTries();
                    GameManager.findSelf.LoadStarsModeMap(collectable[index + 1].name);
                }
                else
                {
                    ShowFinishedAllLevelsPopup();
                }
            }


        }
    }

    public void OnSkipButtonClicked()
    {
        LevelManager.self.SkipCurrentLevel();
    }

    public void SpawnSelectedPrzecinak(Vector2 position)
    {
        // The prefab is picked by the selected cutter index. SetParent with false keeps the
        // prefab's local transform, and then the world position is set to the given point.
        Przecinak przecinak = Instantiate(GameManager.findSelf.przecinaki[GameManager.GetSelectedCutterIndex()]);
        przecinak.transform.SetParent(topMostCanvas.transform, false);
        przecinak.transform.position = position;
    }

    public void SpawnRandomCutter(Vector2 position)
    {
        Przecinak cutter = Instantiate(GameManager.findSelf.GetRandomSelectedCutter());
        cutter.transform.SetParent(topMostCanvas.transform, false);
        cutter.transform.position = position;
    }

    public void OnPrevLevelButtonClick()
    {
        // With build index 3 this loads scene 2. Build indexes 1 and 0 clamp to 1, so scene 0 is
        // never loaded from here.
        int previousBuildIndex = SceneManager.GetActiveScene().buildIndex - 1;

        if (previousBuildIndex < 1)
            previousBuildIndex = 1;

        SceneManager.LoadScene(previousBuildIndex);
    }

    public void OnRestartLevelButtonClick()
    {
        if (isLoading)
        {
            return;
        }

        isLoading = true;
        LevelManager.isRestarting = true;
        GameManager.findSelf.RestartCurrentLevel();
    }

    /// <summary>
    /// Counts unscaled time, so the delay still runs out while the game is paused with a time scale
    /// of zero. The action may be null.
    /// </summary>
    private IEnumerator Invoker(float delay, Action action)
    {
        float time = 0f;
        while (time < delay)
        {
            time += Time.unscaledDeltaTime;
            yield return null;
        }

        if (action != null)
        {
            action();
        }
    }

    private void InvokeDelayed(float delay, Action action)
    {
        StartCoroutine(Invoker(delay, action));
    }

    /// <summary>
    /// The pause state is cleared before scene 0 loads.
    /// </summary>
    private void LoadMainMenu()
    {
        GameManager.self.SetPauseState(false);
        LevelManager.levelToLoad = "1";
        SceneManager.LoadScene(0);
    }

    public void GoToMainMenu()
    {
        if (isLoading)
        {
            return;
        }
        // Unlike GoToMap, this sets no target map and turns off returning to the map.
        MainMenu.returnToMap = false;
        isLoading = true;
        MainMenuLoadingScreen.LoadMap("01", 1, null);

    }
    public void GoToMap()
    {
        if (isLoading)
        {
            return;
        }

        // The target map is the game mode's own return target if a mode is set. Otherwise it is
        // XMass for "xms_" levels, and Classic for everything else. The prefix is checked on
        // levelToLoad, not on loadedLevel.
        if (GameManager.findSelf.currentGameMode!=null)
        {
            MainMenu.SetTargetMapToOpenAfterLoad(GameManager.findSelf.currentGameMode.returnToMainMenuMapTarget);
        }
        else if (LevelManager.levelToLoad.StartsWith("xms_"))
        {
            MainMenu.SetTargetMapToOpenAfterLoad(MapScreenType.XMass);
        }
        else
        {
            MainMenu.SetTargetMapToOpenAfterLoad(MapScreenType.Classic);
        }
       
        isLoading = true;
        MainMenuLoadingScreen.LoadMap("01", 1, null);
    }

    #endregion


    public void OnPauseButtonClick()
    {
        GameManager.self.SetPauseState(true);
        pausePanel.SetActive(true);
    }

    public void OnWatchToSkipButtonClick()
    {
        // Just advances the same way as the next-level button.
        OnNextLevelButtonClick();
    }

    public void OnMusicButtonClicked()
    {
    }

    public void OnSFXButtonClicked()
    {
    }

    public void OnShopButtonClicked(GameObject opener)
    {
        ShopManager.self.Open();
    }

    public void OnResumeButtonClicked()
    {
        GameManager.self.SetPauseState(false);
        pausePanel.SetActive(false);
    }

    IEnumerator Start()
    {
        // Waits one frame before reading parsedLevelName, which lets the other objects' Start
        // methods run first.
        yield return null;
        SetLevelNameText(LevelManager.findSelf.parsedLevelName);
    }

    public void SetLevelNameText(string text)
    {
        levelName.text = text;
    }

    public void OnRewindButtonClicked()
    {
        PlayerController.findSelf.RewindLastMove();
    }

    public void OpenOpenDiamondsShop()
    {
        ShopManager.findSelf.OpenDiamondsShop();
    }

    public void ShowFinishedAllLevelsPopup()
    {
        finishedAllLevelsPopup.SetActive(true);
    }
    public void ShowHintAvialablePopup()
    {
        hintAvialablePopup.SetActive(true);
    }
}
