/*
 * Spins each child of this object about its own z axis at rotationSpeed degrees per second, using
 * the children gathered in Start.
 */
using System.Collections.Generic;
using Dreamteck.Splines;
using UnityEngine;
using Deform;

public class NiszczarkiTarcze : MonoBehaviour
{
    [Header("Options")]
    public float rotationSpeed;

    List<Transform> tarcze = new List<Transform>();

    void Start()
    {
        tarcze.Clear();

        for(int i = 0; i < transform.childCount; i++)
        {
            tarcze.Add(transform.GetChild(i));
        }
    }

    void Update()
    {
        for(int i =0; i < tarcze.Count; i++)
        {
            // Rotate works in the child's local space, so each child turns about its own axis.
            tarcze[i].transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
        }
    }
}
