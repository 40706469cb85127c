/*
 * Runs the level loop of a physics game in which the player drags blocks into place, and stores
 * the player's progress and purchases. Each confirmed block goes into a set; once every block in
 * the objects bar is confirmed, a settle wait runs, then a CountdownTimer, and if that timer ends
 * with nothing dropped the level is won. On a win, ResolveStars computes the rewards, records,
 * unlocks, achievements and leaderboards are updated, and WonCoordinator shows the summary. A drop
 * reported by DropDetector instead cancels the running coroutines and leads to
 * GameOverCoordinator, and an active GameMode can veto or replace parts of this flow. The static
 * helpers keep state in ObscuredPrefs under PrefsPath prefix plus id keys, and Initialize must run
 * first to build the lookup tables and hook the events.
 */
using System.Collections.Generic;

using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using CodeStage.AntiCheat.ObscuredTypes;

using System.Linq;

using UnityEngine.Purchasing;

public class GameManager : PersistentManager<GameManager>
{
    /// <summary>
    /// Static, so it survives scene reloads. GameOverCoordinator increments it on each failure,
    /// ResetLevelTries sets it back to 1, and the LEVEL_FINISHED and HINT_USED analytics events
    /// report it.
    /// </summary>
    public static int currentLevelTries = 1;

    [Header("Sklep")]
    public HintItem hintPack;
    public MapUnlock mapItem;

    public List<Przecinak> przecinaki = new List<Przecinak>();
    /// <summary>
    /// Maps a cutter's name to the cutter and its position in przecinaki. It is filled by
    /// InitializeCuttersDict and read by GetSelectedCutterIndex.
    /// </summary>
    Dictionary<string, KeyValuePair<Przecinak, int>> przecinakiDict = new Dictionary<string, KeyValuePair<Przecinak, int>>();

    public List<MusicItem> musicItems = new List<MusicItem>();
    /// <summary>
    /// The same name to item and index lookup for musicItems, built by InitializeMusicItemsDict.
    /// </summary>
    Dictionary<string, KeyValuePair<MusicItem, int>> musicItemsDict = new Dictionary<string, KeyValuePair<MusicItem, int>>();

    public int masterModeDiamondsCost = 3000;
    public int endlessReviveCost = 50;

    [Header("Win Conditions")]
    public float balanceTimeToWin = 3f;
    public float groupVelocityThreshold = 1f;

    [Header("Misc")]
    public Material svgRendererFixMaterial;

    [Header("Game Modes")]
    public EndlessMode endlessModePrefab;
    public StarsMode starsModePrefab;

    public static System.Action OnGameFinished;

    public GameMode currentGameMode { get; private set; }

    public DropDetector dropDetector;

    /// <summary>
    /// Set only when a win is detected. GameOverCoordinator checks it, so a block falling after the
    /// win does not open the failure screen.
    /// </summary>
    bool won;
    PlayerController playerController;
    bool paused;
    /// <summary>
    /// Counts drops that reached GameOverCoordinator in this level. Any nonzero value makes
    /// OnCountdownFinished ignore the end of the countdown.
    /// </summary>
    int itemsDropped;
    /// <summary>
    /// The first creation in a level, when this is still zero, starts the level timer.
    /// </summary>
    int itemsCreated;
    /// <summary>
    /// Static, so the launch counter rises only once per process even though Initialize can run
    /// again after scene loads.
    /// </summary>
    static bool increasedLaunchCounter;

    /// <summary>
    /// A HashSet, so confirming the same block twice counts it once. Its size against the objects
    /// bar count decides when the countdown starts.
    /// </summary>
    HashSet<DragableObject> itemsConfirmed = new HashSet<DragableObject>();
        
    public void ResetLevelTries()
    {
        currentLevelTries = 1;
    }

    /// <summary>
    /// Clears the per-level counters and flags. Initialize calls it, so a new level starts with no
    /// drops, no creations and no confirmations.
    /// </summary>
    void ResetVariables()
    {
        itemsDropped = 0;
        itemsCreated = 0;
        won = false;
        paused = false;

        itemsConfirmed.Clear();
    }

    /// <summary>
    /// Cube root of the one-based level index, so rewards grow slowly with progress. For example,
    /// level 8 gives 8^0.33333, about 2.0, and level 27 gives about 3.0.
    /// </summary>
    float PrizeMultiplier(int levelIndex)
    {
        return Mathf.Pow(levelIndex, 0.33333f);
    }

    /// <summary>
    /// Computes the stars for this run, the diamonds to award and how to split them across the star
    /// slots shown on the summary, and stores a new star record. newStars is negative when this run
    /// scored below the stored record.
    /// </summary>
    int[] ResolveStars(out bool newRecord, out int newStars, out int newDiamonds, out bool wasZeroStars)
    {
        //Current level stars record
        int levelStarsRecord = GetLevelStarsRecord(LevelManager.self.loadedLevel);

        int starsCount = 0;

        // A game mode supplies its own star count, which may be zero. The default path takes it
        // from the level timer and clamps it to at least 1, so without a mode wasZeroStars is
        // never true.
        if (currentGameMode != null)
        {
            starsCount = currentGameMode.GetStarsReward();
            starsCount = Mathf.Clamp(starsCount, 0, 3);
        }
        else
        {
            starsCount = TimeManager.findSelf.GetCurrentStarsCount();
            starsCount = Mathf.Clamp(starsCount, 1, 3);
        }

        wasZeroStars = starsCount == 0;

        // GetLevelIndex is zero-based, and the +1 keeps the multiplier above zero for the first
        // level.
        int levelIndex = LevelManager.findSelf.GetLevelIndex(LevelManager.levelToLoad) + 1;

        float prizeMultiplier = PrizeMultiplier(levelIndex);

        int diamondsSummaryPreviousBest = 0;
        // Both amounts scale the table entry for a star count by the multiplier. If
        // diamondsForStars[1] were 30 and the multiplier 2.0, two stars would be worth 60. A
        // record of 0 counts as 0 diamonds.
        if (levelStarsRecord > 0)
            diamondsSummaryPreviousBest = Mathf.FloorToInt(LevelManager.findSelf.diamondsForStars[levelStarsRecord - 1] * prizeMultiplier);

        int diamondsSummaryCurrent = 0;
        if (starsCount > 0)
            diamondsSummaryCurrent = Mathf.FloorToInt(LevelManager.findSelf.diamondsForStars[starsCount - 1] * prizeMultiplier);

        // A game mode overrides both table-based amounts with its own reward per star count.
        if (currentGameMode != null)
        {
            diamondsSummaryCurrent = currentGameMode.GetDiamondsReward(starsCount);
            diamondsSummaryPreviousBest = currentGameMode.GetDiamondsReward(levelStarsRecord);
        }

        int newDiamondsCount = 0;

        // Only the improvement over the best earlier result is paid. For example, current 60
        // against best 40 pays 20. Replaying without improving pays a third, rounded up, so 60
        // against 60 pays 20.
        if (diamondsSummaryCurrent > diamondsSummaryPreviousBest)
        {
            newDiamondsCount = diamondsSummaryCurrent - diamondsSummaryPreviousBest;
        }
        else
        {
            newDiamondsCount = Mathf.CeilToInt(diamondsSummaryCurrent / 3f);
        }

        if (currentGameMode != null)
        {
            newDiamondsCount += currentGameMode.GetDiamondsRewardBonus();
        }

        int[] stars = new int[starsCount];
        int sum = 0;

        if (starsCount > 0)
        {
            // Integer division spreads the total evenly, and the remainder goes to the last slot.
            // For example, 20 diamonds over 3 stars gives 6, 6 and 8, so the slots always add up
            // to newDiamondsCount.
            for (int i = 0; i < starsCount; i++)
            {
                stars[i] = newDiamondsCount / starsCount;
                sum += stars[i];
            }

            if (stars.Length > 0)
            {
                if (sum < newDiamondsCount)
                {
                    stars[stars.Length - 1] += (newDiamondsCount - sum);
                }
            }
        }
        else
        {
            // With zero stars the whole amount goes in a single slot, so the summary still has one
            // entry to show.
            stars = new int[] { newDiamondsCount };
            sum = newDiamondsCount;
        }

        // The record is written only when it rises. SetLevelStarsRecord also marks the cached
        // total star count for recalculation.
        newRecord = starsCount > levelStarsRecord;

        if (newRecord)
        {
            GameManager.SetLevelStarsRecord(LevelManager.self.loadedLevel, starsCount);
        }

        newStars = starsCount - levelStarsRecord;
        newDiamonds = newDiamondsCount;

        return stars;
    }
    /// <summary>
    /// Unlocks every locked world whose requiredStars is met by the total stars. It passes updateUI
    /// as false, so menu regions are not refreshed here, while the first map of each world is still
    /// unlocked and cloud-saved.
    /// </summary>
    public void UnlockValidWorlds()
    {
        int totalStars = GetTotalStarsCount();

        foreach (var item in LevelManager.findSelf.gameWorlds)
        {
            if (IsWorldUnlocked(item.id) == false)
            {
                if (totalStars >= item.requiredStars)
                {
                    UnlockWorld(item.id, true, false, true);
                }
            }
        }
    }

