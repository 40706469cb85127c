/*
 * Watches its trigger for solid (non-trigger) colliders. In destroy mode it explodes and destroys
 * them; otherwise it reports each collider once through OnItemDropped. Colliders tagged "Stand"
 * are skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DropDetector : MonoBehaviour {
	public Action<Collider2D> OnItemDropped;
	public bool destroyEverything;
	HashSet<Collider2D> items = new HashSet<Collider2D>();

	void OnTriggerEnter2D(Collider2D other){
		if(other.isTrigger){
			return;
		}
        // Destroyed colliders compare equal to null, so they are pruned first.
        items.RemoveWhere(x => x == null);
        if (items.Contains(other)){
            return;
        }
        if (other.tag == "Stand") {
            return;
        }
		if (destroyEverything){
			var colorToCube = other.GetComponent<ColorToCube>();
			if (colorToCube){
				colorToCube.Explode();
			}
			Destroy(other.gameObject);
			return;
		}
        items.Add(other);
		if (OnItemDropped != null){
			OnItemDropped(other);
		}
	}
}
