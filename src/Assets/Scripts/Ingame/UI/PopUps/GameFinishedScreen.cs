/*
 * Base for end-of-game popups: when enabled, it moves the shared game canvas to the TopMost layer
 * at order 1000, above other UI.
 */
using UnityEngine;

public class GameFinishedScreen : MonoBehaviour
{
    #region lifecycle

    protected virtual void OnEnable()
    {
        GameUI.findSelf.canvas.sortingLayerName = "TopMost";
        GameUI.findSelf.canvas.sortingOrder = 1000;
    }
    #endregion

}
