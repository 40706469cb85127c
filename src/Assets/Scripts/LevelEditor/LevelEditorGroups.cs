/*
 * Holds the level editor's groups of draggable prefabs and builds one selector button per group.
 * On enable, Initialize empties the container, clones buttonTemplate for each entry in groups with
 * the group's name as both object name and label, and selects the first one. Selecting reads the
 * button's name, looks up the group of that name and passes it to activeGroupManager, so button
 * names and group names must match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DragablesGroup
{
    public string name;
    public List<ObjectUIHandle> uiHandles = new List<ObjectUIHandle>();
    public List<DragableObject> dragables = new List<DragableObject>();

    public List<DragableObject> GetDragables(string size)
    {
        // Keeps dragables whose name's third underscore-separated part equals size, e.g. a_b_c
        // matches "c"; a name with fewer than three parts throws.
        return dragables.FindAll(x => x.name.Split('_')[2] == size);
    }

    public DragableObject GetDragableByName(string name)
    {
        return dragables.Find(x => x.name == name);
    }
}

public class LevelEditorGroupsManager : PersistentManager<LevelEditorGroupsManager>
{
    [Header("Itnernal")]
    public Transform container;
    public GameObject buttonTemplate;
    public LevelEditorActiveGroupManager activeGroupManager;

    [Header("Interface")]
    public string selectedGroupName = string.Empty;
    public List<DragablesGroup> groups = new List<DragablesGroup>();

    // Private

    void ClearTransform(Transform trans)
    {
        for (int i = trans.childCount - 1; i >= 0; --i)
        {
            Destroy(trans.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Returns the first group, in list order, holding a dragable with exactly this name, or null
    /// when none does.
    /// </summary>
    public DragablesGroup FindGroupOfObject(string name)
    {
        foreach (var group in groups)
        {
            var obj = group.dragables.Find(x => x.name == name);
            if (obj != null)
            {
                return group;
            }
        }

        return null;
    }

    UnityEngine.UI.Button CreateGroupButton(string groupName)
    {
        var newButton = GameObject.Instantiate(buttonTemplate, container, true);
        newButton.name = groupName;

        newButton.SetActive(true);
        newButton.transform.GetChild(0).GetComponent<Text>().text = groupName;

        return newButton.GetComponent<Button>();
    }

    void InitializeAvialableGroups()
    {
        ClearTransform(container);

        Button firstButton = null;
        foreach (var group in groups)
        {
            // Only the first created button is kept, so it can be selected after the loop; with no
            // groups nothing is selected.
            if (!firstButton)
            {
                firstButton = CreateGroupButton(group.name);
            }
            else
            {
                CreateGroupButton(group.name);
            }
        }

        // Innitialize our first group
        if (firstButton)
        {
            SetSelectedGroup(firstButton.gameObject);
        }
    }

    // Event handles

    public void SetSelectedGroup(GameObject go)
    {
        selectedGroupName = go.name;
        var group = groups.Find(g => g.name == selectedGroupName);

        activeGroupManager.InitializeFromDragableGroup(group);
    }

    public override void Initialize()
    {
        base.Initialize();
        InitializeAvialableGroups();
    }

    private void OnEnable()
    {
        Initialize();
    }
    
}
