/*
 * Maps a Slider value in degrees to objectToRotate's z rotation, negated, and forwards it to
 * OnValueChanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RotationSlider : MonoBehaviour {
    Slider slider;

    public Transform objectToRotate;

    public Action<float> OnValueChanged;

    private void Awake() {
        slider = GetComponent<Slider> ();
    }

    public void OnValueChangedInternal(float value) {
        // Without a target, only the callback runs.
        if (objectToRotate)
            objectToRotate.rotation = Quaternion.Euler (0f, 0f, -value);
        if (OnValueChanged != null)
            OnValueChanged (value);
    }

    public void AddAngle(float angle) {
        // Wraps into -180..180: 170 + 30 = 200 becomes -160.
        float value = slider.value + angle;
        if (value < -180f)
            value += 360f;
        if (value > 180f)
            value -= 360f;
        slider.value = value;
    }

    public void Reset() {
        slider.value = 0f;
    }
}
