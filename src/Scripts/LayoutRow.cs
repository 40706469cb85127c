/*
 * Every late update, in edit mode too, spreads the direct children evenly along local x centred on
 * the parent and sets each child's local y to a fixed offset.
 */
using UnityEngine;
[ExecuteInEditMode]
public class LayoutRow : MonoBehaviour
{
    public float spacing = 0;
    public float yOffset = -2f;
    public float objectWidth = 100f;
    void LateUpdate()
    {
        var total = transform.childCount * objectWidth + spacing * transform.childCount - 1;
        var div = total / transform.childCount;
        for (int i = 0; i < transform.childCount; i++)
        {
            var obj = transform.GetChild(i);
            var oldLocalPosition = obj.localPosition;
            Vector3 newPosition = oldLocalPosition;
            // Positions step by total divided by the child count and are centred around 0. For
            // example, 3 children of width 100 with spacing 0 give a total of 299 and a step of
            // about 99.67, so x is about -99.67, 0 and 99.67.
            newPosition.x = i * div - (transform.childCount - 1) * div / 2f;
            newPosition.y = yOffset;
            obj.localPosition = newPosition;
        }
    }
}
