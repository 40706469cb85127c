/*
 * Adds press feedback to a UI object. On pointer down it scales up to targetScale and may play a
 * click sound; on pointer up it scales back to one. Each enable finds or adds an EventTrigger, but
 * listeners are hooked only on the first enable. Each press or release stops the running scale
 * coroutine before starting a new one, so only one tween drives the transform at a time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonClickAnimations : MonoBehaviour
{
    public float stateChangeDuration      = 0.125f;
    public Vector3 targetScale            = new Vector3(1.1f, 1.1f, 1.1f);
    private EventTrigger eventTrigger;

    public bool useClickSound = true;
    public float volume = 1;

    private bool initialized;

    private Coroutine scaler;

    private Vector3 startScale = Vector3.one;

    void OnEnable()
    {
        eventTrigger = GetComponent<EventTrigger>();
        if (eventTrigger == null)
        {
            eventTrigger = gameObject.AddComponent<EventTrigger>();
        }

        // The guard keeps re-enables from adding duplicate listeners to the same trigger entries.
        if (!initialized)
        {
            InitializeEventTriggers();
            startScale = transform.localScale;
            initialized = true;
        }
    }

    private IEnumerator Scale(Vector3 targetScale, float duration)
    {
        float time = 0;
        // Starting from the current scale lets an interrupted tween continue smoothly. With
        // duration zero the loop is skipped and the scale stays unchanged.
        Vector3 fromScale = transform.localScale;
        while (time < duration)
        {
            // Unscaled time keeps the tween running even when Time.timeScale is zero.
            time = Mathf.MoveTowards(time, duration, Time.unscaledDeltaTime);
            transform.localScale = Vector3.Lerp(fromScale, targetScale, time/duration);
            yield return null;
        }
    }

    void StartScaleDown(BaseEventData data)
    {
        if (scaler != null)
        {
            StopCoroutine(scaler);
        }

        scaler = StartCoroutine(Scale(Vector3.one, stateChangeDuration));
    }

    private void StartScaleUp(BaseEventData data)
    {
        if (scaler != null)
        {
            StopCoroutine(scaler);
        }

        scaler = StartCoroutine(Scale(targetScale, stateChangeDuration));
    }

    private void OnClicked(BaseEventData data)
    {
        StartScaleUp(data);

        if (useClickSound)
        {
            SoundManager.PlayRandomSoundVariation("01_click", 1, 3, false, volume);
        }
    }

    private void OnDisable()
    {
        // Coroutines stop on disable, so this keeps a button from staying enlarged after a tween
        // is cut off.
        transform.localScale = Vector3.one;
    }

    private void InitializeEventTriggers()
    {
        // Reuses a PointerDown entry already configured on the trigger, adding OnClicked beside
        // its listeners; otherwise it creates one.
        EventTrigger.Entry entry = eventTrigger.triggers.Find(x => x.eventID == EventTriggerType.PointerDown);
        if (entry != null)
        {
            entry.callback.AddListener(OnClicked);
        }
        else
        {
            EventTrigger.Entry newEntry = new EventTrigger.Entry();
            newEntry.eventID = EventTriggerType.PointerDown;
            newEntry.callback.AddListener(OnClicked);
            eventTrigger.triggers.Add(newEntry);
        }

        // Same lookup for PointerUp, which triggers the scale-down.
        EventTrigger.Entry entrytwo = eventTrigger.triggers.Find(x => x.eventID == EventTriggerType.PointerUp);
        if (entrytwo != null)
        {
            entrytwo.callback.AddListener(StartScaleDown);
        }
        else
        {
            EventTrigger.Entry newEntry = new EventTrigger.Entry();
            newEntry.eventID = EventTriggerType.PointerUp;
            newEntry.callback.AddListener(StartScaleDown);
            eventTrigger.triggers.Add(newEntry);
        }
    }
}
