/*
 * Exposes the inspector-assigned destructibles render camera and screenshot capturer as static
 * properties read through findSelf.
 */
using UnityEngine;

public class CameraManager : PersistentManager<CameraManager> {
    public ScreenshotCapturer sc;

	public Camera desRenCam;
	public static Camera destructiblesRenderCamera{
		get{
			return findSelf.desRenCam;
		}
	}

    public static ScreenshotCapturer screenshotCapturer
    {
        get
        {
            return findSelf.sc;
        }
    }

    public override void Initialize()
    {
        base.Initialize();
    }
}
