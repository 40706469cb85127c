// Stand-in for Unity's UnityEngine.UI (uGUI): the graphics, selectables, scroll view and layout group the
// scripts use. They keep the state callers set and raise their events; rendering, raycasting and layout
// are not simulated.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultMaterial;

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [NonSerialized] private RectTransform m_RectTransform;

        // Without a material of its own a graphic uses the shared default UI material.
        public virtual Material material
        {
            get
            {
                if (m_Material != null) return m_Material;
                if (s_DefaultMaterial == null) s_DefaultMaterial = new Material(Shader.Find("UI/Default"));
                return s_DefaultMaterial;
            }
            set { m_Material = value; }
        }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public RectTransform rectTransform
        {
            get
            {
                if (ReferenceEquals(m_RectTransform, null)) m_RectTransform = GetComponent<RectTransform>();
                return m_RectTransform;
            }
        }

        // Sizes the RectTransform to the graphic's own size (a graphic that has one overrides this).
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        // The sprite's size in pixels, scaled by its pixels per unit against the canvas' 100 reference pixels per unit.
        public override void SetNativeSize()
        {
            if (m_Sprite == null) return;
            // The divisor is fixed at 100 whatever the canvas is set to, where Unity divides by
            // the canvas' referencePixelsPerUnit; a 64 by 32 sprite at 200 pixels per unit thus
            // comes out 32 by 16.
            float pixelsPerUnit = m_Sprite.pixelsPerUnit / 100f;
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(m_Sprite.rect.width / pixelsPerUnit, m_Sprite.rect.height / pixelsPerUnit);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value == null ? "" : value; } }
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private Graphic m_TargetGraphic;
        [SerializeField] private bool m_Interactable = true;

        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        // A left click on an active, interactable button invokes onClick.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            // Only the interactable flag is read here, where Unity's check also refuses the click
            // when a parent CanvasGroup is not interactable.
            if (!IsActive() || !interactable) return;
            m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // Clamped to [minValue, maxValue]; a change raises onValueChanged.
        public virtual float value { get { return m_Value; } set { Set(value); } }

        private void Set(float input)
        {
            float clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == clamped) return;
            m_Value = clamped;
            m_OnValueChanged.Invoke(clamped);
        }
    }

    // Dragging moves the content by the pointer's movement (in the scroll view's local units) along the
    // allowed axes. Bounds, elasticity and inertia are not simulated.
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [NonSerialized] private bool m_Dragging;
        [NonSerialized] private Vector2 m_PointerStartPosition;
        [NonSerialized] private Vector2 m_ContentStartPosition;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        private bool CanDrag(PointerEventData eventData)
        {
            return eventData.button == PointerEventData.InputButton.Left && IsActive() && m_Content != null;
        }

        // Stops the scroll's inertia in Unity; there is none here.
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!CanDrag(eventData)) return;
            m_PointerStartPosition = eventData.position;
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !CanDrag(eventData)) return;
            Vector3 scale = transform.lossyScale;
            // The delta is taken in raw screen pixels and divided by the lossy scale, where Unity
            // first maps the pointer into the viewport's local space through the event camera;
            // rotation and camera play no part here.
            Vector2 delta = eventData.position - m_PointerStartPosition;
            Vector2 position = m_Content.anchoredPosition;
            if (m_Horizontal && scale.x != 0f) position.x = m_ContentStartPosition.x + delta.x / scale.x;
            if (m_Vertical && scale.y != 0f) position.y = m_ContentStartPosition.y + delta.y / scale.y;
            if (position != m_Content.anchoredPosition) m_Content.anchoredPosition = position;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false;
        }
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public class HorizontalLayoutGroup : LayoutGroup { }
}
