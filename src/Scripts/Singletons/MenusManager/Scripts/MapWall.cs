/*
 * Barrier over a map region that hides itself once its world unlocks. It shows the stars needed,
 * and a click opens the not-enough-stars popup for gameWorld, which MapsRegion assigns.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapWall : MonoBehaviour
{
    public Text starsToUnlock;
    public GameObject board;
    public GameWorld gameWorld;


    public RectTransform rectTransform { get { return (RectTransform)this.transform; } }

    public void SetStateUnlocked()
    {
        this.gameObject.SetActive(false);
    }

    public void SetStateLocked()
    {
        this.gameObject.SetActive(true);
    }

    public void SetRequiredStars(int stars)
    {
        // Replaces digit zeros with the letter O; for example, 20 shows as "=  2O".
        starsToUnlock.text = "=  " + stars.ToString().Replace('0', 'O');
    }

    public void OnButtonClicked()
    {
        ShopManager.ShowPopup_NotEnoughStars(gameWorld, GameManager.GetTotalStarsCount(), false);
    }
}
