/*
 * Sells one locked level for diamonds. SetTargetLevel stores the level and shows its price from
 * ShopManager. The buy button does nothing while no level is set, and it fetches that price again
 * at click time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UnlockLevelPopup : ManagedWindow
{
	public Text levelNameText;
	public Text costText;

	public string targetLevel = string.Empty;
	public bool autoLoad = true;

	public void SetLevelName(string levelName)
	{
		levelNameText.text = "Level " + levelName;
	}

	public void SetTargetLevel(string levelName)
	{
		targetLevel = levelName;

		costText.text = ShopManager.findSelf.GetCostForLevel(levelName).ToString();
	}


	public void OnBuyButtonClicked()
	{
		if (targetLevel != string.Empty) {
			if (GameManager.RemoveDiamonds(PersistentManager<ShopManager>.findSelf.GetCostForLevel(targetLevel))) {
				GameManager.UnlockLevel(targetLevel, true, true, true);
				gameObject.SetActive(false);

				if (autoLoad) {
					// Names starting with sm_ go through GameManager's stars-mode loader; all
					// others go through the loading screen.
					if (targetLevel.StartsWith("sm_")) {
						GameManager.self.LoadStarsModeMap(targetLevel);
					} else {
						MainMenuLoadingScreen.LoadMap(targetLevel, 2);
					}
				} else if (SceneManager.GetActiveScene().name == "MainMenu") {
					var maps = FindObjectsOfType<MapsRegion>();
					foreach (var map in maps) {
						map.InitializeMaps();
					}
				}
			} else {
				ShopManager.ShowPopup_OutOfDiamonds();
			}
		}
	}
}
