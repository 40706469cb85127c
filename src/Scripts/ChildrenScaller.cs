/*
 * Forces every direct child's local scale to one shared value each frame, in edit mode as well.
 */
using UnityEngine;
[ExecuteInEditMode]
public class ChildrenScaller : MonoBehaviour
{
    public Vector3 scale = Vector3.one;
    void Update()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).localScale = scale;
        }
    }
}
