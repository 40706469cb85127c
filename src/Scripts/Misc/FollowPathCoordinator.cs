using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FollowPathCoordinator : MonoBehaviour
{
	FollowPath[] followers;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// Followers are collected once, so children added later are never updated.
		followers = GetComponentsInChildren<FollowPath>();
		StartCoroutine(Coordinate());
	}

	/// <summary>
	/// Updates all followers positions.
	/// </summary>
	/// <param name="delta">Delta.</param>
	void UpdateAllFollowersPositions(float delta)
	{
		for (int i = 0; i < followers.Length; i++) {
			followers[i].UpdatePosition(delta);
		}
	}

	/// <summary>
	/// Coordinate this instance.
	/// </summary>
	/// <returns></returns>
	IEnumerator Coordinate()
	{
		// Before the first frame, 200 fixed steps of 1/15 s (about 13.3 s of travel) run
		// synchronously. This starts followers already advanced along their paths.
		for (int i = 0; i < 200; i ++) {
			UpdateAllFollowersPositions(1 / 15.0f);
		}

		while (true) {
			UpdateAllFollowersPositions(Time.deltaTime);
			yield return null;
		}
	}
}
