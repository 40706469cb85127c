/*
 * Keeps each non-null object passed to it in a list, so those objects stay referenced.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreloaderDataHolder : MonoBehaviour {
	public List<Object> items = new List<Object>();

	public void AddItem(Object item){
		if (item == null)
			return;
		items.Add(item);
	}
}
