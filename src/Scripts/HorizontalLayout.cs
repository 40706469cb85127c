/*
 * Lays out the active children of a RectTransform in one horizontal row centred on the parent,
 * separated by a fixed spacing. Each child's width is the absolute value of sizeDelta.x times
 * localScale.x, and inactive children are skipped. It realigns on enable and every late update, in
 * edit mode as well. The width and active-child helpers are also used by the scrolling subclass.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;
[ExecuteInEditMode]
public class HorizontalLayout : MonoBehaviour
{
    protected RectTransform rectTransform;
    public float spacing = 100f;
    protected virtual void OnEnable()
    {
        rectTransform = GetComponent<RectTransform>();
        AlignChildren();
    }
    public float GetChildrenTotalWidth()
    {
        // The rect transform is fetched again here so the method works even when it is called
        // before OnEnable has run.
        rectTransform = GetComponent<RectTransform>();
        float olLength = 0;
        for (int i = 0; i < rectTransform.childCount; i++)
        {
            // The loop assumes every child is a RectTransform, because the cast result is used
            // without a null check.
            var child = rectTransform.GetChild(i) as RectTransform;
            if (child.gameObject.activeSelf)
            {
                // Abs keeps a flipped child with negative scale counting as positive width.
                olLength += Mathf.Abs(child.sizeDelta.x * child.localScale.x);
            }
        }
        return olLength;
    }
    public int GetActiveChildCount()
    {
        int count = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                count++;
            }
        }
        return count;
    }
    public RectTransform GetFirstActiveChild()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                return transform.GetChild(i) as RectTransform;
            }
        }
        return null;
    }
    public List<RectTransform> GetAllActiveChildren()
    {
        var list = new List<RectTransform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                list.Add(transform.GetChild(i) as RectTransform);
            }
        }
        return list;
    }
    public float GetChildrenTotalWidthWithSpacing()
    {
        float total = GetChildrenTotalWidth();
        // n active children are separated by n-1 gaps.
        float spacingAddition = spacing * (GetActiveChildCount() - 1);
        return total + spacingAddition;
    }
    public void AlignChildren()
    {
        if (rectTransform.childCount == 0)
        {
            return;
        }
        float olLength = GetChildrenTotalWidth();
        //spacing related
        float spacingAddition = spacing * (GetActiveChildCount() - 1);
        var activeChildren = GetAllActiveChildren();
        if (activeChildren.Count > 0)
        {
            var first = activeChildren[0];
            // The row is centred on 0. For widths 100 and 200 with spacing 100, the full length is
            // 400, so the first centre is -200 + 50 = -150. The next centre is -150 + 100 + 50 +
            // 100 = 100, so the row spans -200 to 200.
            float previousPos = -((olLength + spacingAddition) / 2f) + Mathf.Abs(first.sizeDelta.x * first.localScale.x) / 2f;
            first.anchoredPosition = new Vector2(previousPos, first.anchoredPosition.y);
			for(int i = 1; i<activeChildren.Count;i++)
			{
				// Each step moves past the previous child's half width plus the spacing, then past
				// the next child's half width. Only x is changed; y is kept.
				previousPos += (spacing + Mathf.Abs(first.sizeDelta.x * first.localScale.x) / 2f);
				first = activeChildren[i];
				previousPos += Mathf.Abs(first.sizeDelta.x * first.localScale.x) / 2f;
				first.anchoredPosition = new Vector2(previousPos, first.anchoredPosition.y);
			}
        }
    }
    protected virtual void LateUpdate()
    {
        AlignChildren();
    }
}
