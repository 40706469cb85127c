/*
 * Serializable record of one object to place: a prefab, a position and Euler rotation.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneObjectEntry
{
    public Vector3 position = Vector3.zero;
    public GameObject prefab;
    public Vector3 rotation;
}
