/*
 * Level asset holding draggable entries and scene objects to spawn, with virtual accessors that
 * subclasses may override.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu]
public class GameLevel : ScriptableObject
{
    public bool activeInEditor = false;
    public List<DragableObjectEntry> dragableObjects = new List<DragableObjectEntry>();
    public List<SceneObjectEntry> sceneObjects = new List<SceneObjectEntry>();

    public virtual DragableObjectEntry[] GetDragableObjects()
    {
        // Callers get a new array, so changing it leaves the list's membership intact.
        return dragableObjects.ToArray();
    }

    public virtual void CreateSceneObjects(Transform container)
    {
        foreach (var sceneObject in sceneObjects)
        {
            // Entries without a prefab are skipped instead of failing.
            if (sceneObject.prefab == null)
                continue;
            // The rotation is read as Euler degrees, and each object is parented to container.
            Instantiate(sceneObject.prefab, sceneObject.position, Quaternion.Euler(sceneObject.rotation), container);
        }
    }
}
