/*
 * Scales this object to cover the main camera's orthographic view and centers it on the camera.
 */
using UnityEngine;

public class FitToCameraSize : MonoBehaviour
{
    #region Lifecycle

    private void OnEnable()
    {
        UpdateSizeAndPosition();
    }
    #endregion

    public void UpdateSizeAndPosition()
    {
        // A size of 5 and an aspect of 1.6 give a scale of 16 by 10.
        transform.localScale = new Vector3(Camera.main.orthographicSize*2*Camera.main.aspect, Camera.main.orthographicSize * 2, 1);
        // The Vector2 cast drops the camera's z, so the object ends up at z 0.
        transform.position = (Vector2)Camera.main.transform.position;
    }

}
