// Scene 3, the reset scene (ObjectsDestroyer), and scene 4, the level editor.
using UnityEngine;

public static partial class Host
{
    static void BuildReset() { }
    static void BuildLevelEditor() { }
}
