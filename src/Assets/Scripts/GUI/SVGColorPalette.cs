/*
 * Hands out palette colours in a shuffled order fixed by a seed. The seeded draw pushes every
 * index once onto a stack, and GetNextRandomColor pops from it. When the stack runs out it
 * reshuffles with the same seed, so each pass repeats the same order.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class SVGColorPalette : ScriptableObject {
	// palette coordinates (colorPaletteUV) of the block colours
	public List<Vector4> colors = new List<Vector4>();

	Stack<int> randomIndexes = new Stack<int>();
	int randomSeed;

	public void InitializeRandomIndexesStack(int seed) {
		randomSeed = seed;
		randomIndexes.Clear();

		List<int> indexes = new List<int>();
		for(int i = 0; i < colors.Count; i++) {
			indexes.Add(i);
		}

		System.Random random = new System.Random(seed);
		while(indexes.Count > 0) {
			int index = random.Next(0, indexes.Count);
			randomIndexes.Push(indexes[index]);
			indexes.RemoveAt(index);
		}
	}

	public Vector4 GetNextRandomColor() {
		if(randomIndexes.Count == 0) {
			// With an empty colors list the rebuilt stack is still empty, and Pop throws.
			InitializeRandomIndexesStack(randomSeed);
		}

		return colors[randomIndexes.Pop()];
	}
}
