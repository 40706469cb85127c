/*
 * Rebuilds the collection-mode map grid each time the panel is enabled. It clears the root,
 * creates one button per collectable map in a three-column snake layout, then resizes the root to
 * fit the rows. A button click on an unlocked map starts loading it once; on a locked map it plays
 * a lock sound and opens an unlock popup. The return button switches back to the game-modes panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CollectionModeMapsPanel : MonoBehaviour
{
    #region references
    [Header("References")]
    public RectTransform mapsRoot;

    public MainMenuGameModesPanel modesPanel;

    [Header("Resources")]
    public CollectionMapButton mapButtonPrefab;
    #endregion

    #region atten
    /// <summary>
    /// Set when a map load starts and never reset in this class, so later clicks on unlocked maps
    /// only play the sound.
    /// </summary>
    bool loading = false;
    #endregion

    #region utils
    private void ClearTransform(Transform t)
    {
        for (int i = t.childCount - 1; i >= 0; i--)
        {
            // DestroyImmediate removes the old buttons before new ones are added under the same
            // root in the same frame. Iterating backward keeps child indices valid as children go.
            DestroyImmediate(t.GetChild(i).gameObject);
        }
    }

    private void OnMapButtonClicked(string mapName)
    {
        bool unlocked = GameManager.IsLevelUnlocked(mapName);

        if (unlocked)
        {
            SoundManager.PlayRandomSoundVariation("01_click", 1, 3, false);
            // The click sound plays even when a load is already running; only the load itself is
            // guarded.
            if (loading) return;

            loading = true;

            LevelManager.self.AssignNewRandomSeed();
            GameManager.findSelf.ResetLevelTries();

            GameManager.findSelf.LoadStarsModeMap(mapName);
        }
        else
        {
            SoundManager.Play("klodka");
            // The popup label uses the map name from its fourth character on, with zeros shown as
            // the letter O.
            ShopManager.ShowPopup_UnlockLevel(mapName, true, "STARS " + mapName.Substring(3).Replace('0', 'O'));
        }

    }

    #endregion

    #region initializer


    [Header("Options")]
    public Vector2 spacing    = new Vector2(95, 100);
    public Vector2 startPos   = new Vector2(-275, 380);
    public Vector2 buttonSize = new Vector2(240, 240);

    private CollectionMapButton CreateButtonForLevel(JSONLevel level, 
        Vector2 anchoredPosition, 
        int index,
        CollectionMapButton.Side connectionSide = CollectionMapButton.Side.None)
    {
        CollectionMapButton button = GameObject.Instantiate(mapButtonPrefab, mapsRoot, false);
        // Each instance is activated explicitly, so the prefab itself may be stored inactive.
        button.gameObject.SetActive(true);
        button.name = level.name;

        bool levelUnlocked = GameManager.IsLevelUnlocked(level.name);

        button.SetActive(levelUnlocked);

        var splitted = level.name.Split('_');


        // Names containing an underscore are labeled by their 1-based position, e.g. index 9 shows
        // "1O"; other names show their first part.
        string mapname = splitted.Length > 1 ? (index+1).ToString().Replace('0', 'O'): splitted[0];

        button.SetMapName(mapname);
        button.SetClickCallback(() =>
        {
            OnMapButtonClicked(level.name);
        });

        // Locked maps keep the locked background and get no star count.
        if (levelUnlocked)
        {
            button.SetStarsCount(GameManager.GetLevelStarsRecord(level.name));
            button.SetBackground(index);
        }

        // Connectors are shown only from finished maps, so the path lights up as maps are
        // completed.
        if (GameManager.IsLevelFinished(level.name))
        {
            button.SetConnectionActive(connectionSide);
        }

        button.rectTransform.anchoredPosition = anchoredPosition;

        return button;
    }


    private void InitializeButtons()
    {
        ClearTransform(mapsRoot);

        List<JSONLevel> allMaps = LevelManager.findSelf.GetAllCollectableMaps();
        int columnsCount = 3;

        for (int i = 0; i < allMaps.Count; i++)
        {
            // Snake layout: even rows run left to right and odd rows right to left, so the path
            // carries on from the end of one row into the next. E.g. with the default sizes the
            // column step is 95+240 = 335 and the row step is -340. Item 5 (row 1, column 2) is
            // mirrored to x offset 0, y offset -340.
            int column = i % columnsCount;
            int row    = i / columnsCount;

            Vector2 position = startPos;
            CollectionMapButton.Side side = CollectionMapButton.Side.None;
            if (row%2 == 0)
            {
                position += new Vector2(column * (spacing.x + buttonSize.x), -row * (spacing.y + buttonSize.y));
                // Tiles before a row's end connect sideways in the direction of travel; the last
                // tile of a row connects downward.
                if (column < columnsCount-1)
                {
                    side = CollectionMapButton.Side.Right;
                }
                else
                {
                    side = CollectionMapButton.Side.Bottom;
                }
            }
            else
            {
                position += new Vector2((columnsCount-1-column)* (spacing.x + buttonSize.x), -row * (spacing.y + buttonSize.y));
                if (column < columnsCount - 1)
                {
                    side = CollectionMapButton.Side.Left;
                }
                else
                {
                    side = CollectionMapButton.Side.Bottom;
                }
            }


            // The last map gets no connector since nothing follows it.
            if (i == allMaps.Count-1)
            {
                side = CollectionMapButton.Side.None;
            }
            CreateButtonForLevel(allMaps[i], position, i, side);
        }

        Vector2 mapsRootSize    = mapsRoot.sizeDelta;
        // Full rows minus the trailing gap; e.g. 7 maps make 3 rows, so (240+100)*3-100 = 920.
        // With no maps this gives -100.
        mapsRootSize.y          = (buttonSize.y + spacing.y) * Mathf.CeilToInt((float)allMaps.Count / (float)columnsCount) - spacing.y;
        mapsRoot.sizeDelta      = mapsRootSize;
    }
    #endregion

    #region public methods
    public void OnReturnButtonClicked()
    {
        modesPanel.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
    #endregion

    void OnEnable()
    {
        InitializeButtons();
    }

   

}
