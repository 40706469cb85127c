/*
 * Builds a snake-shaped grid of map buttons for the holiday maps each time the panel is enabled.
 * Each row holds three buttons, alternate rows run right to left, and connection markers point
 * toward the next map. Clicking an unlocked map starts one load, after reseeding the level manager
 * and resetting tries. Clicking a locked map plays a lock sound and opens an unlock popup. The
 * return button swaps this panel back for the modes panel.
 */
using UnityEngine;
public class XMassModeMapsPanel : MonoBehaviour
{
    [Header("References")]
    public Transform mapsRoot;
    public MainMenuGameModesPanel modesPanel;
    [Header("Resources")]
    public CollectionMapButton mapButtonPrefab;
    [Header("Options")]
    public Vector2 spacing = new Vector2(95, 100);
    public Vector2 startPos = new Vector2(-275f, 380f);
    public Vector2 buttonSize = new Vector2(240, 240);
    bool loading;
    void ClearTransform(Transform t)
    {
        // Iterating backwards matters because DestroyImmediate removes the child at once; a
        // forward loop would shift indices and skip every other child.
        for (int i = t.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(t.GetChild(i).gameObject);
        }
    }
    void OnMapButtonClicked(string mapName)
    {
        print("OnMapButtonClicked " + mapName);
        if (GameManager.IsLevelUnlocked(mapName))
        {
            SoundManager.PlayRandomSoundVariation("01_click", 1, 3);
            // The click sound plays before this guard, so repeated clicks still make a sound, but
            // only the first one starts a load.
            if (loading) return;
            loading = true;
            LevelManager.self.AssignNewRandomSeed();
            GameManager.findSelf.ResetLevelTries();
            MainMenuLoadingScreen.LoadMap(mapName, 2);
        }
        else
        {
            SoundManager.Play("klodka");
            // The popup label drops the name's first four characters and swaps zeros for the
            // letter O. A name shorter than four characters makes Substring throw.
            ShopManager.ShowPopup_UnlockLevel(mapName, true, "X-MAS " + mapName.Substring(4).Replace('0', 'O'));
        }
    }
    CollectionMapButton CreateButtonForLevel(JSONLevel level, Vector2 anchoredPosition, int index, CollectionMapButton.Side connectionSide = CollectionMapButton.Side.None)
    {
        CollectionMapButton button = Instantiate(mapButtonPrefab, mapsRoot, false);
        button.gameObject.SetActive(true);
        button.name = level.name;
        bool unlocked = GameManager.IsLevelUnlocked(level.name);
        button.SetActive(unlocked);
        string[] nameParts = level.name.Split('_');
        // A name containing an underscore is labelled with its 1-based position, e.g. index 9
        // gives "10" and then "1O"; any other name is shown whole.
        button.SetMapName((nameParts.Length > 1) ? (index + 1).ToString().Replace('0', 'O') : nameParts[0]);
        button.SetClickCallback(() => OnMapButtonClicked(level.name));
        if (unlocked)
        {
            button.SetStarsCount(GameManager.GetLevelStarsRecord(level.name));
            button.SetBackground(index);
        }
        // A connection marker is shown only once the map is finished, and it points in the side
        // chosen by the layout.
        if (GameManager.IsLevelFinished(level.name))
            button.SetConnectionActive(connectionSide);
        button.rectTransform.anchoredPosition = anchoredPosition;
        return button;
    }
    void InitializeButtons()
    {
        ClearTransform(mapsRoot);
        var maps = LevelManager.findSelf.GetAllXMassMaps();
        int rowSize = 3;
        // FindLast picks the last map in list order that is unlocked but unfinished, and that
        // button plays a focus animation. If no map matches, the result is null and no button
        // animates.
        var lastUnfinishedLevel = maps.FindLast(x => GameManager.IsLevelUnlocked(x.name) && !GameManager.IsLevelFinished(x.name));
        for (int i = 0; i < maps.Count; i++)
        {
            int column = i % rowSize;
            int row = i / rowSize;
            Vector2 position = startPos;
            CollectionMapButton.Side connectionSide = CollectionMapButton.Side.None;
            // The step is spacing plus button size, 335 across and 340 down with the defaults. For
            // example, i=3 is row 1, column 0, an odd row, so x is -275 + 2*335 = 395 and y is 380
            // - 340 = 40, placing it at the right end.
            if (row % 2 == 0)
            {
                position += new Vector2(column * (spacing.x + buttonSize.x), -row * (spacing.y + buttonSize.y));
                if (column < rowSize - 1)
                    connectionSide = CollectionMapButton.Side.Right;
                else
                    connectionSide = CollectionMapButton.Side.Bottom;
            }
            else
            {
                position += new Vector2((rowSize - 1 - column) * (spacing.x + buttonSize.x), -row * (spacing.y + buttonSize.y));
                if (column < rowSize - 1)
                    connectionSide = CollectionMapButton.Side.Left;
                else
                    connectionSide = CollectionMapButton.Side.Bottom;
            }
            // The final map gets no connection, even when it would otherwise point right, left or
            // down.
            if (i == maps.Count - 1)
                connectionSide = CollectionMapButton.Side.None;
            var button = CreateButtonForLevel(maps[i], position, i, connectionSide);
            if (maps[i] == lastUnfinishedLevel)
                button.PlayFocusAnimation();
        }
    }
    public void OnReturnButtonClicked()
    {
        modesPanel.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
    void OnEnable()
    {
        // Rebuilding on every enable reflects the current unlock, finish and star state.
        InitializeButtons();
    }
}
