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

    public float GetRealScale()
    {
        return scale;
    }
}
