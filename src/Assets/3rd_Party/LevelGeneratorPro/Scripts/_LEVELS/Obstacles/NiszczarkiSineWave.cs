/*
 * Moves all of this object's children along one repeating wave-shaped path. On each enable, any
 * stored positions are restored, then each child's local position is recorded again. Animation
 * resets the children at the start of each cycle. It then offsets every child by the same amount,
 * built from the eased cycle time along x and from a sine of it along y.
 */
using System.Collections;
using System.Collections.Generic;
using Dreamteck.Splines;
using UnityEngine;
using Deform;

public class NiszczarkiSineWave : MonoBehaviour
{
    [Header("Options")]
    public float cycleDuration = 1f;
    public float maxAmplitude = 2f;
    public float waveLength = 2f;
    public float direction = -1;
    public AnimationCurve easing = AnimationCurve.EaseInOut(0, 0, 1, 1);

    Dictionary<Transform, Vector3> defaultPositions = new Dictionary<Transform, Vector3>();

    List<Vector3> childPositions = new List<Vector3>();

    void InitializeDefaultPositions()
    {
        // Restoring first means a re-enable records the original positions rather than ones left
        // mid-animation.
        ApplyDefaultPositions();
        defaultPositions.Clear();
        childPositions.Clear();

        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            childPositions.Add(child.localPosition);

            defaultPositions.Add(child, child.localPosition);
        }
    }

    void ApplyDefaultPositions()
    {
        foreach (var kvp in defaultPositions)
        {
            kvp.Key.localPosition = kvp.Value;
        }
    }

    private void OnEnable()
    {
        InitializeDefaultPositions();
        StartCoroutine(Animation());
    }

    IEnumerator Animation()
    {
        float time;

        while (true)
        {
            ApplyDefaultPositions();

            time = 0;

            while (time < cycleDuration)
            {
                time = Mathf.MoveTowards(time, cycleDuration, Time.deltaTime);

                var normalized = easing.Evaluate(time / cycleDuration);
                // Children are matched to childPositions by index, so the child list must be the
                // same one recorded on enable.
                for (int i = 0; i < transform.childCount; i++)
                {
                    var child = transform.GetChild(i);
                    var defaultPosition = childPositions[i];

                    // With amplitude 2 and eased time 0, 0.25, 0.5, 0.75 and 1, y is 1, 2, 1, 0
                    // and 1, while x runs from 0 to waveLength * direction, which is -2 with the
                    // defaults.
                    var bob = new Vector3(waveLength * normalized * direction, maxAmplitude * ((Mathf.Sin(normalized * Mathf.PI * 2) + 1)/2));

                    child.localPosition = defaultPosition + bob;
                }

                yield return null;
            }
        }
    }
}
