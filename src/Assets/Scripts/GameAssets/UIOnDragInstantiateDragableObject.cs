/*
 * Configures objects spawned by the base drag-to-instantiate behaviour. On its own creation event
 * it copies a palette colour, scale, flips and a UI handle onto the new object, then sets up a
 * grow-in scale animation. It also attaches a substance component built from a template. Awake
 * tints the first child image with a palette colour looked up from the handle's substance. Enable
 * and DisableInteraction fade the handle's model and icon between full alpha and 10% alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using SVGImporter;
public class UIOnDragInstantiateDragableObject : UIOnDragInstantiate<DragableObject>
{
    [Space(20)]
    public ColorPalette colorPalette;
    int colorIndex;
    static System.Collections.Generic.List<int> usedColors = new System.Collections.Generic.List<int>();
    Image img;
    Vector4 colorUV = Vector4.zero;
    public ObjectUIHandle uiHandle;
    public bool flipX;
    public bool flipY;
    public float createdObjectScale = 1f;
    public Vector4 myCustomBlockColor = new Vector4(0f, 0f, 0f, 0f);
    void OnNewObjectCreated(DragableObject dragable, UIOnDragInstantiate<DragableObject> creator)
    {
        // The handler is told which creator fired the event, so it only configures objects that
        // this instance spawned.
        if (creator == this)
        {
            // clone parameters to new created object
            dragable.paletteUV = myCustomBlockColor;
            dragable.myColor = Color.white;
            dragable.transform.localScale = new Vector3(createdObjectScale, createdObjectScale, 1f);
            dragable.uiHandle = uiHandle;
            dragable.GetComponent<ColorToCube>().paletteUV = myCustomBlockColor;
            if (flipX)
            {
                var scale = dragable.transform.localScale;
                // Flips negate the already-set uniform scale; e.g. a created scale of 2 with flipX
                // gives (-2, 2, 1).
                scale.x *= -1f;
                dragable.transform.localScale = scale;
            }
            if (flipY)
            {
                var scale = dragable.transform.localScale;
                scale.y *= -1f;
                dragable.transform.localScale = scale;
            }
            var scaler = dragable.GetComponent<AnimationScale>();
            scaler.enabled = false;
            // The animation grows from a quarter of the final scale, flips included, to the final
            // scale; e.g. a final (2, 2, 1) starts at (0.5, 0.5, 0.25).
            scaler.startScale = dragable.transform.localScale / 4f;
            scaler.endScale = dragable.transform.localScale;
            scaler.enabled = true;
            // do substance
            var handle = GetComponent<ObjectUIHandle>();
            if (handle)
            {
                // The component type is chosen from the handle's substance, and its parameters are
                // copied from that substance's template before Initialize runs. Glass additionally
                // takes the custom block colour.
                var component = dragable.gameObject.AddComponent(SubstanceManager.GetSubstanceComponent(handle.substance)) as Substance;
                SubstanceManager.CopyParameters(SubstanceManager.GetSubstanceTemplate(handle.substance), component);
                if (component.GetType() == typeof(Substance_Glass))
                    ((Substance_Glass)component).color = myCustomBlockColor;
                component.Initialize();
            }
        }
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribing on enable and unsubscribing on disable keeps a disabled button from
        // receiving creation callbacks, and stops the handler from being attached twice.
        OnObjectCreated += OnNewObjectCreated;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        OnObjectCreated -= OnNewObjectCreated;
        usedColors.Clear();
    }
    public void InitializeColors()
    {
        var handle = GetComponent<ObjectUIHandle>();
        // This requires an ObjectUIHandle on the same object, because the handle is used here
        // without a null check.
        colorIndex = SubstanceManager.substanceIndexMappings[handle.substance];
        colorUV = colorPalette.GetColor4(colorIndex);
        img = transform.GetChild(0).GetComponent<Image>();
        if (img)
        {
            // Instantiating the material gives this image its own copy, so the palette vector set
            // below doesn't change other images that share the original.
            Material mat = Instantiate(img.material);
            img.material = mat;
            mat.SetVector("_PaletteUV", colorUV);
            mat.SetTexture("_ColorPalette", colorPalette.texture);
        }
    }
    void Awake()
    {
        InitializeColors();
    }
    public override void EnableInteraction()
    {
        base.EnableInteraction();
        SVGImage img = uiHandle.svgModel;
        Color col = img.color;
        col.a = 1f;
        img.color = col;
        uiHandle.substanceIcon.color = col;
    }
    public override void DisableInteraction()
    {
        base.DisableInteraction();
        SVGImage img = uiHandle.svgModel;
        Color col = img.color;
        // At 0.1 alpha the model and the substance icon both take the model's colour, so the icon
        // also loses any tint of its own.
        col.a = 0.1f;
        img.color = col;
        uiHandle.substanceIcon.color = col;
    }
}
