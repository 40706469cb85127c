/*
 * Reads fields out of object names written as group_index_size_substance by splitting on
 * underscores. Each overload takes either a DragableObject, whose name is used, or the raw name
 * string.
 */
using UnityEngine;

public static class ObjectsNameParser
{
	/// <summary>
	/// Returns part 0. A name with too few underscore-separated parts makes the index throw, for
	/// example asking for part 3 of "a_b_c".
	/// </summary>
	public static string GetObjectGroup(DragableObject dragable)
	{
		return dragable.name.Split(new char[]{'_'})[0];
	}

	public static string GetObjectGroupIndex(DragableObject dragable)
	{
		return dragable.name.Split(new char[]{'_'})[1];
	}

	public static string GetObjectSize(DragableObject dragable)
	{
		return dragable.name.Split(new char[]{'_'})[2];
	}

	public static string GetObjectSubstance(DragableObject dragable)
	{
		return dragable.name.Split(new char[]{'_'})[3];
	}

	public static string GetObjectGroup(string dragable)
	{
		return dragable.Split(new char[]{'_'})[0];
	}

	public static string GetObjectGroupIndex(string dragable)
	{
		return dragable.Split(new char[]{'_'})[1];
	}

	public static string GetObjectSize(string dragable)
	{
		return dragable.Split(new char[]{'_'})[2];
	}

	public static string GetObjectSubstance(string dragable)
	{
		return dragable.Split(new char[]{'_'})[3];
	}
}
