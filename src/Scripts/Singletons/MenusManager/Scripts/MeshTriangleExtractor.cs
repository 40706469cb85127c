/*
 * The static GetTrianglesFromMesh ignores its mesh and returns null.
 */
using UnityEngine;

public class MeshTriangleExtractor : MonoBehaviour
{
    public static GameObject[] GetTrianglesFromMesh(Mesh mesh)
    {
        return null;
    }
}
