/*
 * Sweeps a light band across the region background by setting shader properties on its own copy of
 * the material. WaveMover moves the advancement from -width to 1+width at speed units per second,
 * then pauses and wraps. Update pushes the current values to the material every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MapsRegionBackgroundAnimator : MonoBehaviour
{
    [Header("References")]
    public Image img;
    public Material material;

    [Header("Shader Options")]
    public float shaderThreshold = 0.8f;
    public float intensity = 2.0f;
    public float width = 0.1f;

    [Header("Animation")]
    public float speed = 0.1f;
    public float pauseDuration = 0.25f;

    float currentAdvancement = -1;

    void Start()
    {
        // Random start point, so regions begin at different points in the sweep.
        currentAdvancement = Random.Range(-width, 1.0f + width);

        if (img == null)
            img = GetComponent<Image>();

        // The copy keeps the shared material asset unchanged; OnDestroy destroys it.
        img.material = Instantiate(material);
        StartCoroutine(WaveMover());
    }

    void OnDestroy()
    {
        Destroy(img.material);
    }

    void UpdateMaterialProperties()
    {
        img.material.SetFloat("LightUpThreshold", shaderThreshold);
        img.material.SetFloat("Advancement", currentAdvancement);
        img.material.SetFloat("Width", width);
        img.material.SetFloat("Intensity", intensity);
    }
    
    IEnumerator WaveMover()
    {
        while (true)
        {
            // With speed 0.1 and width 0.1, one sweep covers 1.2 units in 12 seconds and then
            // pauses for pauseDuration.
            currentAdvancement = Mathf.MoveTowards(currentAdvancement, 1.0f + width, Time.deltaTime * speed);

            if (currentAdvancement >= 1.0f + width)
            {
                currentAdvancement = -width;
                yield return new WaitForSeconds(pauseDuration);
            }

            yield return null;
        }
    }

    void Update()
    {
        UpdateMaterialProperties();
    }
}
