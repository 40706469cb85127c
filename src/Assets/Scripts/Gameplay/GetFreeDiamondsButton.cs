/*
 * Each frame, asks the ads manager how long until a video is available. At zero or less it shows
 * the icon; otherwise it shows a whole-second countdown with zeros drawn as the letter O, so 30.4
 * becomes "3Os". Nothing changes while no ads manager exists.
 */
using UnityEngine;
using UnityEngine.UI;
public class GetFreeDiamondsButton : MonoBehaviour {

    public Text avialableInText;
    public GameObject icon;

    private void Update()
    {
        if(AdsManager.findSelf)
        {
            var time = AdsManager.findSelf.GetTimeUntilVideoAvialable();

            if (time <= 0.0f)
            {
                icon.SetActive(true);
                avialableInText.gameObject.SetActive(false);
            }
            else
            {
                icon.SetActive(false);
                avialableInText.gameObject.SetActive(true);

                avialableInText.text = time.ToString("0").Replace('0','O') + "s";
            }
        }
    }
}
