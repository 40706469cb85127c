/*
 * Slides all of this object's children sideways together and back without end. Start records each
 * child's local position, then Animation runs a forward pass and a return pass. Each pass lasts
 * translationDuration seconds, and the x offset is translationDistance times translationCurve at
 * the normalized time. Children added after Start are not moved.
 */
using System.Collections;
using System.Collections.Generic;
using Dreamteck.Splines;
using UnityEngine;
using Deform;

public class NiszczarkiPrawoLewo : MonoBehaviour
{
    [Header("Options")]
    [Range(0.001f, 10)]
    public float translationDuration = 0.25f;
    public float translationDistance = 1f;
    public AnimationCurve translationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    List<Transform> children = new List<Transform>();
    List<Vector3> localPositions = new List<Vector3>();

    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            this.children.Add(transform.GetChild(i));
            this.localPositions.Add(transform.GetChild(i).localPosition);
        }

        StartCoroutine(Animation());
    }

    IEnumerator Animation()
    {
        while (true)
        {
            {
                // Forward pass: MoveTowards caps time at translationDuration, so the last frame
                // uses the curve's value at 1. Example: with duration 0.25, distance 1 and the
                // default ease, time 0.125 evaluates the curve at 0.5 and shifts the children by
                // 0.5.
                float time = 0;

                while (time < translationDuration)
                {
                    time = Mathf.MoveTowards(time, translationDuration, Time.deltaTime);
                    Vector3 delta = new Vector3(translationDistance * translationCurve.Evaluate(time / translationDuration), 0, 0);

                    for (int i = 0; i < children.Count; i++)
                    {
                        children[i].transform.localPosition = localPositions[i] + delta;
                    }

                    yield return null;
                }
            }

            {
                // Return pass: the same curve is sampled backwards from 1 to 0, so the children
                // end on their recorded positions before the next forward pass.
                float time = translationDuration;

                while (time > 0)
                {
                    time = Mathf.MoveTowards(time, 0, Time.deltaTime);
                    Vector3 delta = new Vector3(translationDistance * translationCurve.Evaluate(time / translationDuration), 0, 0);

                    for (int i = 0; i < children.Count; i++)
                    {
                        children[i].transform.localPosition = localPositions[i] + delta;
                    }

                    yield return null;
                }
            }
        }
    }
}
