/*
 * One level button on the map. Its GameObject name identifies the level for unlock checks,
 * connection lookup and loading. MapsRegion sets its background, stars and blocked state. A click
 * either starts loading the level through MainMenuLoadingScreen or plays the lock sound and offers
 * the unlock popup. The focus animation pulses the scale and flaps the wings until
 * StopAllCoroutines. While the widget is dragged its Button is disabled, so a drag is not taken as
 * a click.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;


public class MapLevelWidget : MonoBehaviour
{
    public Text mapNumberText;
    public Image image;
    public Image[] wings;

    public Sprite lockedSprite;
    public Sprite starActive;
    public Sprite wingActive;
    public Sprite[] buttonBackgrounds;

    /// <summary>
    /// Static, so one click locks out every widget until any widget is enabled again; OnEnable
    /// clears it.
    /// </summary>
    static bool isLoading;

    MapsRegion myRegion;
    /// <summary>
    /// Remembers the background chosen by SetBackgroundImage, so Unblock can restore it after Block
    /// replaced it with lockedSprite.
    /// </summary>
    int iconIndex;

    public GameObject theLock;
    public Image[] stars;

    void UpdateMyRegionReference()
    {
        // Expects the hierarchy region, then mapsRoot, then this widget.
        myRegion = transform.parent.parent.GetComponent<MapsRegion>();
    }

    void OnEnable()
    {
        isLoading = false;
        UpdateMyRegionReference();
    }

    IEnumerator PulseAnimation(Vector3 startScale, Vector3 targetScale, float duration = 1.0f)
    {
        // Loops forever, scaling up over duration and back down over duration, until the coroutine
        // is stopped.
        while (true)
        {
            float time = 0.0f;
            while (time < duration)
            {
                time = Mathf.MoveTowards(time, duration, Time.deltaTime);
                transform.localScale = Vector3.Lerp(startScale, targetScale, time / duration);
                yield return null;
            }
            time = 0.0f;
            while (time < duration)
            {
                time = Mathf.MoveTowards(time, duration, Time.deltaTime);
                transform.localScale = Vector3.Lerp(targetScale, startScale, time / duration);
                yield return null;
            }
        }
    }

    IEnumerator FlapWingsAnimation(Vector3 startRotation, Vector3 targetRotation, float duration = 0.33f)
    {
        while (true)
        {
            float time = 0.0f;
            while (time < duration)
            {
                time = Mathf.MoveTowards(time, duration, Time.deltaTime);
                wings[0].transform.rotation = Quaternion.Euler(Vector3.Lerp(startRotation, targetRotation, time / duration));
                // The second wing uses the negated target, so with (0,0,15) the wings swing to +15
                // and -15 degrees on z. Sets world rotation and needs at least two wings.
                wings[1].transform.rotation = Quaternion.Euler(Vector3.Lerp(startRotation, -targetRotation, time / duration));
                yield return null;
            }

            time = 0.0f;
            while (time < duration)
            {
                time = Mathf.MoveTowards(time, duration, Time.deltaTime);
                wings[0].transform.rotation = Quaternion.Euler(Vector3.Lerp(targetRotation, startRotation, time / duration));
                wings[1].transform.rotation = Quaternion.Euler(Vector3.Lerp(-targetRotation, startRotation, time / duration));
                yield return null;
            }
        }
    }

    IEnumerator FocusAnimation()
    {
        // Pulse and wing flap run side by side; both loop until StopAllCoroutines.
        StartCoroutine(PulseAnimation(new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.1f, 1.1f, 1.0f), 1.0f));
        yield return StartCoroutine(FlapWingsAnimation(Vector3.zero, new Vector3(0.0f, 0.0f, 15.0f), 0.33f));
        yield break;
    }

    public void PlayFocusAnimation()
    {
        // Stops an earlier focus animation first; the scale is left wherever it was when stopped.
        StopAllCoroutines();
        StartCoroutine(FocusAnimation());
    }


    IEnumerator LoadingCoordinator()
    {
        yield return new WaitForSeconds(0.5f);
        SoundManager.PlayRandomSoundVariation("01_click", 1, 3);
    }

    public void OnButtonClicked()
    {
        if (GameManager.IsLevelUnlocked(this.name))
        {
            // The click sound plays before the isLoading check, so repeated clicks still make a
            // sound.
            SoundManager.PlayRandomSoundVariation("01_click", 1, 3);

            if (isLoading == true)
                return;

            isLoading = true;

            // A new random seed and reset tries are set before LoadMap, so the loaded level starts
            // fresh.
            LevelManager.self.AssignNewRandomSeed();

            GameManager.findSelf.ResetLevelTries();

            MainMenuLoadingScreen.LoadMap(this.name);
        }
        else
        {
            SoundManager.Play("klodka");

            var gameWorld = LevelManager.FindGameWorldByMapName(this.name);
            // The unlock popup opens only when the level belongs to a known game world.
            if(gameWorld != null)
            {
                ShopManager.ShowPopup_UnlockLevel(this.name, false);
            }
        }
    }

    public void Block()
    {
        if (myRegion == null)
            UpdateMyRegionReference();

        // Hides the path leading to this level and its stars.
        myRegion.SetConnectionInactive(this.name);
        foreach (var star in stars)
            star.gameObject.SetActive(false);

        image.sprite = lockedSprite;
    }

    public void Unblock()
    {
        if (myRegion == null)
            UpdateMyRegionReference();

        // The path is shown animated only when the previous level is unlocked too.
        if (LevelManager.IsPreviousLevelUnlocked(this.name))
            myRegion.SetConnectionAnimated(this.name);

        foreach (var star in stars)
            star.gameObject.SetActive(true);

        image.sprite = buttonBackgrounds[iconIndex];
    }

    public void SetStarCount(int count)
    {
        // Clamps the count to the number of stars, for example 5 becomes 3 with three stars. Stars
        // at or above the count keep their current sprite.
        count = Mathf.Clamp(count, 0, stars.Length);
        for (int i = 0; i < count; i++)
            stars[i].sprite = starActive;

        // The wings light up only at exactly three stars.
        if (count == 3)
        {
            foreach (var wing in wings)
                wing.sprite = wingActive;
        }
    }

    public void SetBackgroundImage(int index)
    {
        // Wraps the index; for example, 5 with four backgrounds gives 1.
        index %= buttonBackgrounds.Length;
        image.sprite = buttonBackgrounds[index];
        iconIndex = index;
    }

    void OnBeginDrag(BaseEventData data)
    {
        GetComponent<Button>().interactable = false;
    }

    void OnEndDrag(BaseEventData data)
    {
        GetComponent<Button>().interactable = true;
    }

    void Awake()
    {
        // Requires an EventTrigger that already has a BeginDrag entry, because the end-drag entry
        // is added here but the begin-drag entry is only looked up.
        var eventTrigger = GetComponent<EventTrigger>();
        var endDragEvent = new EventTrigger.Entry();

        endDragEvent.eventID = EventTriggerType.EndDrag;
        endDragEvent.callback.AddListener(OnEndDrag);

        var beginDragEvent = eventTrigger.triggers.Find(x => x.eventID == EventTriggerType.BeginDrag);
        beginDragEvent.callback.AddListener(OnBeginDrag);

        eventTrigger.triggers.Add(endDragEvent);
    }
}
