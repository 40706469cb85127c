/*
 * Groups references to the endless-mode UI pieces; levelBar reuses the points bar type for its
 * wave label.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndlessWidgets : MonoBehaviour {

    public EndlessPointsBar pointsBar;
    public EndlessDotsBar dotsBar;
    public Text infoText;
    public EndlessPointsBar levelBar;
    public GameObject dragAndDropHint;
}
