/*
 * Fills a palette container with one UI handle per entry in a DragablesGroup's uiHandles. Each
 * handle's ObjectUIHandle and UIOnDragInstantiateDragableObject components are swapped for a
 * LevelEditorUIHandle that points at the matching dragable prefab, then the layout is scrolled.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelEditorActiveGroupManager : MonoBehaviour
{
    public Transform container;
    public ScrollableHorizontalLayout layout;
    
    public GameObject AddUIHandle(ObjectUIHandle uiHandle)
    {
        ObjectUIHandle handle = Instantiate(uiHandle, container, false);
        handle.transform.localPosition = Vector2.zero;
        // Clearing the substance icon hides it in the editor palette.
        handle.substanceIcon.color = Color.clear;
        return handle.gameObject;
    }

    private void ClearTransformChildren()
    {
        for (int i = container.childCount - 1; i >= 0; --i)
        {
            Destroy(container.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Compares the first three underscore fields (indices 0 to 2): "A_1_S_W" and "A_1_S_G" match,
    /// "A_1_S_W" and "A_1_M_W" do not.
    /// </summary>
    private bool IsSameTypeAndSize(string left, string right)
    {
        string[] leftSplitted = left.Split('_');
        string[] rightSplitted = right.Split('_');

        for (int i = 0; i < 3; ++i)
        {
            if(leftSplitted[i] != rightSplitted[i])
            {
                return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// Destroy is deferred, so the old components remain until the end of the frame.
    /// objectToInstantiate is the first group dragable of the handle's size whose first three name
    /// fields match, or null when none does.
    /// </summary>
    public LevelEditorUIHandle InitializeUIHandle(GameObject handle, DragablesGroup group)
    {
        Destroy(handle.GetComponent<ObjectUIHandle>());
        Destroy(handle.GetComponent<UIOnDragInstantiateDragableObject>());
        LevelEditorUIHandle result = handle.AddComponent<LevelEditorUIHandle>();
        List<DragableObject> candidates = group.GetDragables((handle.name.Split('_')[2]));
        SVGImporter.SVGImage[] images = handle.GetComponentsInChildren<SVGImporter.SVGImage>();
        foreach (SVGImporter.SVGImage item in images)
        {
            item.SetNativeSize();
        }

        result.objectToInstantiate = candidates.Find((x) => IsSameTypeAndSize(x.name, handle.name));
        return result;
    }

    public void InitializeFromDragableGroup(DragablesGroup group)
    {
        ClearTransformChildren();
        foreach (ObjectUIHandle item in group.uiHandles)
        {
            GameObject ui = AddUIHandle(item);
            InitializeUIHandle(ui, group);
        }
        layout.Scroll(System.Single.MaxValue);
    }

  
}
