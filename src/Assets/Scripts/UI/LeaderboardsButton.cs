using UnityEngine;

public class LeaderboardsButton : MonoBehaviour {
	
	public void ShowLeaderboards() {
		PersistentManager<SocialManager>.findSelf.ShowLeaderboards ();
	}
}
