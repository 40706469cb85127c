/*
 * Runs the in-game level editor. Each frame, Update polls the keyboard and mouse to delete,
 * rotate, flip, retype, drop or convert the single selected object held in currentDragable. Public
 * methods serve UI buttons that clear the scene, zoom the camera, switch palette panels, play, and
 * save or load levels as JSONLevel files. Loading rebuilds the scene from a file's stand,
 * dragable, ground and collectable entries. The path of the last saved or loaded file goes into a
 * file named lastLoadedLevel, which Start reads to reopen that level. Size, type and group index
 * are read from underscore-separated fields of object names.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// Other scripts reach the single editor instance through LevelEditor.findSelf and
/// LevelEditor.self.
/// </summary>
public class LevelEditor : PersistentManager<LevelEditor>
{
    /// <summary>
    /// Resolves an object name to its DragablesGroup, which supplies the prefabs used when loading
    /// and retyping.
    /// </summary>
    public LevelEditorGroupsManager groupsManager;
    /// <summary>
    /// Parent of every object made by CreateNewDragable.
    /// </summary>
    public Transform objectsContainer;
    /// <summary>
    /// The selected object that every Update handler acts on; when it is null each handler returns
    /// early. It is set by SetCurrentDragableObject, LoadLevel and type changes, and cleared by the
    /// clear methods and by dropping.
    /// </summary>
    public GameObject currentDragable { get; private set; }

    /// <summary>
    /// Last level loaded or saved; Play reads its name, so a level must have been loaded or saved
    /// before Play is used.
    /// </summary>
    public JSONLevel currentLevel;
    /// <summary>
    /// True while a left-button drag is rotating the selection; reset whenever the selection
    /// changes or is cleared.
    /// </summary>
    private bool rotating = false;
    public Text levelNameText;
    /// <summary>
    /// Each LevelEditorDragableObject gives its SVG renderer a separate instance of this material.
    /// </summary>
    public Material fixedSVGMaterial;

    /// <summary>
    /// klocki and activeGroup are shown together in dragables mode, and pily and activeObjects in
    /// grounds mode; the SwitchTo methods toggle them.
    /// </summary>
    public GameObject klocki;
    public GameObject activeGroup;

    public GameObject pily;
    public GameObject activeObjects;

    public GameObject collectableObjects;

    public GameMode gameModeStars;
    
    /// <summary>
    /// Prefabs matched by name when loading collectable entries; the collectables panel also lists
    /// them as buttons.
    /// </summary>
    public List<CollectableItem> avialableCollectableItems = new List<CollectableItem>();

    /// <summary>
    /// Order used when right-click cycles the type; number keys 1 to 6 pick entries 0 to 5
    /// directly, and entry 0 is reported when nothing is selected.
    /// </summary>
    private List<string> typesRotationList = new List<string>() { "W", "MET", "G", "F", "N", "MAG" };

    /// <summary>
    /// Pointer offset from the selection's centre in world space, from the previous frame of a
    /// mouse rotation.
    /// </summary>
    private Vector2 rotationLastPos = Vector2.zero;

    /// <summary>
    /// Collects objects tagged "Dropable"; an entry is null where a tagged object has no
    /// DragableObject. The two methods below do the same for the "Collectable" and "Stand" tags.
    /// </summary>
    public DragableObject[] GetAllDragableObjects()
    {
        GameObject[] toCast = GameObject.FindGameObjectsWithTag("Dropable");
        DragableObject[] result = new DragableObject[toCast.Length];
        for (int i = 0; i < toCast.Length; ++i)
        {
            result[i] = toCast[i].GetComponent<DragableObject>();
        }
        return result;
    }

    public CollectableItem[] GetAllCollectableItems()
    {
        GameObject[] toCast = GameObject.FindGameObjectsWithTag("Collectable");
        CollectableItem[] result = new CollectableItem[toCast.Length];
        for (int i = 0; i < toCast.Length; ++i)
        {
            result[i] = toCast[i].GetComponent<CollectableItem>();
        }
        return result;
    }

    public Stand[] GetAllStands()
    {
        GameObject[] toCast = GameObject.FindGameObjectsWithTag("Stand");
        Stand[] result = new Stand[toCast.Length];
        for (int i = 0; i < toCast.Length; ++i)
        {
            result[i] = toCast[i].GetComponent<Stand>();
        }
        return result;
    }

    public void PutToContainer(Transform t)
    {
        // Passing true keeps the object's world position, rotation and scale while it is
        // reparented.
        t.SetParent(objectsContainer, true);
    }

    /// <summary>
    /// Called from LevelEditorDragableObject.Select; resetting rotating stops a rotation begun on
    /// the previous object from carrying over to the new one.
    /// </summary>
    public void SetCurrentDragableObject(DragableObject dragable)
    {
        currentDragable = dragable.gameObject;
        rotating = false;
    }

    /// <summary>
    /// Removes objects by tag: "Dropable" first, then "Stand".
    /// </summary>
    public void ClearAll()
    {
        ClearDragables();
        ClearStands();
    }

    /// <summary>
    /// Finds objects by component rather than by tag, so stands and dragables go whatever their
    /// current tag. LoadLevel uses this before rebuilding the scene.
    /// </summary>
    public void ClearAllNoConfirm()
    {
        currentDragable = null;
        rotating = false;
        foreach (DragableObject item in GameObject.FindObjectsOfType<DragableObject>())
        {
            Destroy(item.gameObject);
        }
        foreach (Stand item in GameObject.FindObjectsOfType<Stand>())
        {
            Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// Deselects, then removes every object tagged "Dropable"; Destroy takes effect at the end of
    /// the frame.
    /// </summary>
    public void ClearDragables()
    {
        bool result = true;
        if (result)
        {
            currentDragable = null;
            rotating = false;
            GameObject[] objectsToDelete = GameObject.FindGameObjectsWithTag("Dropable");
            foreach (GameObject item in objectsToDelete)
            {
                Destroy(item);
            }
        }
    }

    /// <summary>
    /// Removes only objects tagged "Stand" and leaves the selection as it is.
    /// </summary>
    public void ClearStands()
    {
        bool result = true;
        if (result)
        {
            GameObject[] standsToDelete = GameObject.FindGameObjectsWithTag("Stand");
            foreach (GameObject item in standsToDelete)
            {
                Destroy(item);
            }
        }
    }

    /// <summary>
    /// Saves the scene under the current level's name first, so the level that is played matches
    /// what is on screen. It then hands that name to LevelManager through a static field and loads
    /// the scene with build index 3.
    /// </summary>
    public void Play()
    {
        SaveCurrentLevel("Assets/Resources/JSONLevels/" + currentLevel.name + ".json");

        LevelManager.levelToLoad = currentLevel.name;
        ObjectsDestroyer.levelToLoadIndex = 2;

        SceneManager.LoadScene(3);
    }

    /// <summary>
    /// Keeps the segments from "Assets" onward, each followed by a slash:
    /// "C:/Proj/Assets/Resources/a.json" gives "Assets/Resources/a.json/". A path with no "Assets"
    /// segment gives an empty string.
    /// </summary>
    private string GetProjectRelativePath(string path)
    {
        string[] splitPath = path.Split('/');
        path = string.Empty;
        int index = 0;
        for (; index < splitPath.Length; ++index)
        {
            if(splitPath[index] == "Assets")
            {
                break;
            }
        }
        for (; index < splitPath.Length; ++index)
        {
            path = path + splitPath[index] + "/";
        }
        return path;
    }

    private void FillGameLevelData(NormalGameLevel gameLevel)
    {
    }

    /// <summary>
    /// The level is named after the file without its extension, so ".../Level5.json" is stored as
    /// "Level5". The camera's orthographic size is stored with it.
    /// </summary>
    public void SaveCurrentLevel(string path)
    {
        JSONLevel jsonLevel = new JSONLevel();
        jsonLevel.CaptureFromLevelEditor();
        jsonLevel.name = Path.GetFileNameWithoutExtension(path);
        jsonLevel.cameraSize = Camera.main.orthographicSize;
        jsonLevel.SaveToFile(path);

        // Re-reads the written file so currentLevel holds what is on disk, not the in-memory
        // object.
        currentLevel = JSONLevel.LoadFromFile(path);
        levelNameText.text = jsonLevel.name;
        // A relative path, so it lands in the working directory; Start reads it back on the next
        // run.
        File.WriteAllText("lastLoadedLevel", path);
    }

    public void Save()
    {

    }

    public void SaveAs()
    {

    }

    /// <summary>
    /// The added DragableObject is disabled, so the item does not drag on its own. While it stays
    /// disabled, LevelEditorDragableObject.Update calls its Update each frame. Open X limits let it
    /// be placed anywhere horizontally.
    /// </summary>
    private CollectableItem CreateCollectableItemInstance(CollectableItem item)
    {
        CollectableItem collectable = Instantiate(item);
        collectable.name = item.name;
        DragableObject dragableComponent = collectable.gameObject.AddComponent<DragableObject>();
        dragableComponent.enabled = false;
        dragableComponent.minPosX = float.MinValue;
        dragableComponent.maxPosX = float.MaxValue;
        
        collectable.gameObject.AddComponent<LevelEditorDragableObject>();
        return collectable;
    }

    /// <summary>
    /// An empty path does nothing. Otherwise the method loads the file, clears the scene, rebuilds
    /// stands, then dragables, ground and collectables, and finally updates the name label,
    /// lastLoadedLevel and the camera size.
    /// </summary>
    public void LoadLevel(string path)
    {
        if (path.Length > 0)
        {
            currentLevel = JSONLevel.LoadFromFile(path);
            currentLevel.name = Path.GetFileNameWithoutExtension(path);
            // Writes the file back so the stored name matches the file name.
            currentLevel.SaveToFile(path);

            ClearAllNoConfirm();

            // Each stand is built as currentDragable because ConverCurrentToStand acts only on
            // currentDragable. The loop does not set currentDragable for dragables, so after
            // loading the last stand stays selected.
            foreach (LevelObjectEntry item in currentLevel.standEntries)
            {
                DragablesGroup group = groupsManager.FindGroupOfObject(item.name);
                DragableObject dragable = group.GetDragableByName(item.name);
                currentDragable = CreateNewDragable(dragable, item.position, Quaternion.Euler(item.rotation)).gameObject;
                currentDragable.GetComponent<LevelEditorDragableObject>().flipX = item.flipX;
                currentDragable.GetComponent<LevelEditorDragableObject>().flipY = item.flipY;

                // Flips are restored by negating a scale axis, the same way FlipCurrentHorizontal
                // and FlipCurrentVertical do it, so a loaded flipped object matches one flipped by
                // hand.
                if (item.flipX)
                {
                    Vector3 newScale = currentDragable.transform.localScale;
                    newScale.x *= -1;
                    currentDragable.transform.localScale = newScale;
                }

                if (item.flipY)
                {
                    Vector3 newScale = currentDragable.transform.localScale;
                    newScale.y *= -1;
                    currentDragable.transform.localScale = newScale;
                }

                ConverCurrentToStand();
            }

            foreach (LevelObjectEntry item in currentLevel.dragableObjectEntries)
            {
                DragablesGroup group = groupsManager.FindGroupOfObject(item.name);
                DragableObject dragable = group.GetDragableByName(item.name);
                DragableObject result = CreateNewDragable(dragable, item.position, Quaternion.Euler(item.rotation));
                result.GetComponent<LevelEditorDragableObject>().flipX = item.flipX;
                result.GetComponent<LevelEditorDragableObject>().flipY = item.flipY;

                if (item.flipX)
                {
                    Vector3 newScale = result.transform.localScale;
                    newScale.x *= -1;
                    result.transform.localScale = newScale;
                }

                if (item.flipY)
                {
                    Vector3 newScale = result.transform.localScale;
                    newScale.y *= -1;
                    result.transform.localScale = newScale;
                }

                // Loaded dragables are released at once instead of staying held.
                result.StartFallingDown();
            }


            // The scene's ground is replaced only when the file names one; an empty name keeps the
            // current ground.
            if(currentLevel.ground.name.Length > 0)
            {
                GameObject previousGroundLevel = GameObject.FindGameObjectWithTag("GROUND_LEVEL");
                if(previousGroundLevel)
                {
                    // DestroyImmediate removes the old ground now rather than at the end of the
                    // frame, so it is gone before the new one is created.
                    DestroyImmediate(previousGroundLevel);
                }

                // The name "GroundLevel" is loaded as the prefab "GroundLevel_Pily", and
                // currentLevel keeps the new name.
                if(currentLevel.ground.name == "GroundLevel")
                {
                    currentLevel.ground.name = "GroundLevel_Pily";
                }

                string groundLevelPath = "Grounds/" + currentLevel.ground.name;
                // Loaded from a Resources/Grounds prefab. The camera rescaler then tracks the new
                // ground.
                DropDetector loaded = Resources.Load<DropDetector>(groundLevelPath);
                DropDetector groundLevel = Instantiate(loaded);
                groundLevel.name = loaded.name;

                FindObjectOfType<CameraRescaler>().objectToTrack = groundLevel.transform;
                groundLevel.destroyEverything = true;
            }

            // Scene collectables are replaced only when the file lists at least one. Entries whose
            // name matches no item in avialableCollectableItems are skipped.
            if (currentLevel.collectableEntries.Count > 0)
            {
                GameObject[] objectsToDelete = GameObject.FindGameObjectsWithTag("Collectable");
                foreach (GameObject item in objectsToDelete)
                {
                    DestroyImmediate(item.gameObject);
                }
                foreach (LevelObjectEntry entry in currentLevel.collectableEntries)
                {
                    CollectableItem collectable = avialableCollectableItems.Find((x) => x.name == entry.name);
                    if (collectable)
                    {
                        CollectableItem res = CreateCollectableItemInstance(collectable);
                        res.transform.position = entry.position;
                        res.transform.rotation = Quaternion.Euler(entry.rotation);
                        res.name = collectable.name;
                    }
                }
            }

            levelNameText.text = Path.GetFileNameWithoutExtension(path);
            File.WriteAllText("lastLoadedLevel", path);
            // The camera size is restored last, after every object exists.
            FindObjectOfType<CameraRescaler>().SetCameraScale(currentLevel.cameraSize);
        }
    }

    public void Load()
    {
  
    }

    /// <summary>
    /// Each press changes the orthographic size by this step; with 0.25, a size of 5 becomes 4.75
    /// after CameraPlus (zoom in) or 5.25 after CameraMinus (zoom out).
    /// </summary>
    public float cameraSizeStep = 0.25f;
    public void CameraPlus()
    {
        FindObjectOfType<CameraRescaler>().SetCameraScale(Camera.main.orthographicSize - cameraSizeStep);
    }

    public void CameraMinus()
    {
        FindObjectOfType<CameraRescaler>().SetCameraScale(Camera.main.orthographicSize + cameraSizeStep);
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the later handlers in this Update still see
    /// the object. From the next frame it compares equal to null, and the handlers skip it.
    /// </summary>
    private void HandleDragableDelete()
    {
        if(!currentDragable)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete))
        {
            Destroy(currentDragable);
        }
    }

    /// <summary>
    /// Type is the fourth underscore field (index 3): a name shaped like A_1_S_W gives "W".
    /// </summary>
    private string GetCurrentDragableType()
    {
        if(!currentDragable)
        {
            return typesRotationList[0];
        }
        return currentDragable.name.Split('_')[3];
    }

    /// <summary>
    /// Size is the third underscore field (index 2); "S" is returned when nothing is selected.
    /// </summary>
    private string GetCurrentDragableSize()
    {
        if (!currentDragable)
        {
            return "S";
        }
        return currentDragable.name.Split('_')[2];
    }

    /// <summary>
    /// Wraps around the list, so "MAG" gives "W". A type that is not in the list has index -1, so
    /// the first entry is returned.
    /// </summary>
    private string GetNextType(string type)
    {
        int index = typesRotationList.IndexOf(type);
        if(index == typesRotationList.Count - 1)
        {
            return typesRotationList[0];
        }
        return typesRotationList[index + 1];
    }

    /// <summary>
    /// Compares the second underscore field (index 1), not the type field.
    /// </summary>
    private bool IsSameType(GameObject left, GameObject right)
    {
        return GetDragableGroupIndex(left) == GetDragableGroupIndex(right);
    }

    private string GetDragableGroupIndex(GameObject dragable)
    {
        return dragable.name.Split('_')[1];
    }

    private string GetDragableType(GameObject dragable)
    {
        return dragable.name.Split('_')[3];
    }

    private string GetDragableSize(GameObject dragable)
    {
        return dragable.name.Split('_')[2];
    }

    /// <summary>
    /// Copies a prefab into the editor. The name is reset to the source name to drop the "(Clone)"
    /// suffix Instantiate adds, which keeps the underscore fields parseable. The Substance
    /// component type and its parameters both come from the source name's substance suffix, and
    /// Initialize runs only after the parameters are copied. SkipAnimation makes the object appear
    /// at full scale immediately.
    /// </summary>
    private DragableObject CreateNewDragable(DragableObject src, Vector3 position, Quaternion rotation)
    {
        DragableObject dragable = GameObject.Instantiate(src);
        dragable.gameObject.AddComponent<LevelEditorDragableObject>();
        dragable.transform.rotation = rotation;
        dragable.transform.position = position;
        dragable.name = src.name;

        Substance substance = dragable.gameObject.AddComponent(
                    SubstanceManager.GetSubstanceComponent(
                        SubstanceManager.suffixToSubstance[ObjectsNameParser.GetObjectSubstance(src)])) as Substance;
        
        SubstanceManager.CopyParameters(
            SubstanceManager.GetSubstanceTemplate(
                SubstanceManager.suffixToSubstance[ObjectsNameParser.GetObjectSubstance(src)]),
                substance);
        substance.Initialize();
        
        dragable.GetComponent<AnimationScale>().SkipAnimation();
        PutToContainer(dragable.transform);
        return dragable;
    }

    private void RotateType()
    {
        string currentType = GetCurrentDragableType();
        string nextType = GetNextType(currentType);
        rotating = false;
        ChangeCurrentDragableType(nextType);
    }

    /// <summary>
    /// Callers make sure something is selected. The method looks in the same DragablesGroup for an
    /// object with the same size, the requested type and the same group index; if there is none,
    /// nothing changes. The replacement is a fresh prefab copy at the old position and rotation, so
    /// stand status has to be reapplied.
    /// </summary>
    private void ChangeCurrentDragableType(string nextType)
    {
        bool isStand = currentDragable.tag == "Stand";

        DragablesGroup group = groupsManager.FindGroupOfObject(currentDragable.name);
        if (group != null)
        {
            Quaternion currentRot = currentDragable.transform.rotation;
            Vector3 currentPos = currentDragable.transform.position;
            string size = GetCurrentDragableSize();
            // Held apart because currentDragable is reassigned before the old object is destroyed,
            // and the search lambda needs the original.
            GameObject currentDrag = currentDragable;
            DragableObject match = group.GetDragables(size).Find(
                (x) => 
                GetDragableSize(x.gameObject) == size
                && GetDragableType(x.gameObject) == nextType
                && IsSameType(currentDrag.gameObject, x.gameObject));
            if (match == null)
            {
                return;
            }
            currentDragable = CreateNewDragable(match, currentPos, currentRot).gameObject;
            Destroy(currentDrag);

            if (isStand)
            {
                ConverCurrentToStand();
            }
        }
    }

    /// <summary>
    /// A stand is a dragable with its DragableObject disabled, a solid (non-trigger) collider, no
    /// substance spawning and a grey tint. A Stand left disabled by an earlier toggle is re-enabled
    /// rather than added again.
    /// </summary>
    private void ConverCurrentToStand()
    {
        currentDragable.tag = "Stand";
        Stand standComponent = currentDragable.GetComponent<Stand>();
        if (standComponent)
        {
            standComponent.enabled = true;
        }
        else
        {
            standComponent = currentDragable.AddComponent<Stand>();
        }
        
        currentDragable.GetComponent<DragableObject>().enabled = false;
        currentDragable.GetComponent<Collider2D>().isTrigger = false;
        standComponent.spawnSubstance = false;
        currentDragable.GetComponent<DragableObject>().svgRenderer.color = new Color(0.5f, 0.5f, 0.5f, 1);
    }

    /// <summary>
    /// Reverses ConverCurrentToStand. The Stand component is only disabled, so converting back
    /// reuses it.
    /// </summary>
    private void ConvertCurrentToDragable()
    {
        currentDragable.tag = "Dropable";
        currentDragable.GetComponent<DragableObject>().enabled = true;
        currentDragable.GetComponent<Collider2D>().isTrigger = true;
        Stand standComponent = currentDragable.GetComponent<Stand>();
        if (standComponent)
        {
            standComponent.enabled = false;
        }
        currentDragable.GetComponent<DragableObject>().svgRenderer.color = Color.white;
    }

    private void ConvertCurrentToStandOrDragable()
    {
        bool isDragable = currentDragable.tag != "Stand";

        if (isDragable)
        {
            ConverCurrentToStand();
        }
        else
        {
            ConvertCurrentToDragable();
        }
    }

    /// <summary>
    /// Right-click cycles the type only when the pointer is inside the selection's collider.
    /// KeyCode.Alpha1 + i relies on Alpha1 to Alpha6 being consecutive enum values. Key 7 toggles
    /// between stand and dragable.
    /// </summary>
    private void HandleDragableTypeChange()
    {
        if (!currentDragable)
        {
            return;
        }
        if (Input.GetMouseButtonDown(1) &&
            currentDragable.GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)))
        {
            RotateType();
        }

        for (int i = 0; i < 6; ++i)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1 + i))
            {
                ChangeCurrentDragableType(typesRotationList[i]);
            }
        }

        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            ConvertCurrentToStandOrDragable();
        }
    }

    private void HandleDroppingItem()
    {
        if(!currentDragable)
        {
            return;
        }

        // Space releases a non-stand object to fall and deselects it; stands ignore the key.
        if(Input.GetKeyDown(KeyCode.Space) && currentDragable.tag != "Stand")
        {
            currentDragable.GetComponent<DragableObject>().StartFallingDown();
            currentDragable = null;
        }
    }

    private void HandleDragableRotate()
    {
        if (!currentDragable)
        {
            return;
        }

        // Keyboard and mouse rotation are both skipped while the object is being dragged or a move
        // has begun.
        if(currentDragable.GetComponent<DragableObject>().dragging)
        {
            return;
        }
        if(currentDragable.GetComponent<DragableObject>().moveBegan)
        {
            return;
        }

        if(Input.GetKeyDown(KeyCode.R))
        {
            Vector3 current = currentDragable.transform.rotation.eulerAngles;
            // R steps down a 45-degree snap: z=90 gives 45, and z=50 gives 0 because integer
            // division turns 50/45 into 1. CeilToInt first makes 89.9999 count as 90.
            current.z = ((Mathf.CeilToInt(current.z) / 45) - 1) * 45;
            currentDragable.transform.rotation = Quaternion.Euler(current);
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            Vector3 current = currentDragable.transform.rotation.eulerAngles;
            // E steps up the same way: z=0 gives 45, and z=50 gives 90.
            current.z = ((Mathf.CeilToInt(current.z) / 45) + 1) * 45;
            currentDragable.transform.rotation = Quaternion.Euler(current);
            
        }

        if (!rotating)
        {
            // A left press that is not over UI starts a mouse rotation and records the starting
            // offset.
            if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
            {
                rotating = true;
                rotationLastPos = (Vector2)(Camera.main.ScreenToWorldPoint(Input.mousePosition) - currentDragable.transform.position);
            }
        }

        if(rotating)
        {
            if(Input.GetMouseButtonUp(0))
            {
                rotating = false;
                return;
            }

            Vector2 currentRotatePos = (Vector2)(Camera.main.ScreenToWorldPoint(Input.mousePosition) - currentDragable.transform.position);

            // Vector2.Angle is unsigned (0 to 180), so the sign of the cross product's z gives the
            // direction. Moving from (1,0) to (0,1) gives 90 degrees with z=1, a +90
            // counterclockwise turn.
            float sign = Mathf.Sign(Vector3.Cross(rotationLastPos, currentRotatePos).z);

            float angle = Vector2.Angle(rotationLastPos, currentRotatePos);
            currentDragable.transform.Rotate(0, 0, angle * sign);

            // Storing the offset makes each frame rotate only by that frame's increment.
            rotationLastPos = currentRotatePos;
        }
    }

    /// <summary>
    /// Toggles the stored flag and negates the Y scale, so two flips restore the original.
    /// FlipCurrentHorizontal does the same on X.
    /// </summary>
    private void FlipCurrentVertical()
    {
        bool newFlipY = !currentDragable.GetComponent<LevelEditorDragableObject>().flipY;
        currentDragable.GetComponent<LevelEditorDragableObject>().flipY = newFlipY;
        Vector3 newScale = currentDragable.transform.localScale;
        newScale.y *= -1;
        currentDragable.transform.localScale = newScale;
    }

    private void FlipCurrentHorizontal()
    {
        bool newFlipX = !currentDragable.GetComponent<LevelEditorDragableObject>().flipX;
        currentDragable.GetComponent<LevelEditorDragableObject>().flipX = newFlipX;
        Vector3 newScale = currentDragable.transform.localScale;
        newScale.x *= -1;
        currentDragable.transform.localScale = newScale;
    }

    private void HandleFlipping()
    {
        if (!currentDragable)
        {
            return;
        }

        if(Input.GetKeyDown(KeyCode.V))
        {
            FlipCurrentVertical();
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            FlipCurrentHorizontal();
        }
    }

    /// <summary>
    /// Shows only the dragables palette; SwitchToGrounds and SwitchToCollectableItems each show
    /// only their own panels.
    /// </summary>
    public void SwitchToDragables()
    {
        klocki.SetActive(true);
        activeGroup.SetActive(true);
        pily.SetActive(false);
        activeObjects.SetActive(false);
        collectableObjects.SetActive(false);
    }

    public void SwitchToGrounds()
    {
        klocki.SetActive(false);
        activeGroup.SetActive(false);
        pily.SetActive(true);
        activeObjects.SetActive(true);
        collectableObjects.SetActive(false);
    }

    public void SwitchToCollectableItems()
    {
        klocki.SetActive(false);
        activeGroup.SetActive(false);
        pily.SetActive(false);
        activeObjects.SetActive(false);
        collectableObjects.SetActive(true);
    }

    void Update()
    {
        // Handlers run in this fixed order each frame, and each returns early when nothing is
        // selected.
        HandleDragableDelete();
        HandleDragableRotate();
        HandleDragableTypeChange();
        HandleDroppingItem();
        HandleFlipping();

    }

    // Use this for initialization
    void Start()
    {
        // Reopens the last saved or loaded level; empty file content is ignored by LoadLevel.
        if(File.Exists("lastLoadedLevel"))
        {
            string path = File.ReadAllText("lastLoadedLevel");
            LoadLevel(path);
    }
    }
}
