/*
 * Whenever inspector values change, sets the sprite's x scale to the screen width in sprite units,
 * multiplied by a length factor.
 */
using UnityEngine;
public class FixedScreenLength : MonoBehaviour
{
    SpriteRenderer sr;
    public float length = 1f;
    void OnValidate()
    {
        sr = GetComponent<SpriteRenderer>();
        var s = sr.transform.localScale;
        s.x = Screen.width / sr.sprite.pixelsPerUnit * length;
        sr.transform.localScale = s;
    }
}
