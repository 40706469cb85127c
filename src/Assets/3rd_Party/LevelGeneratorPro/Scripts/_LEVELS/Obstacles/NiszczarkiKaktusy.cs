/*
 * Turns all of this object's children together through a looping list of Euler angles. Start
 * gathers the children and starts Animation. Each frame the shared angle vector moves toward the
 * current entry of rotations at rotationSpeed per second. Once it arrives, the next entry becomes
 * the target, wrapping to the first after the last.
 */
using System.Collections;
using System.Collections.Generic;
using Dreamteck.Splines;
using UnityEngine;
using Deform;

public class NiszczarkiKaktusy : MonoBehaviour
{
    [Header("Options")]
    public float rotationSpeed;

    public Vector3[] rotations;

    List<Transform> tarcze = new List<Transform>();

    void Start()
    {
        tarcze.Clear();

        for (int i = 0; i < transform.childCount; i++)
        {
            tarcze.Add(transform.GetChild(i));
        }

        StartCoroutine(Animation());
    }

    IEnumerator Animation()
    {
        Vector3 curRotation = Vector3.zero;

        int index = 0;
        while (true)
        {
            // MoveTowards works on the three angles as a plain vector, so the motion is linear in
            // Euler space rather than along the shortest turn.
            curRotation = Vector3.MoveTowards(curRotation, rotations[index], rotationSpeed * Time.deltaTime);
            if (curRotation == rotations[index])
            {
                index = (index + 1) % rotations.Length;
            }

            for (int i = 0; i < tarcze.Count; i++)
            {
                // World rotation is overwritten, so any rotation the children started with is
                // replaced.
                tarcze[i].transform.rotation = Quaternion.Euler(curRotation);
            }

            yield return null;
        }
    }
}
