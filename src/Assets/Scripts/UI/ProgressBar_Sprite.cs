/*
 * Picks one of several sprites to show progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar_Sprite : ProgressBar {
    public Image img;
    public Sprite[] states;

    public override void SetValue(float valuePCT, bool instant) {
        // Rounds up: 5 states at 30% give index 2.
        int stateId = Mathf.CeilToInt((states.Length - 1) * (valuePCT / 100f));
        img.sprite = states [stateId];
    }
}
