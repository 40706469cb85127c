/*
 * Outside showcase, the object plays its animation once where it spawned. It faces away from the
 * nearer screen edge, plays a cut sound, shows particles, fades out and destroys itself. In
 * showcase, it removes the particles and loops the "sklep" animation.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

public class PrzecinakGeneric : Przecinak {
	
	[Header("Generic")]
	public ParticleSystem particles;
	[SpineAnimation]
	public string animationName;
	Vector3 truePosition = Vector3.zero;

	IEnumerator FadeOut(float duration){
		float time = 0;

		while (time < duration){
			// MoveTowards caps time at duration, so the last frame of the fade lands exactly on
			// full transparency and the loop ends.
			time = Mathf.MoveTowards(time, duration, Time.deltaTime);

			if (skelAnimation){
				// Alpha goes from 1 at the start to 0 at the end. For example, halfway through a
				// 0.1 s fade the alpha is 0.5.
				skelAnimation.skeleton.SetColor(Color.Lerp(Color.white, Color.white.GetWithAlpha(0), time/ duration));
			}

			yield return null;
		}
	}

	public override void SetSortingOrder (int order)
	{
		skelAnimation.GetComponent<MeshRenderer>().sortingOrder = order;
	}

	IEnumerator Start(){
		if ( ! showcase){
			truePosition = transform.position;

			if (skelAnimation){
				skelAnimation.AnimationState.SetAnimation(0, animationName, false);
			}

			// For one frame the object sits at (10000, 10000), far from its spawn point. It moves
			// back on the next frame.
			transform.position = new Vector3(10000, 10000);
			yield return null;
			transform.position = truePosition;

			// A viewport x above 0.5 means the right half of the screen. Negating the x scale and
			// the anchored x mirrors the skeleton around its parent.
			if (Camera.main.WorldToViewportPoint(truePosition).x > 0.5f){
				if (skelAnimation){
					skelAnimation.transform.localScale = new Vector3(-1, 1, 1);
					var calcAnchor = ((RectTransform)skelAnimation.transform).anchoredPosition;
					((RectTransform)skelAnimation.transform).anchoredPosition = new Vector2(-calcAnchor.x, calcAnchor.y);
				}
			}else{
				if (skelAnimation)
				skelAnimation.transform.localScale = new Vector3(1, 1, 1);
			}



			SoundManager.PlayRandomSoundVariation("11_cut_line", 1, 4);
			// After the first frame, the sequence takes about 0.2 s to the particles, 0.8 s more,
			// and then the 0.1 s fade before destruction.
			yield return new WaitForSeconds(0.2f);
			particles.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.8f);
			yield return StartCoroutine(FadeOut(0.1f));
			Destroy(gameObject);
		}
		else{
			Destroy(particles.gameObject);

			if (skelAnimation){
				skelAnimation.AnimationState.SetAnimation(0, "sklep", true);
			}
		}
	}
}
