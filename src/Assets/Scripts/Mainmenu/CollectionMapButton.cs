/*
 * One map tile in the collection grid. Its setters show locked or unlocked state, the star count,
 * the name, the background and the connector toward the next tile. Drag events are forwarded to
 * the parent ScrollRect so dragging on a tile still scrolls the list. The drag flag is used to
 * ignore clicks while a drag is in progress.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CollectionMapButton : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler
{

    #region custom type
    /// <summary>
    /// Top through Left (0 to 3) are used as indices into connections, so that array must follow
    /// this order. None (-1) matches no index and hides every connector.
    /// </summary>
    public enum Side
    {
        None = -1,
        Top,
        Right,
        Bottom,
        Left,
    }
    #endregion

    #region references
    [Header("References")]
    public GameObject padlock;
    public GameObject starsRoot;
    public GameObject mapNamePlate;
    public Text mapNameText;
    public Button button;
    public Image background;

    public Image[] stars;

    public GameObject[] connections;

    public ScrollRect scrollRect;

    public GenericAnimation anim;


    [Header("Resources")]
    public Sprite starActive;
    public Sprite starInactive;
    public Sprite backgroundLocked;
    public Sprite[] backgroundsUnlocked;
    #endregion

    #region properties
    public RectTransform rectTransform
    {
        get
        {
            return (RectTransform)transform;
        }
    }
    #endregion

    #region public methods

    public void SetStarsCount(int count)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            // Stars whose index is below count get the active sprite; e.g. count 2 with three
            // stars lights the first two. Zero or a negative count lights none.
            stars[i].sprite = (i < count) ? starActive : starInactive;
        }
    }

    public void SetActive(bool active)
    {
        padlock.SetActive(!active);
        starsRoot.SetActive(active);

        // Only the locked case sets the background here; unlocked tiles get theirs from
        // SetBackground.
        if (!active)
        {
            background.sprite = backgroundLocked;
        }
    }

    public void SetMapName(string name)
    {
        mapNameText.text = name.Replace('0', 'O');
    }

    public void SetBackground(int mapIndex)
    {
        // Cycles through the unlocked backgrounds; e.g. with four sprites, map index 5 uses sprite
        // 1.
        this.background.sprite = backgroundsUnlocked[mapIndex% backgroundsUnlocked.Length];
    }

    public void SetConnectionActive(Side connectionPosition)
    {
        for (int i = 0; i < connections.Length; i++)
        {
            connections[i].SetActive((int)connectionPosition == i);
        }
    }

    public void SetClickCallback(UnityAction action)
    {
        // Each call adds another listener, so calling it twice runs the action twice per click.
        button.onClick.AddListener(() =>
        {
            // Clicks are ignored while isDragging is set, and a null action is skipped.
            if (!isDragging)
                if (action != null)
                    action();
        });
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        scrollRect.OnInitializePotentialDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragging = false;
        scrollRect.OnEndDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        scrollRect.OnDrag(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragging = true;
        scrollRect.OnBeginDrag(eventData);
    }

    private bool isDragging;
    #endregion

    #region animation

    public void PlayFocusAnimation()
    {
        if (anim)
        {
            anim.Play();
        }
    }
    #endregion

}
