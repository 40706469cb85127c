/*
 * Extends the horizontal layout with a scroll offset that is added to every child's anchored x
 * after the base alignment. The offset moves with held scroll buttons, mouse-wheel events and,
 * optionally, the global wheel. Scroll clamps the offset so the padded row can't move beyond its
 * ends relative to a nominal visible width. A row narrower than that width is pinned at offset 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
[ExecuteInEditMode]
public class ScrollableHorizontalLayout : HorizontalLayout
{
    public float offset = 0f;
    public float inputScrollingSpeed = 50f;
    public float padding = 50;
    bool isScrolling = false;
    float direction = 1f;
    float curInputOffset;
    public bool scrollToLeftOnAwake = true;
    public bool useGlobalMouseScroll = false;
    public float globalMouseScrollMultiplier = 20f;
    public float nominalWidth = 810f;
    public void Scroll(float distance)
    {
        offset += distance;
        // The overflow is the padded width beyond the nominal width. For example, 1000 of content
        // with padding 50 gives 1100 - 810 = 290, so the offset is clamped to plus or minus 195.
        float width = GetChildrenTotalWidthWithSpacing() + padding * 2;
        width -= nominalWidth;
        if (width < 0)
        {
            offset = 0f;
        }
        else
            offset = Mathf.Clamp(offset, -width / 2f - padding, width / 2f + padding);
    }
    int lastActiveChildren;
    void SetChildrenOffset()
    {
        // When the number of active children changes, one scroll step runs so the offset is
        // clamped again against the new width.
        if (lastActiveChildren != GetActiveChildCount())
        {
            lastActiveChildren = GetActiveChildCount();
            Scroll(direction * Time.deltaTime * inputScrollingSpeed);
        }
        if (isScrolling)
        {
            Scroll(direction * Time.deltaTime * inputScrollingSpeed);
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = (transform.GetChild(i) as RectTransform);
            var speed = offset + curInputOffset;
            child.anchoredPosition += new Vector2(speed, 0f);
        }
    }
    protected override void LateUpdate()
    {
        // Alignment runs first and rewrites each active child's x, so the offset added afterwards
        // applies once per frame instead of building up.
        AlignChildren();
        SetChildrenOffset();
    }
    public void StartScrollingRight()
    {
        isScrolling = true;
        // A negative direction lowers the offset and moves the children left, bringing the right
        // end into view.
        direction = -1f;
    }
    public void StartScrollingLeft()
    {
        isScrolling = true;
        direction = 1f;
    }
    public void StopScrolling()
    {
        isScrolling = false;
    }
    void Start()
    {
        if (scrollToLeftOnAwake)
            Scroll(float.MaxValue);
    }
    public void MouseScroll(BaseEventData data)
    {
        float scrollInput = data.currentInputModule.input.mouseScrollDelta.y;
        // The offset is not clamped here; the Scroll(0) call in the next Update brings it back
        // within range.
        offset += scrollInput * 10f;
    }
    void Update()
    {
        if (useGlobalMouseScroll)
        {
            float scrollInput = Input.mouseScrollDelta.y;
            Scroll(scrollInput * globalMouseScrollMultiplier);
        }
        // Calling Scroll with zero every frame re-clamps the offset after any unclamped change.
        Scroll(0f);
    }
}
