using UnityEngine;

/// <summary>
/// Forces the GameObject to ignore rotation (but keep it's children) to simulate 2D workspace in 3D worlds
/// </summary>
[ExecuteInEditMode]
public class RotationFreezer : MonoBehaviour
{
    /// <summary>
    /// Runs after Update, so it overrides any rotation set earlier in the frame. Children keep
    /// their local rotations.
    /// </summary>
    void LateUpdate()
    {
        transform.rotation = Quaternion.identity;
    }
}
