/*
 * Scrolls a RawImage's texture by shifting its uvRect each frame by direction times speed per
 * second. It uses the instance texture tex, or else the shared one set through SetPatternTexture.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PatternAnimator : MonoBehaviour
{
	public RawImage img;
	public Texture2D tex;
	private static Texture2D texture;
	public float speed = 1.0f;
	public Vector2 direction = new Vector2(0, -1);

	public static void SetPatternTexture (Texture2D patternTexture)
	{
		texture = patternTexture;
	}

	IEnumerator Animate() {
		while(true) {
			Rect rect = img.uvRect;
			rect.x += direction.x * Time.deltaTime * speed;
			rect.y += direction.y * Time.deltaTime * speed;
			img.uvRect = rect;

			yield return null;
		}
	}

	void OnEnable() {
		// Stops the previous loop so that re-enabling never runs two scrolls at once.
		StopAllCoroutines();
		StartCoroutine(Animate());

		if (tex) {
			img.texture = tex;
		} else if (texture) {
			img.texture = texture;
		}
	}
}
