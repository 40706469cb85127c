/*
 * Hint button: shows the hint count with 0 drawn as O, hides itself on levels "01", "02" and "03",
 * shows a hint-available popup once, tracked by PrefsPath.hintShown, and on click spends a hint to
 * reveal the level's hint content or offers the hint pack in the shop.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class Hint : MonoBehaviour {

    public Text countText;
    private List<string> excludedLevels = new List<string>(new[] { "01", "02", "03" });

    void UpdateCountText() {
        countText.text = GameManager.GetHintsCount().ToString().Replace('0','O');
    }

    void OnEnable() {
        // Unsubscribed in OnDisable, so the static event drops this handler when hidden.
        UIOnDragInstantiate<DragableObject>.OnObjectCreated += OnNewObjectCreated;
        UpdateCountText ();

        if (excludedLevels.Contains(LevelManager.levelToLoad))
            gameObject.SetActive (false);
        else if (ObscuredPrefs.GetInt (PrefsPath.hintShown, defaultValue: 0) == 0) {
            GameUI.findSelf.ShowHintAvialablePopup ();
            ObscuredPrefs.SetInt (PrefsPath.hintShown, 1);
        }

        SoundManager.Play ("hint", 0.5f, true);
    }

    void OnDisable() {
        UIOnDragInstantiate<DragableObject>.OnObjectCreated -= OnNewObjectCreated;
    }

    void OnNewObjectCreated(DragableObject dragable, UIOnDragInstantiate<DragableObject> creator) {
    }

    /// <summary>
    /// Refreshed every frame to follow count changes.
    /// </summary>
    void Update() {
        UpdateCountText ();
    }

    public void OnHintButtonClicked() {
        if (GameManager.RemoveHint (1)) {
            LevelManager.findSelf.hintContent.gameObject.SetActive (true);
            gameObject.SetActive(false);
        } else {
            ShopManager.ShowPopup_BuyNewItem (GameManager.self.hintPack);
        }
    }
}
