/*
 * Popup that spends ShopManager.worldUnlockCost diamonds to unlock the world id given to
 * SetTargetWorld. On success it hides itself and, when autoLoad is set, loads the world's first
 * map; otherwise it opens the out-of-diamonds popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkipLevelUnlockWorld : MonoBehaviour {
	public Text worldNameText;
	private string targetWorld = string.Empty;
	public bool autoLoad = true;

	public void SetWorldName(string worldName) {
		worldNameText.text = "World\n" + worldName;
	}

	public void SetTargetWorld(string worldName) {
		targetWorld = worldName;
	}

	public void OnBuyButtonClicked() {
		if (GameManager.RemoveDiamonds(ShopManager.findSelf.worldUnlockCost)) {
			GameManager.UnlockWorld(targetWorld, true, true, true);
			gameObject.SetActive(false);
			GameWorld world = LevelManager.GetGameWorld (targetWorld);
			if (world != null && autoLoad) {
				MainMenuLoadingScreen.LoadMap(world.maps[0]);
			}
		} else {
			ShopManager.ShowPopup_OutOfDiamonds();
		}
	}
}
