/*
 * Shows the total star count with 0 drawn as O, refreshing on enable and then about once per
 * second.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarsUpdater : MonoBehaviour {
    public Text text;
    float nextUpdate = 1f;
    float updateInterval = 1f;

    void OnEnable() {
        UpdateText ();
    }

    public void UpdateText() {
        text.text = GameManager.GetTotalStarsCount ().ToString ().Replace('0', 'O');
    }

    void Update() {
        if (Time.time > nextUpdate) {
            nextUpdate = Time.time + updateInterval;
            UpdateText ();
        }
    }
}
