/*
 * Renders a square orthographic camera view at a chosen point on demand. It reads the camera's
 * target texture back into a new Texture2D and then hides the camera object.
 */
using UnityEngine;

public class ScreenshotCapturer : MonoBehaviour {

	Camera camera;
	public RenderTexture rt;
	public float zOffset = -10;

	void OnEnable(){
		camera = GetComponent<Camera>();
		// An aspect of 1 makes the capture square.
		camera.aspect = 1;
		camera.forceIntoRenderTexture = true;
	}

	public Texture2D TakeSnapshot(Vector2 position, float size){
		gameObject.SetActive(true);

		// orthographicSize is half the visible height, so a size of 5 captures 10 × 10 world units
		// centred on position.
		camera.orthographicSize = size;
		transform.position = new Vector3(position.x, position.y, zOffset);

		camera.Render();
		// ReadPixels copies from the active RenderTexture, so the camera's target has to be made
		// active before reading.
		RenderTexture.active = camera.targetTexture;

		var screenshot = new Texture2D(camera.targetTexture.width, camera.targetTexture.height);
		screenshot.ReadPixels(new Rect(0, 0, screenshot.width, screenshot.height), 0, 0);
		screenshot.Apply();

		gameObject.SetActive(false);

		return screenshot;
	}

}
