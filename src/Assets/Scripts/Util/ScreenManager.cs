/*
 * Tells whether the screen's height-to-width ratio reaches 2436/1125 (about 2.165), less a 0.01
 * tolerance.
 */
using UnityEngine;

public static class ScreenManager
{
    const float IPHONE_X_ASPECT = 2436f / 1125f;

    public static bool IsIPhoneXAspect()
    {
        float aspect = (float)Screen.height / Screen.width;
        return aspect >= IPHONE_X_ASPECT - 0.01f;
    }
}
