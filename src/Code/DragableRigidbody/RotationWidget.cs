/*
 * Overlays a rotate-and-accept widget on one target object and follows its position each frame.
 * While the rotate handle is held, the target's z angle is the angle captured at press time plus
 * the handle's measured angle, and the pivot graphic turns by the same amount. On release the
 * pivot snaps back and the accept button reappears.
 */
using UnityEngine;


public class RotationWidget : MonoBehaviour
{
	public Transform rotationPivot, acceptPivot;

	public RotationWidget_Rotate rotationHandle;

	public System.Action<Transform> OnAccept;

	private bool rotating;
	private float objectStartRotation;

	private Transform _objectToRotate;
	public Transform objectToRotate {
		get {
			return _objectToRotate;
		}
		set {
			_objectToRotate = value;
			dragable = _objectToRotate.GetComponent<DragableRigidbody>();
		}
	}

	DragableRigidbody dragable;

	private float defaultPositionAngle = 30;

	void Start()
	{
		// Replaces the default 30 with the pivot's angle as placed in the scene, so StopRotating
		// returns it there.
		defaultPositionAngle = rotationPivot.rotation.eulerAngles.z;
	}

	public void Accept()
	{
		// A piece overlapping any Base-layer collider is refused, and the widget stays open so it
		// can still be moved or turned.
		if (dragable.isOverlapping)
			return;

		dragable.StartFalling();
		gameObject.SetActive(false);
		OnAccept?.Invoke(objectToRotate);

		// Cleared last, so OnAccept handlers still see this piece as DragableRigidbody.current.
		dragable.ClearCurrent();
	}


	public void StartRotating()
	{
		acceptPivot.gameObject.SetActive(false);
		rotating = true;
		objectStartRotation = objectToRotate.rotation.eulerAngles.z;
	}


	public void StopRotating()
	{
		acceptPivot.gameObject.SetActive(true);
		rotationPivot.rotation = Quaternion.Euler(0, 0, defaultPositionAngle);
		rotating = false;
	}


	void Update()
	{
		if (!objectToRotate) return;



		var pos = objectToRotate.position;
		pos.z--;
		transform.position = pos;


		if (rotating)
		{
			// Example: a target at 40 degrees when pressed, with the handle now reporting 15, is
			// set to 55 degrees.
			objectToRotate.rotation = Quaternion.Euler(0, 0, objectStartRotation + rotationHandle.angle);
			rotationPivot.rotation = Quaternion.Euler(0, 0, defaultPositionAngle + rotationHandle.angle);
		}
	}


	void OnMouseDown()
	{
		if (dragable)
			dragable.StartDragging();
	}


	void OnGUI()
	{
		var touches = Input.touches;


		GUILayout.Box("TOUCHES:", GUILayout.Width(150), GUILayout.Height(30));
		foreach (var t in touches)
		{
			string text = string.Empty;
			text += "ID: " + t.fingerId;
			text += " Phase: " + t.phase.ToString();
			text += " Position: " + t.position;
			text += " Pressure" + t.pressure.ToString();
			text += " Radius" + t.radius.ToString();
			text += " Radius Variance" + t.radiusVariance.ToString();
			GUILayout.Box(text, GUILayout.Height(30));
		}
	}
}
