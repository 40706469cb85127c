/*
 * Builds the classic map scroller and, when useMasterMode is set, the master one. Start waits a
 * frame, then Initialize restarts Initializator. Initializator initializes classic regions one per
 * frame and master regions within a single frame. It then waits for end of frame, forces a canvas
 * update so region rects are current, caps each scroller at its last region and focuses the last
 * unlocked map.
 */
using UnityEngine;
using System.Collections;

public class MapsManager : PersistentManager<MapsManager>
{
    [Header("Classic")]
    public Scroller scroller;
    public MapsRegion[] regions;

    [Header("Master")]
    public bool useMasterMode;
    public Scroller scrollerEndless;
    public MapsRegion[] regionsEndless;

    /// <summary>
    /// Captured in OnEnable; GetRelativePosition measures from it and divides by this object's y
    /// scale.
    /// </summary>
    Vector3 basePosition = Vector3.zero;

    Vector2 GetRelativePosition(RectTransform rt)
    {
        Vector3 relativePosition = rt.position - basePosition;
        relativePosition /= transform.localScale.y;

        return relativePosition;
    }

    public void FocusOnMap(string mapName)
    {
        print("Focusing on map: " + mapName);

        // Classic regions are searched first, and the first region holding the name wins; master
        // regions are searched only if none match.
        foreach (var region in regions)
        {
            var widget = region.FindMapWidget(mapName);

            if(widget)
            {
                scroller.ScrollToTransform(widget.transform);
                widget.PlayFocusAnimation();
                return;
            }
        }

        if(useMasterMode)
            foreach (var region in regionsEndless)
            {
                var widget = region.FindMapWidget(mapName);

                if (widget)
                {
                    scrollerEndless.ScrollToTransform(widget.transform);
                    widget.PlayFocusAnimation();
                    return;
                }
            }
    }

    IEnumerator Initializator()
    {
        yield return null;

        for (int i = 0; i < regions.Length; i++)
        {
            var region = regions[i];
            region.InitializeMaps();
            yield return null;
        }

        if(useMasterMode)
            for (int i = 0; i < regionsEndless.Length; i++)
            {
                var region = regionsEndless[i];
                region.InitializeMaps();
            }

        yield return new WaitForEndOfFrame();

        Canvas.ForceUpdateCanvases();
        // Each regions array used here must be non-empty, because its last region's rect marks how
        // far the scroller can drag.
        scroller.AlignMaxDragWithTransform((RectTransform)regions[regions.Length - 1].transform);

        if(useMasterMode)
            scrollerEndless.AlignMaxDragWithTransform((RectTransform)regionsEndless[regionsEndless.Length - 1].transform);

        FocusOnMap(LevelManager.GetLastUnlockedMap());
    }

    IEnumerator Start()
    {
        yield return null;
        Initialize();
    }

    public override void Initialize()
    {
        base.Initialize();

        StopAllCoroutines();
        StartCoroutine(Initializator());
    }

    void OnEnable()
    {
        basePosition = transform.position;
    }
}
