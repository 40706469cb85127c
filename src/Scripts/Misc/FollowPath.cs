/*
 * Moves an object around a closed loop through the children of pathRoot, in child order, at speed
 * units per second. FollowPathCoordinator drives UpdatePosition, first with 200 steps of 1/15 s
 * and then once per frame.
 */
using UnityEngine;

public class FollowPath : MonoBehaviour
{
	public Transform pathRoot;
	public int currentIndex = 1;
	private Transform currentChild;
	public float speed = 2.0f;
	private Transform thisTransform;

	void OnEnable()
	{
		thisTransform = transform;
	}

	public void UpdatePosition(float deltaTime)
	{
		float travelDistance = deltaTime * speed;
		float distanceLeft = Vector2.Distance(transform.position, currentChild.position);

		// Any overshoot carries on to the next waypoint. With speed 2 and deltaTime 0.5, travel is
		// 1, so a waypoint 0.4 away is reached and the remaining 0.6 continues toward the next
		// one.
		while (distanceLeft < travelDistance) {
			thisTransform.position = currentChild.position;

			currentIndex = (currentIndex + 1) % pathRoot.childCount;
			currentChild = pathRoot.GetChild(currentIndex);

			travelDistance -= distanceLeft;
			distanceLeft = Vector2.Distance(thisTransform.position, currentChild.position);
		}

		Vector3 desired = currentChild.position;
		Vector2 newPosition = Vector2.MoveTowards(thisTransform.position, desired, travelDistance);

		float maxDistance = 0;
		// Rotation blends by the share of the current segment still left, where the segment runs
		// from the previous waypoint to the target.
		if (pathRoot.childCount > 1) {
			maxDistance = Vector2.Distance(pathRoot.GetChild((currentIndex + pathRoot.childCount - 1) % pathRoot.childCount).position, desired);
		}

		float currentDistance = Vector2.Distance(newPosition, desired);

		if (currentDistance < 0.01f) {
			currentIndex = (currentIndex + 1) % pathRoot.childCount;
			currentChild = pathRoot.GetChild(currentIndex);
		}

		Quaternion newRotation = Quaternion.Lerp(thisTransform.rotation, currentChild.rotation, currentDistance / maxDistance);

		thisTransform.position = newPosition;
		thisTransform.rotation = newRotation;
	}

	private void Awake() {
		currentChild = pathRoot.GetChild(currentIndex);
	}
}
