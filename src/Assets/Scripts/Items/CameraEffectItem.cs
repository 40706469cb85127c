using UnityEngine;

/// <summary>
/// Purchase always succeeds, and the lock state changes do nothing for this item type.
/// </summary>
public class CameraEffectItem : PurchaseableItem {
	public override void SetStatusLocked ()
	{
		//No implementation here
	}

	public override bool Purchase ()
	{
		//No implementation here
return 		true;
	}

	public override void SetStatusUnlocked ()
	{
		//No implementation here
	}
}
