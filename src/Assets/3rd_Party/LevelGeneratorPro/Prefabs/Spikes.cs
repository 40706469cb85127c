/*
 * Scrolls a mesh renderer's texture sideways without end at spikesMovementSpeed per second and
 * sets its horizontal tiling from the object's x scale, so the pattern keeps its size as the
 * object is stretched.
 */
using UnityEngine;
using System.Collections;
using Deform;

public class Spikes : MonoBehaviour {

    public MeshRenderer mr;
    public float xScalePerTile = 8.65f;
    public float spikesMovementSpeed = 2;
    public float length = 1;

    IEnumerator SpikesMover() {
        while(true) {
            mr.material.mainTextureOffset += new Vector2(Time.deltaTime * spikesMovementSpeed, 0);
            yield return null;
        }
    }

    void Awake() {
        StartCoroutine(SpikesMover());
        RecalculateTextureTiling();
    }

    void RecalculateTextureTiling() {
        // Example: an x scale of 17.3 with xScalePerTile 8.65 repeats the texture twice; scale
        // changes after Awake are not picked up.
        mr.material.mainTextureScale = new Vector2(transform.localScale.x / xScalePerTile, 1);
    }
}
