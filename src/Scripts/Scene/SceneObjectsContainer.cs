/*
 * Component holding an editable list of SceneObjectEntry items.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneObjectsContainer : MonoBehaviour {

	public List<SceneObjectEntry> objects = new List<SceneObjectEntry>();
}
