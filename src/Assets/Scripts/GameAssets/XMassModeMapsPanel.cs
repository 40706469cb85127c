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
            if (loading) return;
            loading = true;
            LevelManager.self.AssignNewRandomSeed();
            GameManager.findSelf.ResetLevelTries();
            MainMenuLoadingScreen.LoadMap(mapName, 2);
        }
        else
        {
            SoundManager.Play("klodka");
            ShopManager.ShowPopup_UnlockLevel(mapName, true, "X-MAS " + mapName.Substring(4).Replace('0', 'O'));
        }
    }
    CollectionMapButton CreateButtonForLevel(JSONLevel level, Vector2 anchoredPosition, int index, CollectionMapButton.Side connectionSide = CollectionMapButton.Side.None)
    {
        CollectionMapButton b = Instantiate(mapButtonPrefab, mapsRoot, false);
        b.gameObject.SetActive(true);
        b.name = level.name;
        bool unlocked = GameManager.IsLevelUnlocked(level.name);
        b.SetActive(unlocked);
        string[] s = level.name.Split('_');
        b.SetMapName((s.Length > 1) ? (index + 1).ToString().Replace('0', 'O') : s[0]);
        b.SetClickCallback(() => OnMapButtonClicked(level.name));
        if (unlocked)
        {
            b.SetStarsCount(GameManager.GetLevelStarsRecord(level.name));
            b.SetBackground(index);
        }
        if (GameManager.IsLevelFinished(level.name))
            b.SetConnectionActive(connectionSide);
        b.rectTransform.anchoredPosition = anchoredPosition;
        return b;
    }
    void InitializeButtons()
    {
        ClearTransform(mapsRoot);
        var maps = LevelManager.findSelf.GetAllXMassMaps();
        int rowSize = 3;
        var lastUnfinishedLevel = maps.FindLast(x => GameManager.IsLevelUnlocked(x.name) && !GameManager.IsLevelFinished(x.name));
        for (int i = 0; i < maps.Count; i++)
        {
            int index = i % rowSize;
            int index2 = i / rowSize;
            Vector2 position = startPos;
            CollectionMapButton.Side connectionSide = CollectionMapButton.Side.None;
            if (index2 % 2 == 0)
            {
                position += new Vector2(index * (spacing.x + buttonSize.x), -index2 * (spacing.y + buttonSize.y));
                if (index < rowSize - 1)
                    connectionSide = CollectionMapButton.Side.Right;
                else
                    connectionSide = CollectionMapButton.Side.Bottom;
            }
            else
            {
                position += new Vector2((rowSize - 1 - index) * (spacing.x + buttonSize.x), -index2 * (spacing.y + buttonSize.y));
                if (index < rowSize - 1)
                    connectionSide = CollectionMapButton.Side.Left;
                else
                    connectionSide = CollectionMapButton.Side.Bottom;
            }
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
        InitializeButtons();
    }
}
