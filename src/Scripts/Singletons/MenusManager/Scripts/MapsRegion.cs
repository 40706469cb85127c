/*
 * One region of the map: level widgets under mapsRoot, path Steps under connections named after
 * the level they lead to, and an optional wall. InitializeMaps hides each level's path, places the
 * region and wall from the first widget's world, and then sets each widget's background, stars and
 * lock. The drag handlers turn pointer movement on the world y axis into scrolling on the parent
 * Scroller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapsRegion : MonoBehaviour
{
    public string mapButtonsColorSeed = "SampleStudioRegion1";

    public RectTransform background;
    public RectTransform mapsRoot;
    public RectTransform cloud;
    public RectTransform connections;
    public MapWall wall;

    public float scrollMultiplier = 1.5f;


    /// <summary>
    /// World y of the pointer minus the y recorded at the last drag event.
    /// </summary>
    float dragDelta
    {
        get
        {
            return Camera.main.ScreenToWorldPoint(Input.mousePosition).y - dragPosition;
        }
    }

    float dragPosition;

    void Drag(float distance)
    {
        // The parent must have a Scroller; for example, a 0.4 world-unit pointer move scrolls 0.6
        // with the default multiplier of 1.5.
        transform.parent.GetComponent<Scroller>().Scroll(distance * scrollMultiplier);
    }

    public MapLevelWidget FindMapWidget(string name)
    {
        // Transform.Find with a plain name searches direct children only.
        Transform map = mapsRoot.Find(name);

        if (map)
            return map.GetComponent<MapLevelWidget>();
        else
            return null;
    }

    Steps GetConnectionSteps(string connectionName)
    {
        Transform connection = connections.Find(connectionName);

        if (connection)
            return connection.GetComponent<Steps>();
        else
            return null;
    }

    /// <summary>
    /// A found path can be in one of three states: shown static, hidden, or shown animated; a
    /// missing path is ignored.
    /// </summary>
    public void SetConnectionActive(string connectionName)
    {
        var steps = GetConnectionSteps(connectionName);

        if(steps)
        {
            steps.gameObject.SetActive(true);
            steps.SetStateStatic();
        }
    }

    public void SetConnectionInactive(string connectionName)
    {
        var steps = GetConnectionSteps(connectionName);

        if (steps)
        {
            steps.gameObject.SetActive(false);
        }
    }

    public void SetConnectionAnimated(string connectionName)
    {
        var steps = GetConnectionSteps(connectionName);

        if (steps)
        {
            steps.gameObject.SetActive(true);
            steps.SetStateAnimated();
        }
    }

    void UpdateDragPosition()
    {
        dragPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
    }

    public void OnBeginDrag(BaseEventData data)
    {
        UpdateDragPosition();
    }

    public void OnDragPerformed(BaseEventData data)
    {
        // Scrolls and then re-records the position, so each event scrolls only by the movement
        // since the previous one.
        Drag(dragDelta);
        UpdateDragPosition();
    }

    public void InitializeMaps()
    {
        float yPadding = 280f;
        float worldWallYPadding = 40;

        bool assignWorldWallYRestraints = false;

        for (int i = 0; i < mapsRoot.childCount; i++)
        {
            Transform child = mapsRoot.GetChild(i);
            // Every level's path is hidden first; Unblock may show it again, animated.
            SetConnectionInactive(child.name);

            if (child.name == "_CONNECTIONS_")
                continue;

            // Only the first child other than _CONNECTIONS_ decides the region's world, its wall
            // and its position.
            if (assignWorldWallYRestraints == false)
            {
                assignWorldWallYRestraints = true;

                if (wall)
                {
                    var world = LevelManager.FindGameWorldByMapName(child.name);

                    if (world != null)
                    {
                        wall.gameWorld = world;

                        if (GameManager.IsWorldUnlocked(world.id))
                        {
                            // The region must not be its parent's first child, and its previous
                            // sibling must be a RectTransform. corners[1] is that sibling's
                            // top-left corner in world space.
                            int index = this.transform.GetSiblingIndex();
                            var previous = (RectTransform)transform.parent.GetChild(index - 1);

                            Vector3[] corners = new Vector3[4];
                            previous.GetWorldCorners(corners);

                            Vector3 pos = transform.position;
                            // Unlocked worlds sit 40 above the previous region's top; for example,
                            // a top at 1000 gives 1040.
                            pos.y = corners[1].y + worldWallYPadding;
                            transform.position = pos;

                            wall.SetStateUnlocked();
                        }
                        else
                        {
                            int index = this.transform.GetSiblingIndex();
                            var previous = (RectTransform)transform.parent.GetChild(index - 1);

                            Vector3[] corners = new Vector3[4];
                            previous.GetWorldCorners(corners);

                            Vector3 pos = transform.position;
                            // Locked worlds sit 280 above instead (1280 in the same example),
                            // which leaves a wider gap.
                            pos.y = corners[1].y + yPadding;
                            transform.position = pos;

                            wall.SetStateLocked();
                        }

                        wall.SetRequiredStars(world.requiredStars);
                    }
                }
            }

            // The star record is read for every child, even one without a widget.
            int count = GameManager.GetLevelStarsRecord(child.name);
            var map = child.GetComponent<MapLevelWidget>();
            

            if (map)
            {
                // i counts every child, including _CONNECTIONS_, so backgrounds cycle through four
                // images by child position.
                map.SetBackgroundImage(i % 4);
                if (GameManager.IsLevelUnlocked(map.name))
                {
                    map.SetStarCount(count);
                    map.Unblock();

                    // Unlocked widgets are made interactable; locked ones keep their current
                    // interactable state.
                    map.GetComponent<Button>().interactable = true;
                }
                else
                {
                    map.Block();
                }
            }
        }
    }
}
