/*
 * Offers to unlock a locked world for diamonds. Callers set the labels and call SetTargetWorld
 * before the buy button is used, and every enable refreshes the cost label from ShopManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NotEnoughStarsPopup : ManagedWindow
{
	public Text worldNameText;
	public Text progressText;
	public Text costText;

	string targetWorld = string.Empty;
	public bool autoLoad = true;

	public void SetWorldName(string worldName)
	{
		worldNameText.text = "World\n" + worldName;
	}

	public void SetStars(int current, int required)
	{
		// Shows progress as current/required, for example 12/30.
		progressText.text = current.ToString() + "/" + required.ToString();
	}

	public void SetTargetWorld(string worldName)
	{
		targetWorld = worldName;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		costText.text = ShopManager.findSelf.worldUnlockCost.ToString();
	}

	public void OnBuyButtonClicked()
	{
		if (GameManager.RemoveDiamonds(PersistentManager<ShopManager>.findSelf.worldUnlockCost)) {
			GameManager.UnlockWorld(targetWorld, true, true, true);
			gameObject.SetActive(false);

			GameWorld world = LevelManager.GetGameWorld(targetWorld);
			// After unlocking, it either loads the world's first map or, with autoLoad off in the
			// main menu, rebuilds every MapsRegion so the unlock shows. An unknown world skips
			// both.
			if (world != null) {
				if (autoLoad) {
					MainMenuLoadingScreen.LoadMap(world.maps[0], 2);
				} else if (SceneManager.GetActiveScene().name == "MainMenu") {
					var maps = FindObjectsOfType<MapsRegion>();
					foreach (var map in maps) {
						map.InitializeMaps();
					}
				}
			}
		} else {
			ShopManager.ShowPopup_OutOfDiamonds();
		}
	}
}
