/*
 * Builds a color with the same red, green and blue and the given alpha.
 */
using UnityEngine;

public static class BalanceExtensions {


	public static Color GetWithAlpha(this Color color, float alpha)
	{
		return new Color(color.r, color.g, color.b, alpha);
	}


}
