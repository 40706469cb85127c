/*
 * Measures how far the mouse has swung around the widget's centre since the press on this handle,
 * as a signed angle, and tells the widget when rotation starts and stops.
 */
using UnityEngine;


public class RotationWidget_Rotate : MonoBehaviour
{
	public float angle { get { return _angle; } }

	public RotationWidget rotationWidget;

	bool dragging = false;

	private float _angle;

	private Vector3 worldClickStartPos = Vector3.zero;



	void OnMouseDown()
	{
		rotationWidget.StartRotating();
		worldClickStartPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		dragging = true;
		_angle = 0;
	}


	void Update()
	{
		if (dragging)
		{
			if (Input.GetMouseButtonUp(0))
			{
				rotationWidget.StopRotating();
				dragging = false;
			}
			else
			{
				var initialTouchPosition = (Vector2)worldClickStartPos;
				var currentTouchPosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);


				var a = initialTouchPosition - (Vector2)rotationWidget.transform.position;
				var b = currentTouchPosition - (Vector2)rotationWidget.transform.position;

				// Vector2.Angle alone gives 0 to 180, and the cross product's z sign adds the
				// direction. A start at (1,0) and a current point at (0,1) from the centre gives
				// +90.
				var sign = Mathf.Sign(Vector3.Cross(a, b).z);
				_angle = sign * Vector2.Angle(a, b);
			}
		}
	}
}
