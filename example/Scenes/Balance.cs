// Scene 5: the Balance scripts' rigid-body drag (UIButtonSpawner, DragableRigidbody, the rotation widget).
using UnityEngine;

public static partial class Host
{
    static void BuildBalance() { }
}
