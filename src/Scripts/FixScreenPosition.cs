/*
 * Every late update, in edit mode too, pins the object to a viewport-fraction or pixel position
 * converted through the main camera. A world offset is then added and z is forced to 0. Any other
 * mode leaves the offset alone as the position.
 */
using UnityEngine;
[ExecuteInEditMode]
public class FixScreenPosition : MonoBehaviour
{
    public PositionMode positionMode;
    public Vector3 position = new Vector3(0.5f, 0.5f);
    public Vector3 worldOffset = Vector3.zero;
    void LateUpdate()
    {
        Vector3 pos = Vector3.zero;
        if (positionMode == PositionMode.NORMALIZED)
        {
            pos = Camera.main.ViewportToWorldPoint(position);
        }
        else if (positionMode == PositionMode.PIXEL)
        {
            pos = Camera.main.ScreenToWorldPoint(position);
        }
        pos += worldOffset;
        pos.z = 0f;
        transform.position = pos;
    }
}
