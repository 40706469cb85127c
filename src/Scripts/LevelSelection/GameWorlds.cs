/*
 * Serializable world data: id, name, star requirement, map names and ground objects.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameWorld
{
	public string id;
	public string name;
	public int requiredStars;

	public List<string> maps = new List<string>();
	public GameObject[] groundLevels;
}
