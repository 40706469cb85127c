/*
 * Sets up a debris piece: on every enable, such as reuse from a pool, it takes a random texture
 * and a fixed sorting layer and order. SetPaletteColor passes palette coordinates to its material.
 */
using UnityEngine;

public class DestructionPiece : MonoBehaviour
{
    #region Fields
    public Texture2D[] pieceTextures;
    public MeshRenderer mr;
    #endregion

    #region
    private void OnEnable()
    {
        mr.material.SetTexture("_MainTex", pieceTextures[Random.Range(0, pieceTextures.Length)]);
        mr.sortingLayerName = "DragableObjects";
        mr.sortingOrder = 2;
    }

    public void SetPaletteColor(Vector4 color)
    {
        // The halves are swapped: input (a, b, c, d) reaches colorPaletteUV as (c, d, a, b).
        Vector4 unityReadyCoordinates = Vector4.zero;
        unityReadyCoordinates.x = color.z;
        unityReadyCoordinates.y = color.w;
        unityReadyCoordinates.z = color.x;
        unityReadyCoordinates.w = color.y;

        mr.material.SetVector("colorPaletteUV", unityReadyCoordinates);
    }
    #endregion

}
