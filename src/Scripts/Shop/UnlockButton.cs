/*
 * Shows one of four state objects on an unlock button, fills in the cost for the unlock-now state,
 * and passes clicks to the enclosing Shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockButton : MonoBehaviour 
{
	[Header("States")]
	public GameObject stateSelected;
	public GameObject stateUnlocked;
	public GameObject stateUnlockNow;
	public GameObject stateUnlockNowFacebook;

	[Header("Widgets")]
	public Text costText;

	/// <summary>
	/// Each state object is active only if it is the one passed, so a new state hides the previous
	/// one.
	/// </summary>
	private void ShowState( GameObject state )
	{
		stateSelected.SetActive( state == stateSelected );
		stateUnlocked.SetActive( state == stateUnlocked );
		stateUnlockNow.SetActive( state == stateUnlockNow );
		stateUnlockNowFacebook.SetActive( state == stateUnlockNowFacebook );
	}

	public void SetStateSelected()
	{
		ShowState( stateSelected );
	}

	public void SetStateUnlocked()
	{
		ShowState( stateUnlocked );
	}

	public void SetStateUnlockNow( int cost )
	{
		ShowState( stateUnlockNow );
		costText.text = cost.ToString();
	}

	public void SetStateUnlockNowFacebook()
	{
		ShowState( stateUnlockNowFacebook );
	}

	// The button's click: the shop it belongs to (ShopCutters or ShopMusic) handles it.
	public void OnClicked()
	{
		// SendMessage calls OnUnlockButtonPressed on the Shop's GameObject and logs an error if no
		// component has it; with no Shop above the button, the lookup gives null and the call
		// throws.
		GetComponentInParent<Shop>().SendMessage( "OnUnlockButtonPressed" );
	}
}
