using UnityEngine;

/// <summary>
/// Override the UV to sample the color from.
/// </summary>
public class ColorToCubeColorOverride : MonoBehaviour
{
    #region Fields
    private ColorToCube ctc;
    public Vector4 uvCoordinates;
    #endregion

    #region
    // Start is called before the first frame update
    void Start()
    {
        ctc = GetComponent<ColorToCube>();
    }

    // Update is called once per frame
    void Update()
    {
        if (ctc)
        {
            // Copied every frame, so this value wins over any paletteUV set on the ColorToCube
            // elsewhere.
            ctc.paletteUV = uvCoordinates;
        }
    }
    #endregion
}
