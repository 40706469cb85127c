/*
 * Passes the camera's rendered image through a material into the target, in edit mode as well.
 */
using UnityEngine;
[ExecuteInEditMode]
public class ImageEffectsApplier : MonoBehaviour
{
    public Material effect;
    void OnRenderImage(RenderTexture rt, RenderTexture target)
    {
        Graphics.Blit(rt, target, effect);
    }
}
