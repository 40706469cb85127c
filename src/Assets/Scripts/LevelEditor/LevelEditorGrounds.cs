/*
 * Fills the level editor's ground picker and swaps the ground in the scene. On enable it empties
 * groundsRoot, loads every GameObject under Resources/Grounds/, stores each in groundTemplates and
 * adds one button per prefab, named after it. SwitchGround uses the clicked button's name as the
 * key back into groundTemplates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelEditorGrounds : MonoBehaviour
{
    private string pathToGrounds = "Grounds/";
    /// <summary>
    /// A later prefab with the same name overwrites the earlier entry, though both still get a
    /// button.
    /// </summary>
    private Dictionary<string, GameObject> groundTemplates = new Dictionary<string, GameObject>();
    public Transform groundsRoot;
    public Transform obstaclesRoot;
    public Button groundButtonTemplate;

    // Private

    void ClearTransform(Transform trans)
    {
        for (int i = trans.childCount - 1; i >= 0; --i)
        {
            Destroy(trans.GetChild(i).gameObject);
        }
    }

    void InitializeGrounds()
    {
        ClearTransform(groundsRoot);

        GameObject[] grounds = Resources.LoadAll<GameObject>(pathToGrounds);

        foreach(var ground in grounds)
        {
            groundTemplates[ground.name] = ground;
            AddGroundButton(ground);
        }
    }

    public void SwitchGround(GameObject groundButton)
    {
        var lastGround = GameObject.FindGameObjectWithTag("GROUND_LEVEL");
        DestroyImmediate(lastGround);

        // An unknown button name throws a KeyNotFoundException; the rename drops Unity's "(Clone)"
        // suffix.
        var newGround = Instantiate(groundTemplates[groundButton.name]);
        newGround.name = groundButton.name;
    }

    void AddGroundButton(GameObject objectToCreate)
    {
        var newButton = Instantiate(groundButtonTemplate);
        newButton.transform.SetParent(groundsRoot, false);
        newButton.name = objectToCreate.name;

        var text = newButton.transform.GetChild(0).GetComponent<Text>();
        text.text = objectToCreate.name;

        newButton.gameObject.SetActive(true);
    }

    // Event handles
    void OnEnable()
    {
        InitializeGrounds();
    }
}
