// Scene 0: GameSystems with the managers under it, and the Preloader.
using UnityEngine;

public static partial class Host
{
    static void BuildPreloader() { }
}
