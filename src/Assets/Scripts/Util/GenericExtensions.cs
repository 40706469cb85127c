/*
 * List helpers built on UnityEngine.Random: picking one element, shuffling in place and sampling
 * several.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GenericExtensions
{
    public static T GetRandomElement<T>(this List<T> list)
    {
        // The integer Range excludes its maximum, so any index from 0 to Count-1 can be chosen.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static void RandomizeOrder<T>(this List<T> list)
    {
        // Each position swaps with a random position from itself to the end, shuffling in place.
        for (var i = 0; i < list.Count; i++)
        {
            var sIndex = Random.Range(i, list.Count);
            var objCache = list[i];

            list[i] = list[sIndex];
            list[sIndex] = objCache;
        }
    }

    public static List<T> GetRandomElements<T>(this List<T> list, int count)
    {
        var listCpy = new List<T>(list);
        listCpy.RandomizeOrder();
        // Shuffles a copy, then takes count consecutive items starting before Count-count: 5 items
        // with count 2 start at index 0, 1 or 2.
        return listCpy.GetRange(UnityEngine.Random.Range(0,  listCpy.Count - count), count);
    }
}
