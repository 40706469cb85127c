/*
 * Shares a photo: SetPhoto stores it, and OnClicked copies it into a new texture, blends in each
 * watermark and passes the copy with description to SocialManager, so the photo on screen keeps no
 * marks.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class WatermarkEntry
{
	public Texture2D texture;
	public WatermarkLocation position;
	public Vector2 offset;
}

public class Polaroid : MonoBehaviour
{
	public RawImage img;
	private Texture2D myTexture;
	public WatermarkEntry[] watermarks;

	[TextArea]
	public string description = "Let’s Find the Balance! Check this cool physical puzzle game for free: www.app-link.example/FindTheBalance";

	/// <summary>
	/// Source-over blend with an opaque result: red at alpha 0.5 over blue gives (0.5, 0, 0.5, 1).
	/// </summary>
	Color BlendColors(Color src, Color dst)
	{
		return new Color(0, 0, 0, 1) {
			r = src.r * src.a + dst.r * (1 - src.a),
			g = src.g * src.a + dst.g * (1 - src.a),
			b = src.b * src.a + dst.b * (1 - src.a),
		};
	}

	void ApplyWatermakrs(Texture2D dstTexture)
	{
		foreach (var entry in watermarks) {
			var texture = entry.texture;
			int offset_x = 0;
			int offset_y = 0;

			if (entry.position == WatermarkLocation.BottomLeft) {
				offset_x = (int)entry.offset.x;
				offset_y = (int)entry.offset.y;
			}

			// Measured inward from the top-right corner: a 128 px mark with offset 16 on a 1024 px
			// photo starts at x 880. Locations other than these two start at 0, 0.
			if (entry.position == WatermarkLocation.TopRight) {
				offset_x = dstTexture.width - texture.width - (int)entry.offset.x;
				offset_y = dstTexture.height - texture.height - (int)entry.offset.y;
			}

			for (int x = 0; x < texture.width; x++) {
				for (int y = 0; y < texture.height; y++) {
					Color srcPixel = texture.GetPixel(x, y);
					Color dstPixel = dstTexture.GetPixel(x + offset_x, y + offset_y);
					dstTexture.SetPixel(x + offset_x, y + offset_y, BlendColors(srcPixel, dstPixel));
				}
			}
		}

		// Uploads all pixel edits once, after every watermark has been drawn.
		dstTexture.Apply();
	}

	public void SetPhoto(Texture2D photo)
	{
		img.texture = photo;
		myTexture = photo;
	}

	public void OnClicked()
	{
		if (img.texture != null) {
			var tmpColor = myTexture.GetPixels();
			Texture2D texWithWatermark = new Texture2D(myTexture.width, myTexture.height, myTexture.format, false);
			texWithWatermark.SetPixels(tmpColor);
			texWithWatermark.Apply();

			ApplyWatermakrs(texWithWatermark);

			SocialManager.findSelf.ShareTexture(description, texWithWatermark);
		} else {
			Debug.LogWarning("Polaroid texture is null!");
		}
	}
}
