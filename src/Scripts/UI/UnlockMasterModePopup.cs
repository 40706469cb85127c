/*
 * Unlocks master mode for GameManager's masterModeDiamondsCost. SetCost only sets the label, and
 * the popup closes itself only when the main menu is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockMasterModePopup : MonoBehaviour
{
	public Text costText;

	public void SetCost(int cost)
	{
		costText.text = cost.ToString();
	}

	public void OnUnlockButtonClicked()
	{
		if (GameManager.RemoveDiamonds(PersistentManager<GameManager>.findSelf.masterModeDiamondsCost)) {
			GameManager.UnlockMasterMode();

			if (GameManager.IsMainMenuLoaded()) {
				// Turning the panel off and on again re-runs its disable and enable handlers.
				MenusManager.findSelf.gameModesPanel.gameObject.SetActive(false);
				MenusManager.findSelf.gameModesPanel.gameObject.SetActive(true);

				gameObject.SetActive(false);
			}
		} else {
			ShopManager.ShowPopup_OutOfDiamonds();
		}
	}
}
