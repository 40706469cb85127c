/*
 * Runs an endless stacking mode in which blocks dragged from a bar are confirmed onto a stack.
 * Each confirmed block scores points that shrink the longer it is held. After three confirmed
 * blocks, physics is allowed to settle, the blocks are frozen and recoloured, and the whole stack
 * slides down so play continues on top. Initialize must run before Begin, because it picks the
 * starting set that Begin's bar filling and wave setup read. The first item reaching the drop
 * detector ends the run, with a single revive offer before the game-over screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class EndlessMode : GameMode {
    [Header("Options")]
    public int maxDragablesPerWaveCount = 5;
    public int usableDragablesPerWaveCount = 3;
    public float groundLevelOffest = 1.5f;
    public float groupVelocityThreshold = 1.0f;
    public float groupAngularVelocityThreshold = 5.0f;
    public int minimuPointsToContinue = 10;
    public int maxRoundObjects = 1;
    public float timeToShowDragHint = 5.0f;

    [Header("References")]
    public List<GameObject> destroyers = new List<GameObject>();
    public List<GameObject> stands = new List<GameObject>();
    public List<EndlessModeSet> sets = new List<EndlessModeSet>();
    public AnimationCurve easing = AnimationCurve.EaseInOut(0, 0, 1, 1);

    public Rigidbody2DGroup rbd2DGroup;
    public float animationDuration = 1.0f;

    [Header("Points"), SerializeField]
    public int minPointsForBlock = 1;
    public int maxPointsForBlock = 3;
    public float timeForBlock = 5.0f;

    [Header("Animations"), SerializeField]
    public Material frozenBlocksMaterial;

    /// <summary>
    /// Blocks confirmed in the current wave; they are frozen and recoloured at the wave's end, then
    /// the list is cleared.
    /// </summary>
    List<DragableObject> confirmedDragables = new List<DragableObject>();
    /// <summary>
    /// Every transform in the stack, pre-placed stands and confirmed blocks, moved down as one
    /// during wave transitions and culled once off-screen.
    /// </summary>
    HashSet<Transform> activeObjects = new HashSet<Transform>();
    DropDetector dropDetector;
    /// <summary>
    /// While positive, bar entries are drawn only from non-round shapes; starting at 8 means the
    /// first eight entries are never round.
    /// </summary>
    int nextAvialableRoundObject = 8;
    EndlessModeSet currentSet;
    int currentWave = 1;
    PlayerController playerControler;
    float hintCountdown;

    /// <summary>
    /// Component types stripped from a block when it is frozen, which takes its Rigidbody2D out of
    /// the simulation.
    /// </summary>
    Type[] componentsToRemove =
    {
        typeof(AnimationScale),
        typeof(Rigidbody2D),
        typeof(ColorToCube),
        typeof(ColorToCubeColorOverride)
    };

    /// <summary>
    /// Substances a non-glass bar entry may be reassigned to at random; glass entries keep their
    /// substance.
    /// </summary>
    List<SubstanceType> validSubstances = new List<SubstanceType> {
        SubstanceType.Fire,
        SubstanceType.Glass,
        SubstanceType.Metal,
        SubstanceType.Wood
    };

    /// <summary>
    /// Uses integer division: wave 2 gives (2+1)/2 = 1, times 2 = 2; wave 3 gives (2+2)/2 = 2,
    /// times 3 = 6; waves below 2 give 0.
    /// </summary>
    int GetPrizeForWave(int wave)
    {
        if (wave < 2)
        {
            return 0;
        }

        int startingStack = 1;
        int addPerWave = 1;

        return ((2 * startingStack + (wave - 1) * addPerWave) / 2) * wave;
    }
    
    /// <summary>
    /// Hides level-mode widgets and the pause panel's map button, shows the endless widgets, and
    /// starts the dots bar full at maxPointsForBlock.
    /// </summary>
    void InitializeUIEelements()
    {
        GameUI.findSelf.hintWidget.SetActive(false);
        GameUI.findSelf.timeWidget.starsRoot.gameObject.SetActive(false);
        GameUI.findSelf.hintAvialablePopup.SetActive(false);
        GameUI.findSelf.countdownTimer.gameObject.SetActive(false);
        GameUI.findSelf.timeWidget.gameObject.SetActive(false);
        GameUI.findSelf.pausePanel.transform.Find("ButtonsLayout/Button_Map").gameObject.SetActive(false);
        GameUI.findSelf.levelName.gameObject.SetActive(false);

        EndlessWidgets endlessWidgets = GameUI.findSelf.endlessWidgets;

        // set dots
        endlessWidgets.dotsBar.SetMaxDots(maxPointsForBlock);
        endlessWidgets.dotsBar.SetCurrentActiveDots(maxPointsForBlock);

        // The info text stays visible only until the stored best exceeds 15.
        if(GameManager.GetEndlessModeTopBlocks() > 15)
        {
            endlessWidgets.infoText.gameObject.SetActive(false);
        }

        GameUI.findSelf.endlessWidgetsRoot.SetActive(true);
        GameUI.findSelf.endlessPointsBar.SetValue(0);
    }

    public override void Initialize()
    {
        print("Initializing "+GetType());
        currentSet = sets.GetRandomElement();
        currentSet.InitializeDragablesGroups();
        hintCountdown = timeToShowDragHint;

        dropDetector = FindObjectOfType<DropDetector>();

        if (dropDetector)
        {
            // Removing before adding keeps a repeated Initialize from subscribing ItemDropped
            // twice.
            dropDetector.OnItemDropped -= ItemDropped;
            dropDetector.OnItemDropped += ItemDropped;
        }

        // The controller is looked up and subscribed only once per component lifetime; OnDestroy
        // removes these handlers.
        if(playerControler==null)
        { 
            playerControler = FindObjectOfType<PlayerController>();
            playerControler.OnNewObjectConfirmed += OnNewObjectConfirmed;
            playerControler.OnObjectStartedReturning += OnStartedReturning;
        }

        // These are static events, so OnDestroy must unsubscribe them or they would keep calling
        // into this component after it is destroyed.
        UIOnDragInstantiate<DragableObject>.OnObjectCreated += OnNewObjectCreated;
        DragableObject.OnCollisionEnter += ItemCollided;
        InitializeUIEelements();

        InstantiateRandomStand();
        // Scene objects tagged "Stand" join activeObjects so they slide down with the stack; the
        // stand instantiated above is included only if its prefab carries that tag.
        var preplacedStands = GameObject.FindGameObjectsWithTag("Stand");
        foreach(var stand in preplacedStands)
        {
            activeObjects.Add(stand.transform);
        }

        currentPoints = 0;
        StartCoroutine(HandDragHintHandler());
    }

    /// <summary>
    /// Loops every frame. The drag hint shows only after hintCountdown has run out while no block
    /// is held and the wave is 3 or lower; otherwise it is hidden. StopAllCoroutines ends this
    /// loop, so RevivePlayer starts it again.
    /// </summary>
    IEnumerator HandDragHintHandler()
    {
        while(true)
        {
            if(hintCountdown < 0)
            {
                if (!hasActiveBlock && currentWave <= 3)
                {
                    if(!GameUI.findSelf.endlessWidgets.dragAndDropHint.activeInHierarchy)
                    {
                        GameUI.findSelf.endlessWidgets.dragAndDropHint.SetActive(true);
                    }
                }
                else
                {
                    if (GameUI.findSelf.endlessWidgets.dragAndDropHint.activeInHierarchy)
                    {
                        GameUI.findSelf.endlessWidgets.dragAndDropHint.SetActive(false);
                    }
                    
                }
            }
            else
            {
                if (GameUI.findSelf.endlessWidgets.dragAndDropHint.activeInHierarchy)
                {
                    GameUI.findSelf.endlessWidgets.dragAndDropHint.SetActive(false);
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// True from a block's creation from the bar until it is confirmed or starts returning; only
    /// then does Update advance blockActiveTime.
    /// </summary>
    bool hasActiveBlock = false;

    /// <summary>
    /// A block returned without confirmation resets the hold timer and refills the dots, so the
    /// next block starts at full points.
    /// </summary>
    void OnStartedReturning(DragableObject dragable)
    {
        hasActiveBlock = false;
        blockActiveTime = 0.0f;
        GameUI.findSelf.endlessDotsBar.SetCurrentActiveDots(maxPointsForBlock);
    }

    void OnNewObjectCreated(DragableObject dragable, UIOnDragInstantiate<DragableObject> creator)
    {
        hintCountdown = timeToShowDragHint;
        hasActiveBlock = true;
        blockActiveTime = 0.0f;
    }

    void OnDestroy()
    {
        if (playerControler)
        {
            playerControler.OnObjectStartedReturning -= OnStartedReturning;
            playerControler.OnNewObjectConfirmed -= OnNewObjectConfirmed;
        }
        DragableObject.OnCollisionEnter -= ItemCollided;
        UIOnDragInstantiate<DragableObject>.OnObjectCreated -= OnNewObjectCreated;
    }

    int confirmedBlocks = 0;
    int confirmedBlocksThisWave = 0;
    int currentPoints = 0;
    /// <summary>
    /// Stored best read at Begin, before OnNewObjectConfirmed can overwrite it during play, so the
    /// game-over screen can tell whether this run beat it.
    /// </summary>
    int bestBefore = 0;
    float blockActiveTime = 0.0f;

    /// <summary>
    /// Fills the bar with usableDragablesPerWaveCount entries, then sets up wave 1, which already
    /// switches to a connected set.
    /// </summary>
    public override void Begin()
    {
        print("Beggining " + GetType());

        bestBefore = GameManager.GetEndlessModeTopBlocks();
        FillObjectsBar();
        InitializeNextWave();
    }

    /// <summary>
    /// StopAllCoroutines also ends the calling GameOverCoordinator and the hint loop, so the hint
    /// loop is restarted. The stack moves down at once, without waiting for movement to settle.
    /// </summary>
    void RevivePlayer()
    {
        failed = false;
        StopAllCoroutines();
        StartCoroutine(NextWaveCoordinator(true,true));
        StartCoroutine(HandDragHintHandler());
        TimeManager.self.ResumeCounting();
    }

    bool failed = false;
    bool usedRevive = false;
    bool waitingForReviveResult = false;
    bool reviveResult;

    int GetCurrentDiamondsPrize()
    {
        // Integer division, so 14 points give 4 diamonds.
        return currentPoints / 3;
    }
     
    /// <summary>
    /// Waits a second, then offers one revive per run when points exceed minimuPointsToContinue (11
    /// or more with the default 10). The popup callback records the answer, and the loop polls each
    /// frame until it arrives. Declining, or not being offered, pays out diamonds, logs a GAME_OVER
    /// event and opens the game-over screen, flagged as a new best when points beat bestBefore.
    /// </summary>
    IEnumerator GameOverCoordinator()
    {
        yield return new WaitForSeconds(1.0f);
        reviveResult = false;
        if(!usedRevive && currentPoints > minimuPointsToContinue)
        {
            waitingForReviveResult = true;
            usedRevive = true;
            ShopManager.findSelf.endlessRevivePopup.Open(currentPoints, GameManager.GetEndlessModeTopBlocks(), (bool x) => {
                waitingForReviveResult = false;
                reviveResult = x;
            });
        }
        else
        {
            waitingForReviveResult = false;
        }

        while(waitingForReviveResult)
        {
            yield return null;
        }

        if(reviveResult)
        {
            RevivePlayer();
        }
        else
        {
            int addDiamonds = GetCurrentDiamondsPrize();
            GameManager.AddDiamonds(addDiamonds, true);

            Analytics.CustomEvent("GAME_OVER", new Dictionary<string, object>() {
                { "levelID", "ENDLESS_"+currentWave },
                { "time", TimeManager.findSelf.timeElapsed }
            });

            GameUI.findSelf.gameOverEndless.Open(TimeManager.findSelf.timeElapsed, currentPoints, bestBefore, addDiamonds,"LvL "+currentWave, bestBefore < currentPoints);
        }
    }

    void ItemDropped(Collider2D item)
    {
        // The failed flag lets only the first drop per life start game over.
        if (failed)
            return;

        failed = true;
        // Stops any running wave transition and the hint loop before game over begins.
        StopAllCoroutines();

        // The fallen item leaves the stack set and the physics group, so later bounds and settle
        // checks ignore it.
        activeObjects.Remove(item.transform);
        rbd2DGroup.Remove(item.GetComponent<Rigidbody2D>());

        SocialManager.findSelf.SubmitLeaderboardScore_Endless();
        TimeManager.self.StopCounting();
        StartCoroutine(GameOverCoordinator());
    }

    void ItemCollided(DragableObject item)
    {
    }

    /// <summary>
    /// Returns 3 for every level, so each wave ends after three confirmed blocks.
    /// </summary>
    int GetDragablesCountForWave(int level)
    {
        return 3;
    }

    /// <summary>
    /// Loses one point per full timeForBlock seconds held, never below 1: with the defaults, 12 s
    /// gives floor(12/5) = 2, so 3 - 2 = 1 point; 4 s gives 3.
    /// </summary>
    int GetPointsForCurrentBlock()
    {
        // remove points every 5s
        var removeAmount = Mathf.FloorToInt(blockActiveTime / timeForBlock);
        return Mathf.Clamp(maxPointsForBlock-removeAmount,1, maxPointsForBlock);
    }

    /// <summary>
    /// Draws from notRoundDragables while the counter is positive, otherwise from the full list. A
    /// round draw resets the counter to maxDragablesPerWaveCount / maxRoundObjects (5 with
    /// defaults); any other draw decrements it. The substance is set before InitializeColors and
    /// Initialize are called on the copy.
    /// </summary>
    void AddRandomElementToObjectsBar()
    {
        ObjectUIHandle toInstantiate = null;

        if (nextAvialableRoundObject > 0)
        {
            toInstantiate = currentSet.notRoundDragables.GetRandomElement();
        }
        else
        {
            toInstantiate = currentSet.dragables.GetRandomElement();
        }

        var instance = Instantiate(toInstantiate);
        if(instance.substance != SubstanceType.Glass)
        {
            instance.substance = validSubstances.GetRandomElement();
        }
        instance.GetComponent<UIOnDragInstantiateDragableObject>().InitializeColors();
        instance.Initialize();
        GameUI.findSelf.objectsBar.Add(instance.gameObject);

        if(toInstantiate.isRound)
        {
            nextAvialableRoundObject = maxDragablesPerWaveCount / maxRoundObjects;
        }
        else
        {
            nextAvialableRoundObject--;
        }
    }

    void FillObjectsBar()
    {
        for(int i=0; i<usableDragablesPerWaveCount;++i)
        {
            AddRandomElementToObjectsBar();
        }
    }

    /// <summary>
    /// Resets the hold timer, updates the level label and moves to a random connected set, whose
    /// not-round list GetRandomConnectedSet rebuilds.
    /// </summary>
    void InitializeNextWave()
    {
        blockActiveTime = 0.0f;
        GameUI.findSelf.endlessWidgets.levelBar.SetText("LVL " + currentWave);
        currentSet = currentSet.GetRandomConnectedSet();
        confirmedBlocksThisWave = 0;
    }

    void RemoveLeftoverUIHandles()
    {
        GameUI.findSelf.objectsBar.Clear();
    }

    /// <summary>
    /// Gives a purely vertical offset that brings the stack's top down to groundLevelOffest above
    /// the drop detector, and always at least one unit down. With the top at y=4 and the detector
    /// at y=-3, the dead level is -1.5 and the offset -5.5. A top at y=-2 gives +0.5, which is
    /// clamped to -1.
    /// </summary>
    Vector3 GetDeltaFromBounds(Bounds bounds)
    {
        var max = bounds.max;
        var deadLevelPos = dropDetector.transform.position + new Vector3(0, groundLevelOffest, 0);
        var delta = max - deadLevelPos;
        delta.x = 0;
        delta.z = 0;
        delta.y *= -1.0f;
        delta.y = Mathf.Clamp(delta.y, float.MinValue, -1.0f);
        return delta;
    }

    void InstantiateRandomStand()
    {
        var toInstantiate = stands[UnityEngine.Random.Range(0, stands.Count)];
        Instantiate(toInstantiate);
    }

    /// <summary>
    /// Destroys stack objects whose collider top is below the main camera's view. They are gathered
    /// into a separate set first, because removing from activeObjects while enumerating it would
    /// throw.
    /// </summary>
    void ClearNotVisibleObjects()
    {
        var list = new HashSet<Transform>();
        foreach (var obj in activeObjects)
        {
            var collider = obj.GetComponent<Collider2D>();
            var bounds = collider.bounds;

            if (Camera.main.WorldToViewportPoint(bounds.max).y < 0.0f)
                list.Add(obj);
        }

        foreach (var itr in list)
        {
            activeObjects.Remove(itr);
            DestroyImmediate(itr.gameObject);
        }
    }

    /// <summary>
    /// Works on a copy of the frozen material so the shared asset is untouched; all items share
    /// that copy. The shader's "intensity" follows the easing curve over duration, and MoveTowards
    /// caps time so the last step evaluates the curve at exactly 1.
    /// </summary>
    IEnumerator FreezeAndChangeColors(float duration, List<DragableObject> items)
    {
        var mat = Instantiate(frozenBlocksMaterial);

        foreach (var item in items)
        {
            // Stripping the components first keeps physics from acting on the block while it
            // recolours and slides.
            FreezeDragable(item);
            
            item.svgRenderer.transparentMaterial = mat;
        }

        var time = 0.0f;
        while (time < duration)
        {
            time = Mathf.MoveTowards(time, duration, Time.deltaTime);
            mat.SetFloat("intensity", easing.Evaluate(time / duration));

            yield return null;
        }
    }

    /// <summary>
    /// Start and end positions are stored in enumeration order and matched by index on every step,
    /// so the set must not change while this runs. Steps advance on fixed updates, keeping them in
    /// step with physics.
    /// </summary>
    IEnumerator Translate(float duration, Vector3 delta, HashSet<Transform> items)
    {
        var time = 0.0f;
        var startPositions = new List<Vector3>(items.Count);
        var endPositions = new List<Vector3>(items.Count);

        foreach (var obj in items)
        {
            startPositions.Add(obj.position);
            endPositions.Add(obj.position + delta);
        }

        while (time < duration)
        {
            time = Mathf.MoveTowards(time, duration, Time.deltaTime);
            var index = 0;
            foreach (var obj in items)
            {
                obj.transform.position = Vector3.Lerp(startPositions[index], endPositions[index], easing.Evaluate(time / duration));
                index++;
            }

            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator WaitForEndOfMovement()
    {
        // Polls each frame until the group's highest linear and angular velocities are both at or
        // below their thresholds.
        while (rbd2DGroup.GetMaxVelocity() > groupVelocityThreshold || rbd2DGroup.GetMaxAngularVelocity() > groupAngularVelocityThreshold)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Disables every bar handle so nothing can be dragged during a wave transition;
    /// UnblockUIHandles re-enables them.
    /// </summary>
    void BlockUIHandles()
    {
        var handles = GameUI.findSelf.objectsBar.GetComponentsInChildren<UIOnDragInstantiateDragableObject>();
        foreach (var h in handles)
        {
            h.DisableInteraction();
        }
    }

    void UnblockUIHandles()
    {
        var handles = GameUI.findSelf.objectsBar.GetComponentsInChildren<UIOnDragInstantiateDragableObject>();
        foreach (var h in handles)
        {
            h.EnableInteraction();
        }
    }

    /// <summary>
    /// Unless skipWaiting is set, waits a second and then for the group to settle before measuring.
    /// The slide and recolour run together over animationDuration, and off-screen objects are
    /// culled only after both finish.
    /// </summary>
    IEnumerator NextWaveCoordinator(bool moveObjects, bool skipWaiting = false)
    {
        BlockUIHandles();
        
        if (!skipWaiting)
        {
            yield return new WaitForSeconds(1.0f);
            yield return StartCoroutine(WaitForEndOfMovement());
        }

        // With an empty activeObjects this yields zero-size bounds at the origin.
        var bounds = GetObjectsCombinedBounds(activeObjects);
        var delta = GetDeltaFromBounds(bounds);

        if (moveObjects)
        {
            var translate = StartCoroutine(Translate(animationDuration, delta, activeObjects));

            yield return StartCoroutine(FreezeAndChangeColors(animationDuration, confirmedDragables));
            yield return translate;
            ClearNotVisibleObjects();
        }

        // Destroys only the DragableObject components; the frozen game objects stay in
        // activeObjects as part of the stack.
        for (var i = 0; i < confirmedDragables.Count; ++i)
            DestroyImmediate(confirmedDragables[i]);

        confirmedDragables.Clear();
        // Emptied so the next wave's settle check covers only its own blocks.
        rbd2DGroup.Clear();

        currentWave++;
        
        InitializeNextWave();
        UnblockUIHandles();
    }

    /// <summary>
    /// Scores the block by how long it was held and saves a new stored best at once, with elapsed
    /// time and a leaderboard submit. A replacement entry is added to the bar. Once the wave list
    /// reaches the per-wave count, the next wave number is recorded and the transition starts.
    /// </summary>
    void OnNewObjectConfirmed(DragableObject dragable)
    {
        hintCountdown = timeToShowDragHint;
        confirmedBlocks++;
        currentPoints += GetPointsForCurrentBlock();

        hasActiveBlock = false;
        AddRandomElementToObjectsBar();

        GameUI.findSelf.endlessPointsBar.SetValue(currentPoints);
        
        if(GameManager.GetEndlessModeTopBlocks() < currentPoints)
        {
            GameManager.SetEndlessModeTopBlocks(currentPoints);
            GameManager.SetEndlessModeTime(TimeManager.findSelf.timeElapsed);
            SocialManager.findSelf.SubmitLeaderboardScore_Endless();
        }

        confirmedBlocksThisWave++;

        confirmedDragables.Add(dragable);
        dragable.GetBounds();
        rbd2DGroup.Add(dragable.rbd2D);

        activeObjects.Add(dragable.transform);

        if (confirmedDragables.Count >= GetDragablesCountForWave(currentWave))
        {
            if(GameManager.GetEndlessModeTopWave() < (currentWave+1))
            {
                GameManager.SetEndlessModeTopWave(currentWave+1);
            }

            StartCoroutine(NextWaveCoordinator(true));
        }
    }

    /// <summary>
    /// DestroyImmediate removes each listed component within the same frame rather than at frame
    /// end.
    /// </summary>
    void ClearComponents(GameObject go)
    {
        foreach (var componentType in componentsToRemove)
        {
            var comp = go.GetComponent(componentType);
            if (comp != null)
                DestroyImmediate(comp);
        }
    }

    void FreezeDragable(DragableObject item)
    {
        ClearComponents(item.gameObject);
    }

    /// <summary>
    /// Unions collider bounds from startIndex up to but not including endIndex; startIndex must be
    /// a valid index.
    /// </summary>
    Bounds GetObjectsCombinedBounds(List<DragableObject> list, int startIndex, int endIndex)
    {
        var unionBounds = list[startIndex].GetComponent<Collider2D>().bounds;

        for (var i = startIndex+1; i < endIndex; ++i)
        {
            var bounds = list[i].GetComponent<Collider2D>().bounds;
            unionBounds.Encapsulate(bounds);
        }
        return unionBounds;
    }

    /// <summary>
    /// The first element seeds the result so the union does not stretch to include the origin, as
    /// starting from new Bounds() would.
    /// </summary>
    Bounds GetObjectsCombinedBounds(HashSet<Transform> list)
    {
        var unionBounds = new Bounds();
        bool first = false;
        foreach (var obj in list)
        {
            if(!first)
            {
                first = true;
                unionBounds = obj.GetComponent<Collider2D>().bounds;
            }
            else
            {
                var bounds = obj.GetComponent<Collider2D>().bounds;
                unionBounds.Encapsulate(bounds);
            }
        }
        return unionBounds;
    }

    /// <summary>
    /// The hold timer and dots advance only while a block is held; hintCountdown drops every frame
    /// and may go negative, which is what the hint loop checks.
    /// </summary>
    private void Update()
    {
        if (hasActiveBlock)
        {
            blockActiveTime += Time.deltaTime;
            GameUI.findSelf.endlessDotsBar.SetCurrentActiveDots(GetPointsForCurrentBlock());
        }

        hintCountdown -= Time.deltaTime;
    }
}
