// Scene 5: the Balance scripts' rigid-body drag (UIButtonSpawner, DragableRigidbody, the rotation widget).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Host
{
    static void BuildBalance()
    {
        var cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        Add<Inputs>("Inputs");
        Obj("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule));
        var touches = Add<TouchesManager>("TouchesManager");
        touches.initializeOnAwake = true; touches.doNotDestroyOnLoad = false;
        var cutter = Add<RopeCutter>("RopeCutter");
        cutter.initializeOnAwake = true; cutter.doNotDestroyOnLoad = false;

        // The block: its drawn shape is the polygon (col2D, the first collider); the larger box is its drag handle.
        GameObject block = EngineHost.BuildPrefab("Block", root =>
        {
            var sr = root.AddComponent<SpriteRenderer>();
            sr.sprite = Art("block_mini");
            root.AddComponent<Rigidbody2D>();
            root.AddComponent<PolygonCollider2D>();
            root.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
            var d = root.AddComponent<DragableRigidbody>();
            d.spriteRenderer = sr; d.blackAndWhite = Art("block_bw"); d.colored = Art("block"); d.mini = sr.sprite;
            root.AddComponent<TouchRotator>();
        });

        // The widget follows the held block: its circle starts a drag, the handles around it rotate and accept.
        GameObject widget = Obj("RotationWidget", null, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(RotationWidget));
        widget.GetComponent<CircleCollider2D>().radius = 1.5f;
        var rw = widget.GetComponent<RotationWidget>();
        rw.rotationPivot = Obj("RotationPivot", widget.transform).transform;
        rw.acceptPivot = Obj("AcceptPivot", widget.transform).transform;
        rw.rotationPivot.rotation = Quaternion.Euler(0, 0, 30);
        rw.acceptPivot.rotation = Quaternion.Euler(0, 0, 150);
        T Handle<T>(string name, Transform pivot) where T : Component
        {
            var h = Obj(name, pivot, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(T));
            h.transform.localPosition = new Vector3(2.5f, 0, 0);
            h.GetComponent<CircleCollider2D>().radius = 0.4f;
            return h.GetComponent<T>();
        }
        rw.rotationHandle = Handle<RotationWidget_Rotate>("Rotate", rw.rotationPivot);
        rw.rotationHandle.rotationWidget = rw;
        Handle<RotationWidget_Accept>("Accept", rw.acceptPivot).rotationWidget = rw;
        widget.SetActive(false);

        // Dragable reaches the slider through GameUI.self; the level's GameUI (its Start needs a LevelManager) stays disabled.
        var canvas = UI("GameUI", null, typeof(Canvas), typeof(GameUI));
        canvas.GetComponent<GameUI>().enabled = false;
        var slider = AddUI<Slider>("RotationSlider", canvas.transform);
        slider.minValue = -180; slider.maxValue = 180;
        slider.onValueChanged.AddListener(slider.gameObject.AddComponent<RotationSlider>().OnValueChangedInternal);
        var spawner = UI("Spawner", canvas.transform, typeof(Image), typeof(EventTrigger), typeof(UIButtonSpawner)).GetComponent<UIButtonSpawner>();
        spawner.objectToSpawn = block;
        spawner.rotationWidget = rw;
        var down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown }; // a block is dragged out of the button
        down.callback.AddListener(_ => spawner.StartDragging());
        spawner.GetComponent<EventTrigger>().triggers.Add(down);
    }
}
