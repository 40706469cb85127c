/*
 * Builds the collectables palette each time it is enabled: one 200×200 button per item in
 * LevelEditor's avialableCollectableItems. Each button shows the item's sprite, or its name when
 * it has none. Pressing a button spawns a copy of the item, selects it and starts dragging it, so
 * it follows the pointer from the press onward.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelEditorCollectableItemsPanel : MonoBehaviour
{
    [Header("References")]
    public Transform container;
    public Sprite buttonBackground;

    private void ClearTransformChildren()
    {
        for (int i = container.childCount - 1; i >= 0; --i)
        {
            Destroy(container.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Builds the button by hand: a root rect, a "Model" child with a sliced background, and an
    /// icon or text inside it.
    /// </summary>
    private void CreateButton(CollectableItem item)
    {
        GameObject go = new GameObject(item.name);
        go.transform.SetParent(container, false);
        RectTransform rect = go.AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(200, 200);

        GameObject model = new GameObject("Model");
        RectTransform modelRect = model.AddComponent<RectTransform>();
        Image background = model.AddComponent<Image>();
        background.sprite = buttonBackground;
        background.type = Image.Type.Sliced;
        model.transform.SetParent(go.transform, false);
        modelRect.sizeDelta = new Vector2(200, 200);
        modelRect.anchoredPosition = Vector2.zero;

        // Uses the first SpriteRenderer among the item's children; an item without one gets a text
        // label with its name instead.
        SpriteRenderer child = item.GetComponentInChildren<SpriteRenderer>();
        if (child)
        {
            GameObject icon = new GameObject("Icon");
            RectTransform iconRect = icon.AddComponent<RectTransform>();
            Image iconImg = icon.AddComponent<Image>();
            iconRect.SetParent(modelRect, false);
            iconRect.anchoredPosition = Vector2.zero;
            iconImg.sprite = child.sprite;
            iconImg.SetNativeSize();
        }
        else
        {
            GameObject icon = new GameObject("Text");
            RectTransform iconRect = icon.AddComponent<RectTransform>();
            Text iconText = icon.AddComponent<Text>();
            iconRect.SetParent(modelRect, false);
            iconText.text = item.name;
            iconRect.anchoredPosition = Vector2.zero;
            iconRect.sizeDelta = new Vector2(200, 200);
        }
       
        // PointerDown fires on press rather than release, so the new item is created while the
        // button is still held.
        EventTrigger trigger = go.AddComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((data) => { OnButtonClicked(item); });
        trigger.triggers.Add(entry);

        // The Button gives colour-tint feedback on the background; spawning comes only from the
        // EventTrigger above.
        Button button = go.AddComponent<Button>();
        button.transition = Selectable.Transition.ColorTint;
        button.targetGraphic = background;
    }

    /// <summary>
    /// Sets up the item like LevelEditor's collectable instances, with DragableObject disabled and
    /// open X limits, but also selects it and starts a drag.
    /// </summary>
    private void CreateItemInstance(CollectableItem item)
    {
        CollectableItem collectable = Instantiate(item);
        collectable.name = item.name;
        DragableObject dragableComponent = collectable.gameObject.AddComponent<DragableObject>();
        dragableComponent.enabled = false;
        dragableComponent.minPosX = float.MinValue;
        dragableComponent.maxPosX = float.MaxValue;
        LevelEditorDragableObject levelEditorDragableObject = collectable.gameObject.AddComponent<LevelEditorDragableObject>();
        levelEditorDragableObject.Select();
        // Called after Select, so this zero offset is the last one passed to BeginDrag.
        dragableComponent.BeginDrag(Vector3.zero);
    }

    private void OnButtonClicked(CollectableItem item)
    {
        CreateItemInstance(item);
    }

    private void InitializeItems()
    {
        ClearTransformChildren();
        foreach (var item in LevelEditor.findSelf.avialableCollectableItems)
        {
            CreateButton(item);
        }
    }

    /// <summary>
    /// Rebuilds on every enable, so the buttons reflect the current item list each time the panel
    /// is shown.
    /// </summary>
    private void OnEnable()
    {
        InitializeItems();
    }
}
