/*
 * Sets an image's fill amount from the given value.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndlessTimeLeftBar : MonoBehaviour {
    public Image fill;

	public void SetValue(float value)
    {
        fill.fillAmount = value;
    }
}