    /// <summary>
    /// The CountdownTimer calls this, through the hook set in Initialize, when its count ends. It
    /// does nothing if any block has dropped during the level.
    /// </summary>
    void OnCountdownFinished()
    {
        //WIN CONDITION

        if (itemsDropped == 0)
        {
            won = true;

            // Freezes every 2D body in the scene by zeroing its motion and making it kinematic, so
            // nothing can fall while the win is being processed and photographed.
            var rigidbodies = FindObjectsOfType<Rigidbody2D>();
            foreach (var rbd in rigidbodies)
            {
                rbd.angularVelocity = 0;
                rbd.velocity = Vector2.zero;
                rbd.bodyType = RigidbodyType2D.Kinematic;
            }

            if (currentGameMode != null)
            {
                // A game mode can veto the standard win by returning false. The bodies are already
                // frozen and won is already true at this point.
                if (currentGameMode.OnCountdownFinished() == false)
                {
                    return;
                }
            }

            bool newRecord;
            int newStars;
            int newDiamonds;
            bool wasZeroStars;

            // The returned array holds one diamond amount per star slot. Each amount is added
            // separately, and WonCoordinator passes the same array to the summary screen.
            var diamondsData = ResolveStars(out newRecord, out newStars, out newDiamonds, out wasZeroStars);

            //reward player
            foreach (var item in diamondsData)
            {
                AddDiamonds(item, true);
            }

            int levelIndex = LevelManager.findSelf.GetLevelIndex(LevelManager.levelToLoad);

            // Read before SetLevelFinished, so it holds whether the level had been finished before
            // this win. The analytics event further down fires only when it is false, that is, on
            // the first completion.
            bool firstLevelTime = IsLevelFinished(LevelManager.levelToLoad);

            SetLevelFinished(LevelManager.levelToLoad);

            UnlockValidWorlds();

            // GetLevelIndex is zero-based, so this is the index of the level that follows the one
            // just won.
            int nextMapIndex = (levelIndex + 1);
            print("nextMapIndex: " + nextMapIndex);

            LevelManager.findSelf.UnlockMapIfPossible(nextMapIndex);

            if (currentGameMode == null)
            {
                foreach (var item in LevelManager.self.gameWorlds)
                {
                    // Only classic play grants world achievements, and only when the won level is
                    // the last map of a world. The loop stops at the first such world.
                    if (item.maps[item.maps.Count - 1] == LevelManager.levelToLoad)
                    {
                        string achievementCode = "<ACHIEVEMENT_ID_WORLD_01>"; //default

                        // Takes the characters after the first five of the world id as an integer.
                        // int.Parse throws if they are not digits, and numbers outside 1 to 11
                        // keep the default code.
                        switch (int.Parse(item.id.Substring(5)))
                        {
                            case 1:
                                achievementCode = "<ACHIEVEMENT_ID_WORLD_01>";
                                break;
                            case 2:
                                achievementCode = "<ACHIEVEMENT_ID_WORLD_02>";
                                break;
                            case 3:
                                achievementCode = "<ACHIEVEMENT_ID_WORLD_03>";
                                break;
                            case 4:
                                achievementCode = "<ACHIEVEMENT_ID_WORLD_04>";
                                break;
                            case 5:
                                achievementCode = "<ACHIEVEMENT_ID_WORLD_05>";
                                break;
                            case 6:
                                achievementCode = "<ACHIEVEMENT_ID_WORLD_06>";
                                break;
                            case 7:
                                achievementCode = "<ACHIEVEMENT_ID_WORLD_07>";
                                break;
                            case 8:
                                achievementCode = "<ACHIEVEMENT_ID_WORLD_08>";
                                break;
                            case 9:
                                achievementCode = "<ACHIEVEMENT_ID_WORLD_09>";
                                break;
                            case 10:
                                achievementCode = "<ACHIEVEMENT_ID_WORLD_10>";
                                break;
                            case 11:
                                achievementCode = "<ACHIEVEMENT_ID_WORLD_11>";
                                break;
                            default:
                                break;
                        }

                        SocialManager.findSelf.UnlockAchievement(achievementCode);

                        break;
                    }
                }
            }

            // For levels with the xms_ prefix, the achievement is granted once every map in that
            // set is finished, this one included, since it was marked finished above.
            if (LevelManager.findSelf.loadedLevel.StartsWith("xms_"))
            {
                var allXMassMaps = LevelManager.findSelf.GetAllXMassMaps();
                bool allXMassFinished = true;

                foreach (var item in allXMassMaps)
                {
                    if (IsLevelFinished(item.name) == false)
                    {
                        allXMassFinished = false;
                        break;
                    }
                }

                if (allXMassFinished)
                {
                    SocialManager.findSelf.UnlockAchievement("<ACHIEVEMENT_ID_XMASS>");
                }

            }

            //submit score to leaderboards...
            SocialManager.findSelf.SubmitLeaderboardScore_Levels();
            SocialManager.findSelf.SubmitLeaderboardScore_Stars();

            if (!firstLevelTime)
            {
                string eventName = "LEVEL_FINISHED";

                var analyticsData = new Dictionary<string, object> {
                { "levelID", LevelManager.levelToLoad },
                { "time" , TimeManager.findSelf.timeElapsed },
                { "tries" , currentLevelTries }
            };

                UnityEngine.Analytics.Analytics.CustomEvent(eventName, analyticsData);
            }


            // The summary is shown by a coroutine, so it can wait before taking the photo.
            // StopAllCoroutines elsewhere would also cancel it.
            StartCoroutine(WonCoordinator(diamondsData, newRecord, newStars, newDiamonds, wasZeroStars));
        }
    }

