/*
 * Moves all of this object's children by one shared offset that steps through a looping list of
 * targets. Start records the children and their world positions in child order. Animation moves
 * the offset toward positions[index] at translationSpeed units per second and applies it to every
 * child. At each reached target it waits delay seconds before heading to the next one.
 */
using System.Collections;
using System.Collections.Generic;
using Dreamteck.Splines;
using UnityEngine;
using Deform;

public class NiszczarkiWidly : MonoBehaviour
{
    [Header("Options")]
    public float translationSpeed = 0.25f;
    public Vector3[] positions;
    public float delay = 0.5f;

    List<Transform> tarcze = new List<Transform>();
    List<Vector3> bPositions = new List<Vector3>();

    void Start()
    {
        tarcze.Clear();

        for (int i = 0; i < transform.childCount; i++)
        {
            tarcze.Add(transform.GetChild(i));
            bPositions.Add(transform.GetChild(i).position);
        }

        StartCoroutine(Animation());
    }

    IEnumerator Animation()
    {
        Vector3 curTranslation = Vector3.zero;

        int index = 0;
        while (true)
        {
            curTranslation = Vector3.MoveTowards(curTranslation, positions[index], translationSpeed * Time.deltaTime);

            for (int i = 0; i < tarcze.Count; i++)
            {
                // Each child keeps its own starting point plus the same offset, so the group moves
                // as one.
                tarcze[i].transform.position = bPositions[i] + curTranslation;
            }

            if (curTranslation == positions[index])
            {
                // The positions just applied stay in place during the wait, and the next entry
                // wraps to the first after the last.
                index = (index + 1) % positions.Length;
                yield return new WaitForSeconds(delay);
            }


            yield return null;
        }
    }
}
