/*
 * A hint window that, on enable, lifts every SVG renderer under each Stand onto a top sorting
 * layer. It remembers each renderer's previous layer and order so RestoreRenderersState can put
 * them back. Closing, through Close or the close button, restarts the level through the level
 * manager.
 */
using UnityEngine;

using SVGImporter;
using System.Collections.Generic;

public class HintContent : ManagedWindow
{
	public Canvas canvas;
	public Transform itemsContainer;
	public Transform background;
	Dictionary<SVGRenderer, SVGRendererEntry> renderers = new Dictionary<SVGRenderer, SVGRendererEntry>();
	public void RestoreRenderersState()
	{
		foreach(var r in renderers.Values)
		{
			r.RestoreState();
		}
	}
	protected override void OnEnable()
	{
		base.OnEnable();
		canvas.worldCamera = Camera.main;
		Stand[] stands = FindObjectsOfType<Stand>();
		// Clearing first matters because Dictionary.Add throws on a duplicate key, and the same
		// renderers are found again on every enable.
		renderers.Clear();
		// change all renderers
		foreach(var s in stands)
		{
			foreach(var r in s.GetComponentsInChildren<SVGRenderer>())
			{
				// The original layer and order are recorded before they are overwritten, so the
				// entry holds the values to restore.
				renderers.Add(r, new SVGRendererEntry(r, r.sortingLayerName, r.sortingOrder));	
				r.sortingLayerName = "TopMost";
				r.sortingOrder = 30001;
			}
		}
	}
	public void OnCloseButtonClicked()
	{
		LevelManager.findSelf.RestartLevel(true);
	}
	public void SetSize(Vector2 size, Vector2 position)
	{
		background.localScale = size;
		background.position = position;
	}
	public void AddToContainer(Transform t)
	{
		// Passing true keeps the item's world position and rotation when it moves into the
		// container.
		t.SetParent(itemsContainer,true);
	}
	public override void Close()
	{
		OnCloseButtonClicked();
	}
	class SVGRendererEntry 
	{
		public SVGRenderer renderer;
		public string sortingLayerName = string.Empty;
		public int sortingOrder;
		public SVGRendererEntry(SVGRenderer ren, string layerName, int order)
		{
			renderer = ren;
			sortingLayerName = layerName;
			sortingOrder = order;
		}
		public void RestoreState()
		{
			renderer.sortingLayerName = sortingLayerName;
			renderer.sortingOrder = sortingOrder;
		}
	}
}