    IEnumerator WonCoordinator(int[] diamondsData, bool newRecord, int newStars, int newDiamonds, bool wasZeroStars = false)
    {
        // WaitForSeconds uses scaled time, so this delay does not pass while the game is paused.
        yield return new WaitForSeconds(1);

        GameUI.findSelf.countdownTimer.gameObject.SetActive(false);

        // The bounds start at the first collider's position with zero size, and then grow over
        // every collider tagged Dropable or Stand, giving the area the photo frames.
        var colliders = FindObjectsOfType<Collider2D>();
        Bounds bounds = new Bounds(colliders[0].transform.position, Vector3.zero);
        foreach (var item in colliders)
        {
            if (item.tag == "Dropable" || item.tag == "Stand")
            {
                bounds.Encapsulate(item.bounds);
            }
        }

        Vector2 size = bounds.extents;

        float padding = 1.0f;

        // The snapshot radius is the length of the extents plus the padding. For example, extents
        // of (3, 4) give 5 + 1 = 6. Low-end devices or a disabled option skip the photo but still
        // get the summary.
        if (IsScreenshotEnabled())
        {
            var photo = CameraManager.screenshotCapturer.TakeSnapshot(bounds.center, size.magnitude + padding);
            var completedScreen = GameUI.self.levelCompletedScreen.GetComponent<GameFinishedScreen_WellDone>();
            completedScreen.SetPolaroidPhoto(photo);
        }

        GameUI.self.levelCompletedScreen.GetComponent<GameFinishedScreen_WellDone>().InitializeSummaryData(diamondsData, newRecord, newStars, newDiamonds, wasZeroStars);
        GameUI.self.levelCompletedScreen.SetActive(true);
    }

    void InitializeCuttersDict()
    {
        // Indexes match the list order at the time of the call. Dictionary.Add throws if two
        // cutters share a name.
        przecinakiDict.Clear();

        for (int i = 0; i < przecinaki.Count; i++)
        {
            var p = przecinaki[i];
            przecinakiDict.Add(p.name, new KeyValuePair<Przecinak, int>(p, i));
        }
    }

