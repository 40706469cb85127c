/*
 * Every frame, hides child images whose world-space vertical extent doesn't meet an overlapper
 * rectangle, and shows them again when it does. Images whose sprite rect diagonal exceeds a
 * threshold are dropped from the check at Start. In the editor, gizmos draw the overlapper in
 * green and each image in green or red, depending on whether the two rectangles overlap on both
 * axes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class ImageVisibilityChecker : MonoBehaviour
{
    Image[] images;
    public RectTransform overlapper;
    /// <summary>
    /// A single four-slot buffer is reused for every GetWorldCorners call.
    /// </summary>
    Vector3[] corners = new Vector3[4];
    public float ignoreThreshold = 250f;
    void Start()
    {
        var l = new List<Image>();
        GetComponentsInChildren<Image>(l);
        // The diagonal of the sprite rect is compared with the threshold; e.g. a 200x200 sprite
        // has a diagonal of about 283, which exceeds 250, so it is left out. Images with no sprite
        // always stay in the check.
        l.RemoveAll(x => x.sprite != null && x.sprite.rect.size.magnitude > ignoreThreshold);
        images = l.ToArray();
    }
    void GetMinMaxY(Vector3[] corners, out float min, out float max)
    {
        // The minimum and maximum are taken over all four corners, so a rotated rectangle still
        // gives its true vertical extent.
        min = corners[0].y;
        max = corners[0].y;
        for (int i = 1; i < corners.Length; i++)
        {
            if (corners[i].y < min)
                min = corners[i].y;
            if (corners[i].y > max)
                max = corners[i].y;
        }
    }
    void GetMinMaxX(Vector3[] corners, out float min, out float max)
    {
        min = corners[0].x;
        max = corners[0].x;
        for (int i = 1; i < corners.Length; i++)
        {
            if (corners[i].x < min)
                min = corners[i].x;
            if (corners[i].x > max)
                max = corners[i].x;
        }
    }
    Rect GetRectFromCorners(Vector3[] corners)
    {
        float minX, maxX;
        GetMinMaxX(corners, out minX, out maxX);
        float minY, maxY;
        GetMinMaxY(corners, out minY, out maxY);
        return new Rect()
        {
            min = new Vector2(minX, minY),
            max = new Vector2(maxX, maxY)
        };
    }
    bool ShouldShow(Rect r1, Rect r2)
    {
        return r1.yMin < r2.yMin && r1.yMax > r2.yMin;
    }
    void DrawRect(Rect r)
    {
        Gizmos.DrawWireCube(r.center, r.size);
    }
    void Update()
    {
        overlapper.GetWorldCorners(corners);
        float minOverlapper, maxOverlapper;
        GetMinMaxY(corners, out minOverlapper, out maxOverlapper);
        for (int i = 0; i < images.Length; i++)
        {
            images[i].rectTransform.GetWorldCorners(corners);
            float minSecond, maxSecond;
            GetMinMaxY(corners, out minSecond, out maxSecond);
            // Only y ranges are compared. With an overlapper spanning 0 to 100, an image spanning
            // 120 to 180 is hidden, while one touching exactly at 100 stays shown.
            if (maxOverlapper < minSecond || minOverlapper > maxSecond)
            {
                if (images[i].enabled)
                {
                    images[i].enabled = false;
                }
            }
            else
            {
                if (!images[i].enabled)
                {
                    images[i].enabled = true;
                }
            }
        }
    }
    // Draw gizmos to control overlaps
    void OnDrawGizmos()
    {
        // Outside play mode Start hasn't filled the array, so the gizmos use all child images,
        // inactive ones included, with no threshold filter.
        if (images == null || images.Length == 0)
        {
            images = GetComponentsInChildren<Image>(true);
        }
        for (int i = 0; i < images.Length; i++)
        {
            overlapper.GetWorldCorners(corners);
            Rect r1 = GetRectFromCorners(corners);
            Gizmos.color = Color.green;
            DrawRect(r1);
            Image img = images[i];
            img.rectTransform.GetWorldCorners(corners);
            Rect r2 = GetRectFromCorners(corners);
            // Here the test is Rect.Overlaps on both axes, so a gizmo's colour can differ from the
            // y-only visibility used in Update.
            if (r1.Overlaps(r2))
            {
                Gizmos.color = Color.green;
            }
            else
            {
                Gizmos.color = Color.red;
            }
            DrawRect(r2);
        }
    }
}
