/*
 * Scores a level by how many of its collectables are in a collectable state. Initialize spawns
 * them from the level's JSON entry, and Update shows the current star count each frame. The same
 * count sets the stars reward and decides failure when the countdown ends. Diamond rewards grow
 * with the cube root of the level's position after "sm_01".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarsMode : GameMode
{
    [Header("Options")]
    public int diamondsRewardBase = 10;
    public int minimumDiamondsReward = 5;

    public List<CollectableItem> collectables = new List<CollectableItem>();

    /// <summary>
    /// Maps the collectable fraction onto 0 to 3 stars by rounding: 2 of 3 gives 2, and 1 of 4
    /// gives 0.75, rounded to 1.
    /// </summary>
    int GetOverlappingCollectablesCount()
    {
        var overlappingCount = 0;
        foreach (var item in collectables)
        {
            if (item.IsCollectable())
                overlappingCount++;
        }

        var normalized = (float)overlappingCount / (float)collectables.Count;
        return Mathf.RoundToInt(normalized * 3.0f);
    }

    /// <summary>
    /// Instantiates a prefab from Resources under Collectables and names the copy after the prefab;
    /// returns null when no prefab exists at that path.
    /// </summary>
    CollectableItem GetCollectableItemInstance(string collectablePrefabName)
    {
        var path = string.Format("Collectables/{0}", collectablePrefabName);
        var loadedObject = Resources.Load<CollectableItem>(path);

        if (loadedObject != null)
        {
            loadedObject = Instantiate<CollectableItem>(loadedObject);
            loadedObject.name = collectablePrefabName;
        }

        return loadedObject;
    }

    void UISetStarsCount()
    {
        GameUI.findSelf.timeWidget.SetStarsCount(GetOverlappingCollectablesCount());
    }

    void Update()
    {
        UISetStarsCount();
    }

    public override void Begin()
    {
        print("starting stars mode");
    }

    public override void Initialize()
    {
        print("initializing stars mode");

        // Finds the JSON level whose name matches LevelManager.levelToLoad.
        var jsonEntry = LevelManager.findSelf.jsonlevels.Find((x) => x.name == LevelManager.levelToLoad);

        collectables.Clear();

        foreach (var entry in jsonEntry.collectableEntries)
        {
            var item = GetCollectableItemInstance(entry.name);
            item.transform.position = entry.position;
            item.transform.rotation = Quaternion.Euler(entry.rotation);

            // Negating a scale axis mirrors the item along it.
            if(entry.flipX)
            {
                var localScale = item.transform.localScale;
                localScale.x *= -1.0f;
                item.transform.localScale = localScale;
            }

            if(entry.flipY)
            {
                var localScale = item.transform.localScale;
                localScale.y *= -1.0f;
                item.transform.localScale = localScale;
            }

            collectables.Add(item);
        }

        // Turns off the widget's own star updates so that Update here controls the shown count.
        GameUI.findSelf.timeWidget.autoUpdateStarsCount = false;
        GameUI.findSelf.timeWidget.SetStarsCount(0);
    }

    /// <summary>
    /// Zero stars pay nothing. Otherwise the level's offset from "sm_01" is clamped to at least 1,
    /// and its cube root scales the base: offset 8 with 3 stars gives 10 × 2 × 1 = 20; with 2
    /// stars, 13.33 floors to 13.
    /// </summary>
    public override int GetDiamondsReward(int stars)
    {
        if (stars > 0)
        {
            var currentLevelIndex = LevelManager.findSelf.jsonlevels.FindIndex((x) => x.name == LevelManager.levelToLoad);

            // first levels - in module
            var startLevelIndex = LevelManager.findSelf.jsonlevels.FindIndex((x) => x.name == "sm_01");
            currentLevelIndex = Mathf.Clamp(currentLevelIndex - startLevelIndex, 1, int.MaxValue);

            var multiplier = Mathf.Pow(currentLevelIndex, 0.33333334f);

            return Mathf.FloorToInt(diamondsRewardBase * multiplier * (stars / 3.0f));
        }
        else
        {
            return 0;
        }
    }

    public override int GetDiamondsRewardBonus()
    {
        return minimumDiamondsReward;
    }

    public override int GetStarsReward()
    {
        return GetOverlappingCollectablesCount();
    }

    IEnumerator FailedRoutine()
    {
        yield return new WaitForSeconds(1.0f);
        GameUI.findSelf.gameOverStars.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// With no stars, the failure screen opens after a second and false is returned; otherwise
    /// true.
    /// </summary>
    public override bool OnCountdownFinished()
    {
        if(GetOverlappingCollectablesCount() == 0)
        {
            StartCoroutine(FailedRoutine());
            return false;
        }
        else
        {
            return true;
        }
    }
}
