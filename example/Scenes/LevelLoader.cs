// Scene 2, "LevelLoader", and the prefabs that LevelManager loads on its way.
using UnityEngine;

public static partial class Host
{
    static void BuildLevelLoader() { }
    static void BuildPrefabs() { }
}
