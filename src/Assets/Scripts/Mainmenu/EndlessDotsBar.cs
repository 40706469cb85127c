/*
 * A row of dot images used as a progress indicator. SetMaxDots rebuilds the dots under this
 * transform, and SetCurrentActiveDots lights the first count entries of the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndlessDotsBar : MonoBehaviour
{
    #region references
    [Header("Referenes")]
    public Image dotPrefab;
    public Sprite dotActive;
    public Sprite dotInactive;

    #endregion

    #region utils
    List<Image> dots = new List<Image>();
    
    private void ClearDots()
    {
        foreach(Image i in dots)
        {
            // Destroy is deferred to the end of the frame, but the list is cleared at once so new
            // dots never mix with old ones.
            GameObject.Destroy(i.gameObject);
        }
        dots.Clear();
    }

    private void RecreateDots(int count)
    {
        ClearDots();

        for (int i = 0; i < count; i++)
        {
            Image newDot = GameObject.Instantiate(dotPrefab);
            // Zero-padded names, e.g. Dot07.
            newDot.name = "Dot" + i.ToString("00");
            newDot.sprite = dotInactive;

            newDot.transform.SetParent(transform, false);
            dots.Add(newDot);
        }

        // Reversed so list index 0 is the last dot created. E.g. with 5 dots, count 2 lights Dot04
        // and Dot03, filling from the end of the sibling order.
        dots.Reverse();
    }


    #endregion

    #region public methods

    public void SetCurrentActiveDots(int count)
    {
        for (int i = 0; i < dots.Count; i++)
        {
            Image dot = dots[i];
            dot.sprite = (i < count) ? dotActive : dotInactive;
        }
    }

    public void SetMaxDots(int count)
    {
        RecreateDots(count);
    }
    #endregion

}
