/*
 * Spawns a copy of a prefab at the mouse's world position, with z dropped to 0 by the Vector2
 * cast, then activates the rotation widget and hands it the new object's transform.
 */
using UnityEngine;
public class UIButtonSpawner : MonoBehaviour
{
    public GameObject objectToSpawn;
    public RotationWidget rotationWidget;
    public void StartDragging()
    {
        if (objectToSpawn)
        {
            var gObject = Instantiate(objectToSpawn);
            gObject.transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            rotationWidget.gameObject.SetActive(true);
            rotationWidget.objectToRotate = gObject.transform;
        }
    }
}
