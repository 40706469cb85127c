/*
 * Every frame, in edit mode as well, copies layerName and order onto the sorting layer and order
 * of the MeshRenderer on this object, which must have one.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshRendererSorter : MonoBehaviour
{
    public string layerName;
    public int order;

	void Update ()
    {
        MeshRenderer mr = this.GetComponent<MeshRenderer>();
        mr.sortingLayerName = this.layerName;
        mr.sortingOrder = this.order;
	}
}
