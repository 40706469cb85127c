/*
 * Base for collectable items: IsCollectable checks whether collection is possible now, and
 * TryCollect attempts it and reports success.
 */
using UnityEngine;

public abstract class CollectableItem : MonoBehaviour
{
    public abstract bool TryCollect();

    public abstract bool IsCollectable();
}
