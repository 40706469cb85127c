/*
 * Emulates a single touch from the left mouse button when the device reports no real touches, and
 * exposes both kinds through the static touchCount and touches properties. Update moves a stored
 * Touch through Began, Moved or Stationary, and Ended. The Ended phase stays visible for one frame
 * before it is cleared.
 */
using UnityEngine;

public class Inputs : MonoBehaviour
{
	public static int touchCount
	{
		get
		{
			if (Input.touchCount != 0)
				return Input.touchCount;
			else if (self.isTouchActive)
				return 1;
			else
				return 0;
		}
	}

	public static Touch[] touches
	{
		get
		{
			if (Input.touchCount != 0)
				return Input.touches;
			else if (self.isTouchActive)
				return new Touch[1] { self.touch };
			else
				return new Touch[0];
		}
	}

	private bool isTouchActive = false;
	private static Inputs self;

	Vector2 lastPosition;
	Touch touch = new Touch();

	void Awake()
	{
		self = this;
		touch.fingerId = 0;
	}

	void Update()
	{
		// End
		if (touch.phase == TouchPhase.Ended && isTouchActive)
		{
			// The release was reported for one frame, and this frame drops it.
			isTouchActive = false;
			return;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			isTouchActive = true;
			touch.position = Input.mousePosition;
			touch.phase = TouchPhase.Ended;
			touch.deltaPosition = (Vector2)Input.mousePosition - lastPosition;
			lastPosition = Input.mousePosition;
			return;
		}

		// Began
		if (Input.GetMouseButtonDown(0))
		{
			isTouchActive = true;
			touch.position = Input.mousePosition;
			touch.phase = TouchPhase.Began;
			touch.deltaPosition = Vector2.zero;
			lastPosition = Input.mousePosition;

			return;
		}

		if (isTouchActive)
		{
			// Moved
			if (Vector2.Distance(lastPosition, Input.mousePosition) > 10.0f)
			{
				touch.position = Input.mousePosition;
				touch.deltaPosition = (Vector2)Input.mousePosition - lastPosition;
				lastPosition = Input.mousePosition;
				touch.phase = TouchPhase.Moved;
			}

			// Stationary
			else
			{
				touch.position = Input.mousePosition;
				touch.phase = TouchPhase.Stationary;
				touch.deltaPosition = (Vector2)Input.mousePosition - lastPosition;
				lastPosition = Input.mousePosition;
			}
		}
	}
}
