/*
 * On Start, restarts the Animator's current layer-0 state at a random normalized time between
 * range.x and range.y. The default range always gives 0.5.
 */
using UnityEngine;

public class AnimatorRandomFrameStart : MonoBehaviour {
	public Vector2 range = new Vector2(0.5f, 0.5f);

	private void Start() {
		Animator anim = GetComponent<Animator>();
		AnimatorStateInfo currentState = anim.GetCurrentAnimatorStateInfo(0);
		anim.Play(currentState.fullPathHash, 0, Random.Range(range.x, range.y));
	}
}
