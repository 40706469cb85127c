/*
 * Snapshots the level editor's scene into a serializable JSONLevel and converts it to and from
 * JSON text with Unity's JsonUtility. CaptureFromLevelEditor rebuilds the three entry lists and
 * the ground entry from live objects, and SaveToFile writes the result. The two loaders rebuild a
 * JSONLevel from a file or from a string.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class LevelObjectEntry
{
	public Vector3 position;
	public Vector3 rotation;
	public bool flipX;
	public bool flipY;
	public string name = string.Empty;
}

[System.Serializable]
public class JSONLevel
{
	public string name = "JSONLevel";
	public float cameraSize = 9.6f;
	public List<LevelObjectEntry> dragableObjectEntries = new List<LevelObjectEntry>();
	public List<LevelObjectEntry> standEntries = new List<LevelObjectEntry>();
	public List<LevelObjectEntry> collectableEntries = new List<LevelObjectEntry>();
	public LevelObjectEntry ground = new LevelObjectEntry();

	/// <summary>
	/// Replaces only the name, the camera size and the dragable and stand lists. The collectable
	/// list and the ground entry keep their old values, and the passed lists are stored as the same
	/// instances.
	/// </summary>
	public void FillData(string name, float cameraSize, List<LevelObjectEntry> dragableObjects, List<LevelObjectEntry> stands)
	{
		this.name = name;
		this.cameraSize = cameraSize;
		this.dragableObjectEntries = dragableObjects;
		this.standEntries = stands;
	}

	public void CaptureFromLevelEditor()
	{
		DragableObject[] dragableObjects = LevelEditor.findSelf.GetAllDragableObjects();
		Stand[] stands = LevelEditor.findSelf.GetAllStands();
		CollectableItem[] collectables = LevelEditor.findSelf.GetAllCollectableItems();
		// Needs an object tagged GROUND_LEVEL in the scene; if none exists the lookup gives null
		// and the ground lines below throw.
		GameObject ground = GameObject.FindGameObjectWithTag("GROUND_LEVEL");

		// Ground
		this.ground.position = ground.transform.position;
		// Rotations are stored as Euler angles in Unity's 0 to 360 range, so a -90 degree Z
		// rotation saves as 270.
		this.ground.rotation = ground.transform.rotation.eulerAngles;
		this.ground.name = ground.name;

		// Dragable objects
		dragableObjectEntries.Clear();

		foreach (var dragable in dragableObjects)
		{
			LevelObjectEntry entry = new LevelObjectEntry();

			entry.position = dragable.transform.position;
			entry.rotation = dragable.transform.rotation.eulerAngles;
			entry.name = dragable.name;
			// Dragables and stands must both carry a LevelEditorDragableObject, whose flip flags
			// are copied.
			entry.flipX = dragable.GetComponent<LevelEditorDragableObject>().flipX;
			entry.flipY = dragable.GetComponent<LevelEditorDragableObject>().flipY;

			dragableObjectEntries.Add(entry);
		}

		// Stands
		standEntries.Clear();

		foreach (var stand in stands)
		{
			LevelObjectEntry entry = new LevelObjectEntry();

			entry.position = stand.transform.position;
			entry.rotation = stand.transform.rotation.eulerAngles;
			entry.name = stand.name;
			entry.flipX = stand.GetComponent<LevelEditorDragableObject>().flipX;
			entry.flipY = stand.GetComponent<LevelEditorDragableObject>().flipY;

			standEntries.Add(entry);
		}

		// Collectables
		collectableEntries.Clear();

		foreach (var collectable in collectables)
		{
			LevelObjectEntry entry = new LevelObjectEntry();

			entry.position = collectable.transform.position;
			entry.rotation = collectable.transform.rotation.eulerAngles;
			entry.name = collectable.name;
			// Collectables have no flip data and always save as unflipped.
			entry.flipX = false;
			entry.flipY = false;

			collectableEntries.Add(entry);
		}
	}

	public void SaveToFile(string path)
	{
		// The second argument pretty-prints the output, and JsonUtility writes the public fields,
		// including the nested entry lists.
		string jsonString = UnityEngine.JsonUtility.ToJson(this, true);
		File.WriteAllText(path, jsonString);
	}

	public static JSONLevel LoadFromFile(string path)
	{
		string jsonString = File.ReadAllText(path);
		return UnityEngine.JsonUtility.FromJson<JSONLevel>(jsonString);
	}

	public static JSONLevel LoadFromString(string json)
	{
		return UnityEngine.JsonUtility.FromJson<JSONLevel>(json);
	}
}
