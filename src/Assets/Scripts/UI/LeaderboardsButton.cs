/*
 * Forwards a button press to SocialManager to open leaderboards.
 */
using UnityEngine;

public class LeaderboardsButton : MonoBehaviour {
	
	public void ShowLeaderboards() {
		SocialManager.findSelf.ShowLeaderboards ();
	}
}