    /// <summary>
    /// Builds musicItemsDict the same way as the cutter table. Duplicate item names make Add throw.
    /// </summary>
    void InitializeMusicItemsDict()
    {
        musicItemsDict.Clear();

        for (int i = 0; i < musicItems.Count; i++)
        {
            var p = musicItems[i];
            musicItemsDict.Add(p.name, new KeyValuePair<MusicItem, int>(p, i));
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Sorts both shop lists by ascending diamond cost, so index 0 is the cheapest item. Index
        // 0 is used as the starter item and as the fallback selection.
        przecinaki.Sort((Przecinak x, Przecinak y) => 
        {
            return x.shopDiamondsCost.CompareTo(y.shopDiamondsCost);
        }
        );

        musicItems.Sort((MusicItem x, MusicItem y) =>
        {
            return x.shopDiamondsCost.CompareTo(y.shopDiamondsCost);
        }
        );
    }

    /// <summary>
    /// Holds the version stored by the previous launch. didVersionChange compares it with the
    /// running version.
    /// </summary>
    static string previousVersion = string.Empty;

    public static bool didVersionChange
    {
        get
        {
            return previousVersion != Application.version;
        }
    }

    public override void Initialize()
    {
        base.Initialize();

        // The stored version is read before it is overwritten, otherwise didVersionChange could
        // never be true.
        previousVersion = ObscuredPrefs.GetString(PrefsPath.applicationVersion);
        ObscuredPrefs.SetString(PrefsPath.applicationVersion, Application.version);

        print("Application version " + Application.version);

        InitializeCuttersDict();
        InitializeMusicItemsDict();

        // These unlocks run on every Initialize and just rewrite the same flags. Each one still
        // triggers a cloud save through UnlockLevel or UnlockWorld.
        UnlockWorld(LevelManager.findSelf.gameWorlds[0].id);
        UnlockLevel("sm_00");
        UnlockLevel("mm_01");
        UnlockLevel("xms_01");

        UnlockValidWorlds();

        // On a fresh install the counter is seeded at 1, and the increment below comes after this
        // check, so the starter pack is given during the first launch.
        int gamesCount = GetGameLaunchedTimesCount();

        if (gamesCount == 1)
        {
            //starter pack
            print("FIRST GAME RUN INITIALIZATION");

            UnlockItem(przecinaki[0].shopID);
            SetItemSelected(przecinaki[0].shopID, true);

            UnlockItem(musicItems[0].shopID);
            SetItemSelected(musicItems[0].shopID, true);

            SetHintsCount(1);

            // Schedules the special offer by total launch count, one launch past the shop's
            // interval.
            SetSpecialOfferNextTime(ShopManager.findSelf.specialOfferInterval + 1);

            ObscuredPrefs.Save();
        }

        if (IsLevelFinished("64"))
        {
            UnlockLevel("65");
        }

        // Increments the stored launch count once per process. Later Initialize calls in the same
        // session skip it.
        if (!increasedLaunchCounter)
        {
            //Zapisujemy ile razy gra zostal wlaczona
            IncreaseGameLaunchedTimesCount();
            increasedLaunchCounter = true;
        }

        print("Game launched " + GetGameLaunchedTimesCount() + " times");


        // Routes the end of the countdown to the win check. countdownCollision is cleared so a
        // collision from the previous level cannot cut the next wait short.
        CountdownTimer.OnFinished = OnCountdownFinished;
        countdownCollision = false;

        // Cancels any countdown, win or game-over coroutine left from the previous level, then
        // restarts the time-in-game tracker, which runs for the whole session.
        StopAllCoroutines();

        StartCoroutine(TimeInGameUpdater());

        ResetVariables();

        // Subscribes only while no controller is cached, which prevents duplicate handlers.
        // OnDisable removes these subscriptions.
        if (playerController == null)
        {
            playerController = FindObjectOfType<PlayerController>();
            playerController.OnNewObjectConfirmed += OnNewObjectConfirmed;           
            playerController.OnObjectReturned += OnObjectReturned;
        }

        // Removing before adding keeps exactly one subscription to these static events, however
        // many times Initialize runs.
        UIOnDragInstantiate<DragableObject>.OnObjectCreated -= OnNewObjectCreated;
        UIOnDragInstantiate<DragableObject>.OnObjectCreated += OnNewObjectCreated;

        DragableObject.OnCollisionEnter -= OnDragableCollision;
        DragableObject.OnCollisionEnter += OnDragableCollision;

        Application.targetFrameRate = 60;
        // Captures the normal physics step and time scale, which SetPauseState restores on
        // unpause.
        defaultFixedDeltaTime = Time.fixedDeltaTime;
        defaultTimeScale = Time.timeScale;

        dropDetector = FindObjectOfType<DropDetector>();

        if (dropDetector)
        {
            dropDetector.OnItemDropped -= ItemDropped;
            dropDetector.OnItemDropped += ItemDropped;
        }
    }

    /// <summary>
    /// Finds the DropDetector again and re-hooks ItemDropped with the same remove-then-add pattern,
    /// for when the scene's detector changes after Initialize.
    /// </summary>
    public void UpdateGroundDetectorReference()
    {
        dropDetector = FindObjectOfType<DropDetector>();

        if (dropDetector)
        {
            dropDetector.OnItemDropped -= ItemDropped;
            dropDetector.OnItemDropped += ItemDropped;
        }
    }

    void OnNewObjectCreated(DragableObject dragable, UIOnDragInstantiate<DragableObject> creator)
    {
        if (itemsCreated == 0)
        {
            // The level timer starts when the first block is taken from the bar, not when the
            // level loads.
            TimeManager.self.StartCounting();
        }

        SoundManager.PlayRandomSoundVariation("03_select_from_top_bar", 1, 4);

        itemsCreated++;
    }

    void OnNewObjectConfirmed(DragableObject dragable)
    {
        // The block's bar handle is hidden once it is confirmed. A game mode that disables the
        // default logic keeps the confirmation but takes over the progress bar and the countdown.
        itemsConfirmed.Add(dragable); //dodajemy element na liste zeby poczekac az beda wszystkie
        dragable.uiHandle.gameObject.SetActive(false);

        if (currentGameMode != null)
        {
            if (currentGameMode.useDefaultItemConfirmedLogic == false)
            {
                return;
            }
        }

        //update progress bar...
        GameUI.self.progressBar.SetValue(((float)itemsConfirmed.Count / GameUI.self.objectsBar.GetObjectsCount() * 100.0f), false);

        // Equality is required, so the countdown starts exactly when the last block in the bar is
        // confirmed.
        if (itemsConfirmed.Count == GameUI.self.objectsBar.GetObjectsCount())
        {
            //if we confirmed all blocks, start the countdown
            StartCoroutine(Countdown());

            if (GameUI.findSelf.hintWidget)
                GameUI.findSelf.hintWidget.SetActive(false);

            if (LevelManager.findSelf.hintContent)
            {
                LevelManager.findSelf.hintContent.gameObject.SetActive(false);
            }

            // Remembered so that OnDragableCollision can tell when this last block lands, which
            // ends the settle wait in Countdown early.
            lastConfirmedObject = dragable;

            countdownCollision = false;

            TimeManager.self.StopCounting();
        }
        else
        {
            //ustawic kolor tla na kolor klocka ktory zostal dodany!
            CameraColorChanger.self.ChangeColor(dragable.myColor);
        }
    }

    //a block taken back (rewind) is no longer confirmed
    void OnObjectReturned(DragableObject dragable)
    {
        // Only a block that was confirmed changes the state. StopAllCoroutines cancels a running
        // Countdown and WonCoordinator, so the time tracker has to be started again.
        if (itemsConfirmed.Remove(dragable))
        {
            GameUI.self.progressBar.SetValue(((float)itemsConfirmed.Count / GameUI.self.objectsBar.GetObjectsCount() * 100.0f), false);

            //the countdown stops, as when an item drops
            StopAllCoroutines();
            StartCoroutine(TimeInGameUpdater());
            GameUI.findSelf.countdownTimer.gameObject.SetActive(false);
        }
    }

    DragableObject lastConfirmedObject;

    bool countdownCollision;

    /// <summary>
    /// Called for collisions of any dragable. Only the last confirmed block sets the flag that
    /// Countdown polls.
    /// </summary>
    void OnDragableCollision(DragableObject dragable)
    {
        if (lastConfirmedObject == dragable)
        {
            countdownCollision = true;
        }
    }

    /// <summary>
    /// Removes the instance-bound handlers and restores normal time, so a disabled manager does not
    /// leave the game frozen.
    /// </summary>
    void OnDisable()
    {
        if (playerController)
        {
            playerController.OnNewObjectConfirmed -= OnNewObjectConfirmed;
            playerController.OnObjectReturned -= OnObjectReturned;
        }

        DragableObject.OnCollisionEnter -= OnDragableCollision;

        SetPauseState(false);
    }

    /// <summary>
    /// Reloads the active scene by build index. Which level appears next depends on LevelManager
    /// state read after the load.
    /// </summary>
    public void GoToNextlevel()
    {
        var loadedLevelName = LevelManager.self.loadedLevel;

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

    }

    float defaultFixedDeltaTime;
    float defaultTimeScale;

    /// <summary>
    /// Pausing sets both the time scale and the physics step to zero. Unpausing restores the values
    /// captured in Initialize, with the step restored before the scale.
    /// </summary>
    public void SetPauseState(bool state)
    {
        if (state)
        {
            Time.timeScale = 0;
            Time.fixedDeltaTime = 0;
        }
        else
        {
            Time.fixedDeltaTime = defaultFixedDeltaTime;
            Time.timeScale = defaultTimeScale;
        }

        paused = state;
    }

    public static bool IsMasterModeUnlocked()
    {
        return ObscuredPrefs.GetBool(PrefsPath.masterModeUnlocked, false);
    }

    public static void UnlockMasterMode()
    {
        ObscuredPrefs.SetBool(PrefsPath.masterModeUnlocked, true);
    }

    public static int GetEndlessModeTopBlocks()
    {
        return ObscuredPrefs.GetInt(PrefsPath.endlessModeTopBlocks, 0);
    }

    public static void SetEndlessModeTopBlocks(int count)
    {
        ObscuredPrefs.SetInt(PrefsPath.endlessModeTopBlocks, count);
    }

    public void TogglePause()
    {
        SetPauseState(!paused);
    }

    /// <summary>
    /// Destroys each DragableObject component, leaving their GameObjects in place, and records the
    /// drop so a later countdown end cannot count as a win.
    /// </summary>
    IEnumerator GameOverCoordinator(GameObject otherGO)
    {
        var dragables = FindObjectsOfType<DragableObject>();
        foreach (var item in dragables)
        {
            Destroy(item);
        }

        itemsDropped += 1;

        // When the level is already won, the drop is counted but no analytics, retry increment or
        // failure screen follow.
        if (!won)
        {
            string eventName = "GAME_OVER";

            var analyticsData = new Dictionary<string, object> {
                { "levelID", LevelManager.levelToLoad },
                { "time" , TimeManager.findSelf.timeElapsed }
                };

            UnityEngine.Analytics.Analytics.CustomEvent(eventName, analyticsData);
            currentLevelTries++;

            // The delay uses scaled time, so the failure screen does not appear while the game is
            // paused.
            yield return new WaitForSeconds(1);

            GameUI.self.levelFailedScreen.SetActive(true);
        }
    }

    /// <summary>
    /// DropDetector calls this when a collider reaches it. The block that is dropped, other than
    /// the one currently held, explodes and has its SVG renderers hidden.
    /// </summary>
    void ItemDropped(Collider2D other)
    {
        GameObject otherGO = other.gameObject;
        GameObject hack = null;

        if (playerController.GetCurrentDragableObject() != null)
        {
            hack = playerController.GetCurrentDragableObject().gameObject;
        }

        if (otherGO != hack) //This is first correction. there is a case of we spawn a block above the flying one, and for some reason we could spawn one. What it does is to stop it from being hit and disappear.
        {
            var colorToCube = otherGO.GetComponent<ColorToCube>();
            colorToCube.Explode();

            SVGImporter.SVGRenderer[] svgRenderers = otherGO.transform.GetComponentsInChildren<SVGImporter.SVGRenderer>();
            foreach (var item in svgRenderers)
            {
                item.enabled = false;
            }
        }

        // Turning the collider into a trigger stops it from colliding with anything else. This
        // happens for every reported collider, the held one included.
        other.isTrigger = true;

        SoundManager.PlayRandomSoundVariation("10_damage_blocks", 1, 3);

        // A game mode that disables the default drop logic keeps the visual and sound effects but
        // gets no game over and no timer stop from here.
        if (currentGameMode != null)
        {
            if (currentGameMode.useDefaultItemDroppedLogic == false)
            {
                return;
            }
        }

        // For any block other than the held one: cancel the countdown and other coroutines,
        // restart time tracking, hide the timer and hint, restore the hint renderers, and start
        // the game-over sequence.
        if (otherGO != hack)
        {
            StopAllCoroutines();

            StartCoroutine(TimeInGameUpdater());

            GameUI.findSelf.countdownTimer.gameObject.SetActive(false);

            if (GameUI.findSelf.hintWidget)
                GameUI.findSelf.hintWidget.SetActive(false);

            if (LevelManager.findSelf.hintContent)
            {
                LevelManager.findSelf.hintContent.RestoreRenderersState();
                LevelManager.findSelf.hintContent.gameObject.SetActive(false);
            }

            StartCoroutine(GameOverCoordinator(otherGO));
        }

        TimeManager.self.StopCounting();
        GameUI.findSelf.countdownTimer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits up to three seconds of scaled time, or until the last confirmed block collides, then
    /// another half second, and then starts the visible CountdownTimer, whose end calls
    /// OnCountdownFinished.
    /// </summary>
    IEnumerator Countdown()
    {
        float timeOut = 3;
        float curTime = 0;

        while ((countdownCollision == false) && (curTime < timeOut))
        {
            curTime += Time.deltaTime;
            yield return null;
        }

        // Cleared so that the next countdown begins its wait without a collision already flagged.
        countdownCollision = false;

        yield return new WaitForSeconds(0.5f);

        GameUI.findSelf.countdownTimer.transform.parent.gameObject.SetActive(true);
        GameUI.findSelf.countdownTimer.gameObject.SetActive(true); 
        // The timer is given the current rigidbody group each time, since the group can change
        // between countdowns.
        GameUI.findSelf.countdownTimer.rbdGroup = PlayerController.findSelf.rigidbodyGroup; //because of endless revive...
        GameUI.findSelf.countdownTimer.StartCounting();
    }

    /// <summary>
    /// Stores achievement unlocks locally under one key per achievement id.
    /// IsAchievementUnlockedLocal treats only the value 1 as unlocked.
    /// </summary>
    public static void SetAchievementUnlockedLocal(string achievementID)
    {
        ObscuredPrefs.SetInt(PrefsPath.achievementUnlocked + achievementID, 1);
    }

    public static bool IsAchievementUnlockedLocal(string achievementID)
    {
        return ObscuredPrefs.GetInt(PrefsPath.achievementUnlocked + achievementID, 0) == 1;
    }

    public static void SetSpecialOfferNextTime(int totalRunsCount)
    {
        ObscuredPrefs.SetInt(PrefsPath.showSpecialOfferNextTime, totalRunsCount);
    }

    /// <summary>
    /// Returns -1 when no launch count has been scheduled.
    /// </summary>
    public static int GetSpecialOfferNextTime()
    {
        return ObscuredPrefs.GetInt(PrefsPath.showSpecialOfferNextTime, -1);
    }

    public static void SetScreenshotEnabled(bool enabled)
    {
        ObscuredPrefs.SetInt(PrefsPath.optionsScreenshot, enabled ? 1 : 0);
    }

    /// <summary>
    /// Low-end devices always report false without touching prefs. Otherwise a missing setting is
    /// stored as enabled, so screenshots are on by default.
    /// </summary>
    public static bool IsScreenshotEnabled()
    {
        if (IsLowEndDevice())
            return false;

        if (ObscuredPrefs.HasKey(PrefsPath.optionsScreenshot) == false)
        {
            ObscuredPrefs.SetInt(PrefsPath.optionsScreenshot, 1);
        }

        return ObscuredPrefs.GetInt(PrefsPath.optionsScreenshot) == 1;
    }

    /// <summary>
    /// Sets the world flag, and optionally unlocks the world's first map through UnlockLevel. That
    /// call passes unlockWorld as false, so it does not call back into this method.
    /// </summary>
    public static void UnlockWorld(string worldID, bool unlockFirstMap = true, bool updateUI = true, bool updateCloudData = true)
    {
        ObscuredPrefs.SetInt(PrefsPath.worldUnlocked + worldID, 1);

        var world = LevelManager.GetGameWorld(worldID);

        if (unlockFirstMap)
        {
            //unlock first map in this world
            UnlockLevel(world.maps[0]);
        }

        if (updateCloudData)
            CloudManager.SavePlayerDataToCloud(false);

        // The UI is refreshed only in the MainMenu scene, where MapsRegion objects exist to
        // rebuild their map lists.
        if (updateUI)
        {
            if (SceneManager.GetActiveScene().name == "MainMenu")
            {
                var worldsRegions = FindObjectsOfType<MapsRegion>();

                foreach (var item in worldsRegions)
                {
                    item.InitializeMaps();
                }
            }
        }
    }

    /// <summary>
    /// Reading a missing key writes 0 first, so this getter also creates the pref.
    /// </summary>
    public static bool IsWorldUnlocked(string worldName)
    {
        bool result = false;

        if (ObscuredPrefs.HasKey(PrefsPath.worldUnlocked + worldName) == false)
        {
            ObscuredPrefs.SetInt(PrefsPath.worldUnlocked + worldName, 0);
        }

        result = ObscuredPrefs.GetInt(PrefsPath.worldUnlocked + worldName) == 1;
        return result;
    }

    public static bool IsMainMenuLoaded()
    {
        return SceneManager.GetActiveScene().name == "MainMenu";
    }

    /// <summary>
    /// Records the no-ads purchase as an unlocked item, closes the shop popups and, when in the
    /// menu, rebuilds the menus so ad-related UI reflects it.
    /// </summary>
    public static void UnlockNoAds()
    {
        print("UnlockNoAds");

        ShopManager.CloseAllPopups();
        UnlockItem(PrefsPath.noAdsKey);

        ShopManager.findSelf.removeAllAdsPopup.gameObject.SetActive(false);

        if (IsMainMenuLoaded())
        {
            MainMenu.findSelf.Initialize();
            MenusManager.findSelf.Initialize();
        }
    }
    public static bool IsNoAdsEnabled()
    {
        return IsItemUnlocked(PrefsPath.noAdsKey);
    }

    /// <summary>
    /// Unlocks each level and world with UI refresh, world cascade and per-call cloud saves turned
    /// off, then refreshes the menus and cloud-saves once at the end.
    /// </summary>
    public static void UnlockAllLevels()
    {
        UnlockItem(PrefsPath.allLevelsKey);
        ShopManager.CloseAllPopups();

        var allLevels = LevelManager.GetAllLevels();

        foreach (var item in allLevels)
        {
            UnlockLevel(item.name, false, false, false);
        }

        //odblokowanie swiatow

        foreach (var item in LevelManager.findSelf.gameWorlds)
        {
            UnlockWorld(item.id, false, false, false);
        }

        if (IsMainMenuLoaded())
        {
            var menuWorldsControllers = FindObjectsOfType<MapsRegion>();
            foreach (var item in menuWorldsControllers)
            {
                item.InitializeMaps();
            }

            MenusManager.findSelf.Initialize();
            MapsManager.findSelf.Initialize();
        }

        CloudManager.SavePlayerDataToCloud(false);

        ShopManager.findSelf.unlockAllLevelsPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Marks the bundle key and every cutter as unlocked. UnlockItem saves prefs and cloud data
    /// once per item, then the shop is rebuilt.
    /// </summary>
    public static void UnlockAllCutters()
    {
        print("Unlocking All Cutters");

        UnlockItem(PrefsPath.allCuttersKey);

        foreach (var item in GameManager.self.przecinaki)
        {
            UnlockItem(item.shopID);
        }

        ShopManager.findSelf.unlockAllCuttersPopup.gameObject.SetActive(false);
        ShopManager.findSelf.Initialize();
    }

    public static void UnlockAllMusic()
    {
        print("Unlocking all music");

        UnlockItem(PrefsPath.allMusicKey);

        foreach (var item in GameManager.self.musicItems)
        {
            UnlockItem(item.shopID);
        }

        ShopManager.findSelf.unlockAllMusicPopup.gameObject.SetActive(false);
        ShopManager.findSelf.Initialize();
    }

    public static void UnlockAllStuff()
    {
        UnlockAllCutters();
        UnlockAllMusic();

        ShopManager.CloseAllPopups();
    }

    /// <summary>
    /// The special offer grants all four purchases in turn, each with its own prefs and cloud
    /// saves.
    /// </summary>
    public static void UnlockSpecialOffer()
    {
        print("UnlockSpecialOffer");

        UnlockNoAds();
        UnlockAllCutters();
        UnlockAllMusic();
        UnlockAllLevels();

        ShopManager.CloseAllPopups();
    }

    //Hint 

    public static int GetHintsCount()
    {
        return ObscuredPrefs.GetInt(PrefsPath.hintsCount, 0);
    }

    public static void SetHintsCount(int count)
    {
        ObscuredPrefs.SetInt(PrefsPath.hintsCount, count);
    }

    /// <summary>
    /// Spends hints only when enough are stored. On failure it returns false with nothing changed,
    /// and the analytics event and cloud save happen only on success.
    /// </summary>
    public static bool RemoveHint(int count)
    {
        int hints = GetHintsCount();

        if (hints >= count)
        {
            string eventName = "HINT_USED";

            var analyticsData = new Dictionary<string, object> {
                { "levelID", LevelManager.levelToLoad },
                { "time" , TimeManager.findSelf.timeElapsed },
                { "tries" , currentLevelTries }
                };

            UnityEngine.Analytics.Analytics.CustomEvent(eventName, analyticsData);

            SetHintsCount(hints - count);

            CloudManager.SaveHintsCount();
            return true;
        }

        return false;
    }
    /// <summary>
    /// Adds without any upper limit and cloud-saves the new count.
    /// </summary>
    public static void AddHints(int count)
    {
        int hints = GetHintsCount();
        SetHintsCount(hints + count);
        CloudManager.SaveHintsCount();
    }

    /// <summary>
    /// A missing counter is seeded as 1, so the first launch reads 1 before
    /// IncreaseGameLaunchedTimesCount runs.
    /// </summary>
    public static int GetGameLaunchedTimesCount()
    {
        int result = 0;

        if (ObscuredPrefs.HasKey(PrefsPath.timesGameWasLaunched) == false)
        {
            ObscuredPrefs.SetInt(PrefsPath.timesGameWasLaunched, 1);
        }

        result = ObscuredPrefs.GetInt(PrefsPath.timesGameWasLaunched);

        return result;
    }

    public static void IncreaseGameLaunchedTimesCount()
    {
        int times = GetGameLaunchedTimesCount();
        ObscuredPrefs.SetInt(PrefsPath.timesGameWasLaunched, times + 1);
    }

    //ITEMS

    public static bool IsItemUnlocked(string id)
    {
        string key = PrefsPath.itemUnlocked + id;
        int def = 0;

        // Any nonzero value counts as unlocked. IsItemSelected, in contrast, requires exactly 1.
        bool unlocked = ObscuredPrefs.GetInt(key, def) != 0;

        return unlocked;
    }

    /// <summary>
    /// Saves prefs to disk at once and then pushes player data to the cloud, so each unlock is
    /// persisted immediately.
    /// </summary>
    public static void UnlockItem(string id)
    {
        string key = PrefsPath.itemUnlocked + id;

        ObscuredPrefs.SetInt(key, 1);
        ObscuredPrefs.Save();
        CloudManager.SavePlayerDataToCloud(false);
    }

    public static bool IsItemSelected(string id)
    {
        string key = PrefsPath.selectedItem + id;

        if (ObscuredPrefs.HasKey(key) == false)
        {
            ObscuredPrefs.SetInt(key, 0); //unselected
        }

        return ObscuredPrefs.GetInt(key) == 1;
    }

    /// <summary>
    /// Writes the flag only, with no disk save, so it is persisted when prefs are next saved.
    /// </summary>
    public static void SetItemSelected(string id, bool state)
    {
        string key = PrefsPath.selectedItem + id;

        ObscuredPrefs.SetInt(key, state ? 1 : 0);
    }

    public static void UnselectAllMusicItems()
    {
        foreach (var item in GameManager.findSelf.musicItems)
        {
            SetItemSelected(item.shopID, false);
        }
    }
    public static void UnselectAllCutters()
    {
        foreach (var item in GameManager.findSelf.przecinaki)
        {
            SetItemSelected(item.shopID, false);
        }
    }

    /// <summary>
    /// With no stored choice, the first cutter's name is stored as the default. The returned value
    /// is a name, which GetSelectedCutterIndex looks up in przecinakiDict.
    /// </summary>
    public static string GetSelectedCutterID()
    {
        if (ObscuredPrefs.HasKey(PrefsPath.cutterSelected) == false)
        {
            ObscuredPrefs.SetString(PrefsPath.cutterSelected, GameManager.self.przecinaki[0].name);
        }

        return ObscuredPrefs.GetString(PrefsPath.cutterSelected);
    }

    /// <summary>
    /// Falls back to index 0, the cheapest cutter after the Awake sort, when the stored name is not
    /// in the table.
    /// </summary>
    public static int GetSelectedCutterIndex()
    {
        string name = GetSelectedCutterID();

        if (GameManager.self.przecinakiDict.ContainsKey(name))
        {
            return GameManager.self.przecinakiDict[name].Value;
        }

        return 0;
    }

    public static void SetSelectedCutterID(string id)
    {
        ObscuredPrefs.SetString(PrefsPath.cutterSelected, id);
    }


    //MUSIC

    public static string GetSelectedMusicID()
    {
        if (ObscuredPrefs.HasKey(PrefsPath.musicSelected) == false)
        {
            ObscuredPrefs.SetString(PrefsPath.musicSelected, string.Empty);
        }

        return ObscuredPrefs.GetString(PrefsPath.musicSelected);
    }

    public static void SetSelectedMusicID(string id)
    {
        ObscuredPrefs.SetString(PrefsPath.musicSelected, id);
    }

    public static bool IsPrefsFlagSet(string id)
    {
        return ObscuredPrefs.GetInt(id, 0) == 1;
    }

    public static void SetPrefsFlag(string id, bool state)
    {
        ObscuredPrefs.SetInt(id, state ? 1 : 0);
    }

    /// <summary>
    /// Levels never completed read as 0 stars.
    /// </summary>
    public static int GetLevelStarsRecord(string name)
    {
        return ObscuredPrefs.GetInt(PrefsPath.starsRecord + name, 0);
    }

    public static void SetLevelStarsRecord(string name, int record)
    {
        ObscuredPrefs.SetInt(PrefsPath.starsRecord + name, record);
        MarkRecalculateStars();
    }

    public static void SetLevelTimeRecord(string name, float record)
    {
        ObscuredPrefs.SetFloat(PrefsPath.timeRecord + name, record);
    }

    public static float GetLevelTimeRecord(string name)
    {
        string key = PrefsPath.timeRecord + name;

        if (ObscuredPrefs.HasKey(key) == false)
        {
            ObscuredPrefs.SetFloat(key, 0);
        }

        return ObscuredPrefs.GetFloat(key);
    }

    /// <summary>
    /// Starts true, so the first GetTotalStarsCount call computes the total.
    /// </summary>
    static bool shouldRecalculateStars = true;

    public static void MarkRecalculateStars()
    {
        shouldRecalculateStars = true;
    }

    static int lastStarsCount = 0;

    /// <summary>
    /// Returns a cached sum of the per-level star records. The cache is rebuilt after
    /// MarkRecalculateStars, which SetLevelStarsRecord and UnlockLevel call.
    /// </summary>
    public static int GetTotalStarsCount()
    {
        if (shouldRecalculateStars)
        {
            Debug.Log("recalculating stars");

            var allLevels = LevelManager.findSelf.jsonlevels;

            // While the level list is still empty the flag stays set, so a later call recomputes
            // the total once the levels are loaded.
            shouldRecalculateStars = allLevels.Count == 0;

            int starCount = 0;

            foreach (var item in allLevels)
            {
                starCount += GetLevelStarsRecord(item.name);
            }

            lastStarsCount = starCount;
            return starCount;
        }
        else
        {
            return lastStarsCount;
        }
    }

    public static int GetTotalFinishedLevelsCount()
    {
        var allLevels = LevelManager.findSelf.jsonlevels;

        int count = 0;

        foreach (var item in allLevels)
        {
            if (IsLevelFinished(item.name))
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Counts every map listed in every world. A map listed in two worlds is counted twice.
    /// </summary>
    public static int GetLevelCount_Classic()
    {
        var allWorlds = LevelManager.findSelf.gameWorlds;

        int count = 0;

        foreach (var item in allWorlds)
        {
            count += item.maps.Count;
        }

        return count;
    }

    public static int GetTotalFinishedLevelsCount_Classic()
    {
        var allWorlds = LevelManager.findSelf.gameWorlds;
        int count = 0;

        foreach (var item in allWorlds)
        {
            foreach (var level in item.maps)
            {
                if (IsLevelFinished(level))
                    count++;
            }
        }

        return count;
    }

    public static int GetLevelCount_Master()
    {
        var all = LevelManager.findSelf.GetAllMasterModeMaps();

        return all.Count;
    }

    public static int GetTotalFinishedLevelsCount_Master()
    {
        var allMaps = LevelManager.findSelf.GetAllMasterModeMaps();

        int count = 0;

        foreach (var item in allMaps)
        {
            if (IsLevelFinished(item.name))
                count++;
        }

        return count;
    }


    public static int GetLevelCount_Stars()
    {
        var all = LevelManager.findSelf.GetAllCollectableMaps();

        return all.Count;
    }

    public static int GetTotalFinishedLevelsCount_Stars()
    {
        var allMaps = LevelManager.findSelf.GetAllCollectableMaps();

        int count = 0;

        foreach (var item in allMaps)
        {
            if (IsLevelFinished(item.name))
                count++;
        }

        return count;
    }

    public static int GetTotalFinishedLevelsCount_XMass()
    {
        var allMaps = LevelManager.findSelf.GetAllXMassMaps();

        int count = 0;

        foreach (var item in allMaps)
        {
            if (IsLevelFinished(item.name))
                count++;
        }

        return count;
    }

    public static int GetLevelCount_XMass()
    {
        var all = LevelManager.findSelf.GetAllXMassMaps();

        return all.Count;
    }

    public static int GetEndlessModeTopWave()
    {
        return ObscuredPrefs.GetInt(PrefsPath.endlessModeTopWave, 0);
    }

    public static void SetEndlessModeTopWave(int count)
    {
        ObscuredPrefs.SetInt(PrefsPath.endlessModeTopWave, count);
    }

    public static float GetEndlessModeTopTime()
    {
        return ObscuredPrefs.GetFloat(PrefsPath.endlessModeTime, 0);
    }

    public static void SetEndlessModeTime(float time)
    {
        ObscuredPrefs.SetFloat(PrefsPath.endlessModeTime, time);
    }

    /// <summary>
    /// Only the value 1 counts as finished, and reading does not create the key.
    /// </summary>
    public static bool IsLevelFinished(string name)
    {
        string key = PrefsPath.levelFinished + name;

        return ObscuredPrefs.GetInt(key, 0) == 1;
    }

    public static void SetLevelFinished(string name)
    {
        string key = PrefsPath.levelFinished + name;

        ObscuredPrefs.SetInt(key, 1);
    }

    /// <summary>
    /// Reading a missing key writes 0 first, so checking a level also creates its pref.
    /// </summary>
    public static bool IsLevelUnlocked(string name)
    {
        string key = PrefsPath.levelUnlocked + name;

        if (ObscuredPrefs.HasKey(key) == false)
        {
            ObscuredPrefs.SetInt(key, 0);
        }

        return ObscuredPrefs.GetInt(key) == 1;
    }

    /// <summary>
    /// With unlockWorld set, the map's world is unlocked too. That call always cloud-saves, even
    /// when updateCloudData is false.
    /// </summary>
    public static void UnlockLevel(string name, bool unlockWorld = true, bool updateUI = true, bool updateCloudData = true)
    {
        MarkRecalculateStars();

        string key = PrefsPath.levelUnlocked + name;

        if (unlockWorld)
        {
            var world = LevelManager.FindGameWorldByMapName(name);

            if (world != null)
            {
                UnlockWorld(world.id, false, updateUI, true);
            }
        }

        ObscuredPrefs.SetInt(key, 1);

        if (updateCloudData)
            CloudManager.SavePlayerDataToCloud(false);
    }

    /// <summary>
    /// Writes only the level flag. The world flag and the cloud data are left as they are.
    /// </summary>
    public static void LockLevel(string name)
    {
        string key = PrefsPath.levelUnlocked + name;

        ObscuredPrefs.SetInt(key, 0);
    }

    public static int GetDiamondsCount()
    {
        return ObscuredPrefs.GetInt(PrefsPath.diamondsCount, 0);
    }

    /// <summary>
    /// Every change to the diamond count is saved to disk at once.
    /// </summary>
    public static void SetDiamondsCount(int count)
    {
        ObscuredPrefs.SetInt(PrefsPath.diamondsCount, count);
        ObscuredPrefs.Save();
    }

    public static void AddDiamonds(int count, bool saveCloudData = true)
    {
        int diamonds = GetDiamondsCount();
        SetDiamondsCount(diamonds + count);

        if (saveCloudData)
            CloudManager.SaveDiamondsCount();
    }

    /// <summary>
    /// Spends diamonds only when the balance covers the cost. Otherwise it returns false with the
    /// balance unchanged.
    /// </summary>
    public static bool RemoveDiamonds(int count)
    {
        int diamonds = GetDiamondsCount();

        if (diamonds >= count)
        {
            SetDiamondsCount(diamonds - count);

            CloudManager.SaveDiamondsCount();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Picks uniformly among the selected cutters. Random.Range with integers excludes the upper
    /// bound, so every index is valid, and with none selected the first cutter is used.
    /// </summary>
    public Przecinak GetRandomSelectedCutter()
    {
        var selectedCutters = new List<Przecinak>();

        foreach (var item in przecinaki)
        {
            if (IsItemSelected(item.shopID))
            {
                selectedCutters.Add(item);
            }
        }

        if (selectedCutters.Count == 0)
        {
            return przecinaki[0];
        }
        else
        {
            return selectedCutters[Random.Range(0, selectedCutters.Count)];
        }
    }

    /// <summary>
    /// Uses the same selection rule as GetRandomSelectedCutter, applied to music items.
    /// </summary>
    public MusicItem GetRandomSelectedMusicItem()
    {
        var selectedItems = new List<MusicItem>();

        foreach (var item in musicItems)
        {
            if (IsItemSelected(item.shopID))
            {
                selectedItems.Add(item);
            }
        }

        if (selectedItems.Count == 0)
        {
            return musicItems[0];
        }
        else
        {
            return selectedItems[Random.Range(0, selectedItems.Count)];
        }
    }

    public System.Action<float> OnTimeSpentInGameUpdate;

    /// <summary>
    /// Adds the elapsed amount to the stored total. Listeners receive the new total before it is
    /// written to prefs.
    /// </summary>
    void UpdateTimeSpent(float time)
    {
        float totalSeconds = ObscuredPrefs.GetFloat(PrefsPath.timeInGameTotal, 0);
        float updated = totalSeconds + time;

        if (OnTimeSpentInGameUpdate != null)
        {
            OnTimeSpentInGameUpdate(updated);
        }

        ObscuredPrefs.SetFloat(PrefsPath.timeInGameTotal, updated);
    }

    [Header("Other")]
    public float timeSpentInGameUpdateInterval = 1.0f;
    public string facebookProfileURL = "https://www.facebook.com/examplepage/";

    /// <summary>
    /// Uses unscaled time, so play time keeps accumulating while the game is paused. Each tick adds
    /// exactly the interval and discards any overshoot from the last frame.
    /// </summary>
    IEnumerator TimeInGameUpdater()
    {
        float t = timeSpentInGameUpdateInterval;

        while (true)
        {
            while (t > 0)
            {
                t -= Time.unscaledDeltaTime;
                yield return null;
            }

            UpdateTimeSpent(timeSpentInGameUpdateInterval);
            t = timeSpentInGameUpdateInterval;
        }
    }


    public float GetTotalTimeInGame()
    {
        return ObscuredPrefs.GetFloat(PrefsPath.timeInGameTotal, 0);
    }

    #region Restart level

    /// <summary>
    /// Classic levels reload with no mode callback. Stars and endless modes reload through their
    /// own loaders, which recreate the mode, and any other mode type is left unhandled.
    /// </summary>
    public void RestartCurrentLevel()
    {
        if (currentGameMode == null)
        {
            MainMenuLoadingScreen.LoadMap(LevelManager.levelToLoad, 2, null);
            return;
        }

        if (currentGameMode is StarsMode)
        {
            LoadStarsModeMap(LevelManager.levelToLoad);
        }
        else if (currentGameMode is EndlessMode)
        {
            LoadEndlessModeMap();
        }
    }

    #endregion

    /// <summary>
    /// Destroys the old mode object at once, so the two never coexist, then calls Initialize before
    /// Begin on the new one.
    /// </summary>
    public void StartGameMode(GameMode mode)
    {
        if (currentGameMode != null)
        {
            DestroyImmediate(currentGameMode.gameObject);
        }

        currentGameMode = Instantiate(mode);
        currentGameMode.Initialize();
        currentGameMode.Begin();
    }

    public void LoadStarsModeMap(string mapName)
    {
        print("loading stars mode map");

        MainMenuLoadingScreen.LoadMap(mapName, 2, InitializeStarsMode);
    }


    /// <summary>
    /// Runs as the load callback after the map loads. Renaming to the prefab's name drops the
    /// "(Clone)" suffix that Instantiate adds.
    /// </summary>
    void InitializeStarsMode()
    {
        if (currentGameMode != null)
        {
            DestroyImmediate(currentGameMode.gameObject);
        }

        currentGameMode = Instantiate(starsModePrefab);
        currentGameMode.name = starsModePrefab.name;

        currentGameMode.Initialize();
        currentGameMode.Begin();
    }

    public void LoadEndlessModeMap()
    {
        print("loading master mode map");

        MainMenuLoadingScreen.LoadMap("__ENDLESS", 2, InitializeEndless);
    }

    /// <summary>
    /// Load callback for the endless scene. It replaces any current mode with a fresh endless
    /// instance, in the same order as the stars mode.
    /// </summary>
    void InitializeEndless()
    {
        if (currentGameMode != null)
        {
            DestroyImmediate(currentGameMode.gameObject);
        }

        currentGameMode = Instantiate(endlessModePrefab);
        currentGameMode.name = endlessModePrefab.name;

        currentGameMode.Initialize();
        currentGameMode.Begin();
    }

    public static bool IsLowEndDevice()
    {
        // systemMemorySize is in megabytes, so devices with less than 768 MB count as low-end.
        return SystemInfo.systemMemorySize < 768;
    }
}
