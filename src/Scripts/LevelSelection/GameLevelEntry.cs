/*
 * Plain holder pairing a name and an index with a GameLevel.
 */
using UnityEngine;

public class GameLevelEntry
{
	public string name;
	public GameLevel level;
	public int index;
}
