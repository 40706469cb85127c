/*
 * Base class for tutorials, with empty overridable hooks for enabling and finishing.
 */
using UnityEngine;

public class GameTutorial : MonoBehaviour {
	protected virtual void OnEnable () {
	}

	public virtual void MarkAsFinished () {

	}
}
