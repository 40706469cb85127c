/*
 * Reveals this object's children one after another in a loop. All children are hidden on enable,
 * then one child is shown per step after startDelay; when the index wraps, all are hidden and the
 * delay runs again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DottedLine : MonoBehaviour
{

    public int dotsPerSecond = 3;
    public float startDelay = 0.5f;

    IEnumerator Animation()
    {
        var curIndex = 0;

        DisableChildren();

        while (true)
        {
            if(curIndex == 0)
            {
                yield return new WaitForSeconds(startDelay);
            }
            // At 3 dots per second each step waits about 0.33 seconds.
            yield return new WaitForSeconds(1f/((float)dotsPerSecond));
            transform.GetChild(curIndex).gameObject.SetActive(true);
            
            curIndex = (curIndex + 1) % transform.childCount;

            if(curIndex == 0)
            {
                DisableChildren();
            }
        }
    }

    void DisableChildren()
    {
        for (var i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // Stopping first keeps at most one animation loop running after re-enabling.
        StopAllCoroutines();
        StartCoroutine(Animation());
    }
}
