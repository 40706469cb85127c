/*
 * Reads colors from textures laid out as grids of equal swatches, sampling the center of the cell
 * chosen by index. The main grid uses rows and cols and can also return cell UVs. The background
 * grid has its own sizes and hands out random colors without repeats from a shuffled queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColorPalette : MonoBehaviour {
	public int rows;
	public int cols;

	public Texture2D texture;
	public Texture2D backgroundTexture;

	public int rowsBackground;
	public int colsBackground;

	Queue<int> distinctColorQueue = new Queue<int>();

	/// <summary>
	/// Builds a random order of all background indexes by drawing again until every unused index
	/// has come up. The queue is refilled only when empty, so no color repeats until every cell has
	/// been used.
	/// </summary>
	void RecreateColorQueue() {
		List<int> queuedIndexes = new List<int>();

		int toGenerate = rowsBackground * colsBackground;

		while(toGenerate > 0) {
			var tempColorRandomIndex = UnityEngine.Random.Range(0, rowsBackground * colsBackground);
			if(!queuedIndexes.Contains(tempColorRandomIndex)) {
				queuedIndexes.Add(tempColorRandomIndex);
				distinctColorQueue.Enqueue(tempColorRandomIndex);
				toGenerate--;
			}
		}
	}

	/// <summary>
	/// Indexes run along a row first: with cols 4 and rows 2, index 5 is col 1, row 1, sampled at
	/// UV (0.375, 0.75). UVs start at the bottom-left, so row 0 is the bottom row, and the texture
	/// must be readable.
	/// </summary>
	public Color GetColor(int index) {
		var col = index % cols;
		var row = index / cols;

		float xUV = 1f/cols;
		float yUV = 1f/rows;
		return texture.GetPixelBilinear((col + 0.5f) * xUV, (row + 0.5f) * yUV);
	}

	public Color GetBackgroundColor(int index) {
		var col = index % colsBackground;
		var row = index / colsBackground;

		float xUV = 1f/colsBackground;
		float yUV = 1f/rowsBackground;
		return backgroundTexture.GetPixelBilinear((col + 0.5f) * xUV, (row + 0.5f) * yUV);
	}

	public Color GetRandomBackgroundColor() {
		// With zero background cells the refill adds nothing, and Dequeue throws.
		if(distinctColorQueue.Count == 0) {
			RecreateColorQueue();
		}

		return GetBackgroundColor(distinctColorQueue.Dequeue());
	}

	public Color GetRandomColor() {
		return GetColor(UnityEngine.Random.Range(0, rows * cols));
	}

	public Vector2 GetColor2(int index) {
		var col = index % cols;
		var row = index / cols;

		float xUV = 1f/cols;
		float yUV = 1f/rows;
		return new Vector2((col + 0.5f) * xUV, (row + 0.5f) * yUV);
	}

	/// <summary>
	/// Only x and y hold the UV; z and w are 0.
	/// </summary>
	public Vector4 GetColor4(int index) {
		var col = index % cols;
		var row = index / cols;

		float xUV = 1f/cols;
		float yUV = 1f/rows;
		return new Vector4((col + 0.5f) * xUV, (row + 0.5f) * yUV);
	}

	public Vector2 GetRandomColorUV2() {
		return GetColor2(UnityEngine.Random.Range(0, rows * cols));
	}

	public Vector4 GetRandomColorUV4() {
		return GetColor4(UnityEngine.Random.Range(0, rows * cols));
	}

	public int GetRandomColorIndex() {
		return UnityEngine.Random.Range(0, rows * cols);
	}
}
