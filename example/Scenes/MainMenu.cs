// Scene 1, "MainMenu".
using UnityEngine;

public static partial class Host
{
    static void BuildMainMenu() { }
}
