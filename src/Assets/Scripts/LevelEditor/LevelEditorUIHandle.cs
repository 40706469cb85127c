/*
 * Turns a UI item into a spawner: starting a drag on it clones objectToInstantiate at the
 * pointer's world position, gives the clone an editor drag component and a substance picked from
 * the prefab's name, then hands it to LevelEditor as the current dragged object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LevelEditorUIHandle : MonoBehaviour
{
    public DragableObject objectToInstantiate = null;
   
    // Use this for initialization
    void Awake () {
        var trigger = gameObject.GetComponent<EventTrigger>();

        EventTrigger.Entry entry = new EventTrigger.Entry();
        {
            entry.eventID = EventTriggerType.BeginDrag;
            entry.callback.AddListener(OnDragStarted);
        }

        // Triggers set up in the editor on this EventTrigger are dropped, leaving the BeginDrag
        // entry as the only one.
        trigger.triggers.Clear();
        trigger.triggers.Add(entry);
    }

    void OnDragStarted(BaseEventData data)
    {
        var newObject = Instantiate(objectToInstantiate);
        newObject.transform.position = Camera.main.ScreenToWorldPoint(data.currentInputModule.input.mousePosition);
        newObject.BeginDrag(Vector3.zero);

        newObject.gameObject.AddComponent<LevelEditorDragableObject>();
        newObject.canDrag = false;
       
        newObject.name = objectToInstantiate.name;
        // The suffix from the prefab's name selects both the component type to add and the
        // template whose parameters are copied into it before Initialize.
        var substance = newObject.gameObject.AddComponent(SubstanceManager.GetSubstanceComponent(SubstanceManager.suffixToSubstance[ObjectsNameParser.GetObjectSubstance(objectToInstantiate)])) as Substance;
        SubstanceManager.CopyParameters(SubstanceManager.GetSubstanceTemplate(SubstanceManager.suffixToSubstance[ObjectsNameParser.GetObjectSubstance(objectToInstantiate)]), substance);
        substance.Initialize();

        LevelEditor.findSelf.PutToContainer(newObject.transform);
        LevelEditor.findSelf.SetCurrentDragableObject(newObject);
    }
}
