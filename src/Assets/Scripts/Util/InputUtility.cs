/*
 * Maps a screen point to world space on the z = 0 plane through the main camera.
 */
using UnityEngine;

public static class InputUtility
{
    public static Vector3 ScreenToWorldPosZ0(Vector2 screenPos)
    {
        Camera cam = Camera.main;
        Vector3 worldPos = cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, -cam.transform.position.z));
        worldPos.z = 0;
        return worldPos;
    }
}
