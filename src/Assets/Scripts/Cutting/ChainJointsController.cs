/*
 * Breaks a chain of hinged link bodies where it is cut, then removes it. On enable every link is
 * frozen. CutAtPosition turns physics on and splits the children at the nearest hinge into a top
 * run and a bottom run. It then makes the links below the cut hang from a new kinematic hook on
 * connectedBody, pushes the cut link and starts a timed fade. Once the fades are done, the hook
 * and the whole controller object are destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChainJointsController : MonoBehaviour
{
	public Rigidbody2D connectedBody;
	private Rigidbody2D[] rigidbodies;
	private HingeJoint2D[] hinges;
	public float cutOffForce = 1f;
	private GameObject hookGO;

	/// <summary>
	/// Caches the hinges and bodies on enable and freezes them, so a reused or cloned chain starts
	/// out still. A child added later is missed until the next enable.
	/// </summary>
	private void OnEnable() {
		hinges = transform.GetComponentsInChildren<HingeJoint2D>();
		rigidbodies = transform.GetComponentsInChildren<Rigidbody2D>();
		foreach(var rb in rigidbodies) rb.isKinematic = true;
		foreach(var hinge in hinges) hinge.enabled = false;
	}

	private void DisableRigidbodiesSimulation()
	{
		for (int i = 0; i < rigidbodies.Length; i++)
		{
			rigidbodies[i].simulated = false;
		}
	}

	private void EnableRigidbodiesSimulation()
	{
		for (int i = 0; i < rigidbodies.Length; i++)
		{
			rigidbodies[i].simulated = true;
		}
	}

	/// <summary>
	/// Linear search by 2D distance that keeps the first of several equally near hinges. It reads
	/// hinges[0], so at least one hinge must exist.
	/// </summary>
	private HingeJoint2D FindNearestJoint(Vector3 position)
	{
		var current = hinges[0];
		for (int i = 1; i < hinges.Length; i++)
		{
			if (Vector2.Distance(position, hinges[i].transform.position) < Vector2.Distance(position, current.transform.position))
			{
				current = hinges[i];
			}
		}

		return current;
	}

	void EnableRigidbodies() {
		foreach(var rb in rigidbodies) {
			// Bodies tagged ChainAnchor stay kinematic, so physics does not move them.
			if(rb.tag == "ChainAnchor") continue;
			rb.isKinematic = false;
		}
	}

	void EnableHinges() {
		foreach(var hinge in hinges) {
			hinge.enabled = true;
		}
	}

	/// <summary>
	/// Fades each renderer in turn from opaque white to transparent, taking timePerObject for each
	/// one, so five links take about 0.75 seconds. Any tint the renderer had is replaced by white
	/// on the first step.
	/// </summary>
	private IEnumerator FadeOutList(List<SpriteRenderer> list, float timePerObject = 0.15f) {
		for(int i=0; i<list.Count; i++) {
			float curTime = 0;
			var sr = list[i];

			while(curTime < timePerObject) {
				curTime = Mathf.MoveTowards(curTime, timePerObject, Time.deltaTime);
				sr.color = Color.Lerp(Color.white, new Color(1,1,1,0), curTime/timePerObject);
				yield return null;
			}
		}
	}

	/// <summary>
	/// The bottom run starts fading at once and the top run 0.5 seconds later. Destruction follows
	/// 2 seconds after that, so at 0.15 seconds per link only about the first 13 top links finish
	/// fading.
	/// </summary>
	IEnumerator FadeOutCoordinator(List<SpriteRenderer> topList, List<SpriteRenderer> bottomList) {
		StartCoroutine(FadeOutList(bottomList));
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(FadeOutList(topList));
		yield return new WaitForSeconds(2f);
		Destroy(hookGO);
		Destroy(this.gameObject);
	}

	/// <summary>
	/// From index on, each hinge is pointed at the next sibling's body, so the links below the cut
	/// hang from their far end. This assumes hinges[i] sits on child i.
	/// </summary>
	private void ReverseConnections(int index)
	{
		for (int i = index; i < hinges.Length - 1; i++)
		{
			hinges[i].connectedBody = hinges[i + 1].GetComponent<Rigidbody2D>();
		}
	}

	public void CutAtPosition(Vector2 position, Vector2 direction)
	{
		EnableRigidbodies();
		EnableHinges();

		var nearestHinge = FindNearestJoint(position);

		List<SpriteRenderer> topList = new List<SpriteRenderer>();
		List<SpriteRenderer> bottomList = new List<SpriteRenderer>();

		// The sibling index is used both as a child index and as an index into hinges, so the
		// order of the hinge children must match the hinges array.
		int nearestJointIndex = nearestHinge.transform.GetSiblingIndex();

		// The top run is gathered from the cut link upward, so the fade spreads outward from the
		// cut.
		for (int i = nearestJointIndex; i >= 0; i--)
		{
			var spriteRenderer = transform.GetChild(i).GetComponent<SpriteRenderer>();
			if(spriteRenderer) topList.Add(spriteRenderer);
		}

		for (int i = nearestJointIndex + 1; i < transform.childCount; i++)
		{
			var spriteRenderer = transform.GetChild(i).GetComponent<SpriteRenderer>();
			if(spriteRenderer) {
				// Links below the cut are hidden at once.
				spriteRenderer.enabled = false;
				bottomList.Add(spriteRenderer);
			}
		}

		ReverseConnections(nearestJointIndex);

		// The hook is a kinematic body placed at connectedBody's origin as its child, so the last
		// link follows connectedBody.
		hookGO = new GameObject();
		hookGO.transform.parent = connectedBody.transform;
		hookGO.transform.localPosition = Vector3.zero;
		var rigidbody = hookGO.AddComponent<Rigidbody2D>();
		rigidbody.isKinematic = true;

		hinges[hinges.Length - 1].connectedBody = rigidbody;
		hinges[hinges.Length - 1].connectedAnchor = Vector2.zero;

		// The impulse has size cutOffForce along the cut direction. For example, direction (3, 4)
		// with cutOffForce 1 gives (0.6, 0.8), and a zero direction gives no push.
		var force = direction.normalized * cutOffForce;

		nearestHinge.GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);
		hinges[nearestJointIndex].GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);

		StartCoroutine(FadeOutCoordinator(topList, bottomList));
	}
}
