/*
 * Serializable pairing of a stand GameObject with a substance type.
 */
using System;
using UnityEngine;

[Serializable]
public class StandEntry
{
    public GameObject stand;
    public SubstanceType substance;
}
