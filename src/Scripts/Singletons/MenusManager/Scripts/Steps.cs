/*
 * Shows the child objects either all at once or one by one, every stepInterval seconds.
 */
using System.Collections;
using UnityEngine;

public class Steps : MonoBehaviour
{
    public float stepInterval = 0.1f;

    public void SetStateStatic()
    {
        // Stopping a running animation first keeps it from enabling children after this call.
        StopAllCoroutines();

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    public void SetStateAnimated()
    {
        StopAllCoroutines();
        StartCoroutine(StepsAnimation());
    }

    IEnumerator StepsAnimation()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        // With three children and 0.1 s, they appear at 0.1, 0.2 and 0.3 s of scaled time.
        for (int i = 0; i < transform.childCount; i++)
        {
            yield return new WaitForSeconds(stepInterval);
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }
}
