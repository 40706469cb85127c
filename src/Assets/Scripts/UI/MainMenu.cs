/*
 * Menu buttons forward to MenusManager; on enable, a map screen requested before this scene loaded
 * opens straight away.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : PersistentManager<MainMenu> {

    /// <summary>
    /// Static, so SetTargetMapToOpenAfterLoad can set these before the scene loads and OnEnable
    /// still reads them.
    /// </summary>
    public static bool returnToMap;
    public static MapScreenType targetMapType = MapScreenType.Classic;

    public static void SetTargetMapToOpenAfterLoad(MapScreenType mapType) {
        returnToMap = true;
        targetMapType = mapType;
    }

    public void StartGame() {
        MenusManager.findSelf.OnPlayButtonClicked ();
    }

	public void OnShopButtonClicked() {
		MenusManager.findSelf.OpenShop ();
	}

    void OnEnable() {
        LevelManager.runningFromEditor = false;
        if (returnToMap) {
            // Each of the four map types opens its own panel; GameModes shows the modes panel
            // directly.
            if (targetMapType == MapScreenType.Classic)
                MenusManager.findSelf.SlideToMapInstant ();
            else if (targetMapType == MapScreenType.XMass)
                MenusManager.findSelf.OpenXMassMapPanel ();
            else if (targetMapType == MapScreenType.Stars)
                MenusManager.findSelf.OpenStarsMapPanel ();
            else if (targetMapType == MapScreenType.GameModes)
                MenusManager.findSelf.gameModesPanel.gameObject.SetActive(true);
        }
    }
}
