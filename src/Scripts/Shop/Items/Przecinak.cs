/*
 * Shop item drawn as a Spine skeleton. The locked state tints it black at 0.6 alpha and the
 * unlocked state restores full white. Each call does nothing when no skeleton is assigned.
 */
using UnityEngine;
using Spine.Unity;

public class Przecinak : PurchaseableItem {

	public SkeletonAnimation skelAnimation;

	void OnEnable(){
		if (skelAnimation){
			skelAnimation.tintBlack = true;
		}
	}

	public override void SetStatusLocked()
	{
		if (skelAnimation){
			skelAnimation.tintBlack = true;
			skelAnimation.skeleton.SetColor(new Color(0, 0, 0, 0.6f));
		}
	}

	public override void SetStatusUnlocked()
	{
		if (skelAnimation){
			skelAnimation.tintBlack = true;
			skelAnimation.skeleton.SetColor(new Color(1, 1, 1, 1));
		}
	}
}
