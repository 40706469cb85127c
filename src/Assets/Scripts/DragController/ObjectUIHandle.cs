/*
 * Describes draggable blocks and the UI handles that create them. DragableObjectEntry pairs a
 * handle with a substance and a scale. Initialize picks a random palette color, shows it through a
 * material copy and sets the substance icon. It then copies the handle itself, its scale and its
 * color onto the drag-instantiate component, so the blocks it creates match the handle.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

[Serializable] public class DragableObjectEntry
{
    public const float SCALE_MULTIPLIER = 0.5f;
    public ObjectUIHandle uiHandle;

    public SubstanceType substance;
    public float scale = 1f;

    public DragableObjectEntry(ObjectUIHandle handle, SubstanceType subType)
    {
        uiHandle = handle;
        substance = subType;
    }

    /// <summary>
    /// Returns the stored scale as it is.
    /// </summary>
    public float GetRealScale()
    {
        return scale;
    }
}

public class ObjectUIHandle : MonoBehaviour
{
    public SubstanceType substance;
    public bool isRound;
    public float createObjectScale = 1f;
    /// <summary>
    /// The value stays zero until Initialize assigns a palette color.
    /// </summary>
    public Vector4 myCustomBlockColor = new Vector4(0f, 0f, 0f, 0f);

    [Header("References")]
    public UIOnDragInstantiateDragableObject dragInstantiate;
    public SVGImporter.SVGImage svgModel;
    public SVGImporter.SVGImage substanceIcon;

    public void Initialize()
    {
        // block colour from the palette, shown on the handle's model
        myCustomBlockColor = SubstanceManager.self.customBlocksColorPalette.GetNextRandomColor();

        // A per-handle copy keeps this color from changing other handles that share the base
        // material.
        Material mat = Instantiate(SubstanceManager.self.customBlocksMaterialUI);
        mat.SetVector("colorPaletteUV", myCustomBlockColor);
        svgModel.material = mat;

        substanceIcon.vectorGraphics = SubstanceManager.substanceIconMappings[substance];

        // parameters of the block created from this handle
        dragInstantiate.uiHandle = this;
        // Created blocks take the handle's scale and color, so Initialize must run before any
        // drag.
        dragInstantiate.createdObjectScale = createObjectScale;
        dragInstantiate.myCustomBlockColor = myCustomBlockColor;
    }
}
