/*
 * On enable, shows the iOS sprite on iPhone players and the android sprite everywhere else, then
 * resizes the image to fit that sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformDependantImage : MonoBehaviour
{
	public Image targetImage;
	public Sprite iOS;
	public Sprite android;

	private void OnEnable() {
		targetImage.sprite = Application.platform == RuntimePlatform.IPhonePlayer ? iOS : android;
		targetImage.SetNativeSize();
	}
}
