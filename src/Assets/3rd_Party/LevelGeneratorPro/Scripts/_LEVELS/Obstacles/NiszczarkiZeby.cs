/*
 * Moves this object's children, except any named "dziasla", in mirrored pairs through a looping
 * list of offsets. Start records the remaining children and their world positions, and sorts both
 * lists by x so that index i matches. Each frame the shared offset moves toward positions[index]
 * at translationSpeed units per second. Once the offset reaches a target, the next entry becomes
 * the target with no pause.
 */
using System.Collections;
using System.Collections.Generic;
using Dreamteck.Splines;
using UnityEngine;
using Deform;

public class NiszczarkiZeby : MonoBehaviour
{
    [Header("Options")]
    public float translationSpeed = 0.25f;
    public Vector3[] positions;

    List<Transform> tarcze = new List<Transform>();
    List<Vector3> bPositions = new List<Vector3>();

    void Start()
    {
        tarcze.Clear();

        for (int i = 0; i < transform.childCount; i++)
        {
            // Children with this name are left out of both lists, so they never move.
            if (transform.GetChild(i).name == "dziasla")
                continue;
            tarcze.Add(transform.GetChild(i));
            bPositions.Add(transform.GetChild(i).position);
        }

        tarcze.Sort((x,y) =>
        {
            return x.transform.position.x.CompareTo(y.transform.position.x);
        });

        bPositions.Sort((x, y) =>
        {
            return x.x.CompareTo(y.x);
        });

        StartCoroutine(Animation());
    }

    IEnumerator Animation()
    {
        Vector3 curTranslation = Vector3.zero;

        int index = 0;
        while (true)
        {
            curTranslation = Vector3.MoveTowards(curTranslation, positions[index], translationSpeed * Time.deltaTime);

            // The target advances before the offset is applied, so the reached offset is still
            // drawn this frame.
            if (curTranslation == positions[index])
            {
                index = (index + 1) % positions.Length;
            }

            for (int i = 0; i < tarcze.Count; i++)
            {
                Vector3 newPosition = curTranslation;

                if(i % 2 == 0)
                {
                    // Example: an offset of (0.5, 0, 0) moves children 0 and 2 to the left by 0.5
                    // and children 1 and 3 to the right, so neighbours open and close against each
                    // other.
                    newPosition.x *= -1;
                }

                tarcze[i].transform.position = bPositions[i] + newPosition;
            }


            yield return null;
        }
    }
}
