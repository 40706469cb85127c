/*
 * Draws a Bounds as a wire box, from within a gizmo-drawing callback.
 */
using UnityEngine;

public static class GizmosUtility
{
    public static void DrawBounds(Bounds bounds)
    {
        Gizmos.DrawWireCube(bounds.center, bounds.size);
    }
}
