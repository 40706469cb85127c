/*
 * Shows a score with every zero digit drawn as the letter O, so 105 shows "SCORE 1O5".
 */
using UnityEngine;
using UnityEngine.UI;

public class EndlessPointsBar : MonoBehaviour {
    public Text valueText;

	public void SetValue(int value)
    {
        valueText.text = "SCORE " + value.ToString().Replace('0', 'O');
    }

    public void SetText(string txt)
    {
        valueText.text = txt;
    }
}
