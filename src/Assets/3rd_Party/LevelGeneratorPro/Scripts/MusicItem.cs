/*
 * Music entry in the purchase list holding a track id and clip; locked status dims every listed
 * image to 60% opacity and unlocked status restores it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicItem : PurchaseableItem {
    [Header("Music Settings")]
    public string trackID;
    public AudioClip clip;

    [Header("References")]
    public Image[] images;

    public override void SetStatusLocked() {
        foreach(var image in images) {
            // Writing plain white replaces any tint the image had before.
            image.color = new Color(1, 1, 1, 0.6f);
        }
    }

    public override void SetStatusUnlocked() {
        foreach(var image in images) {
            image.color = new Color(1, 1, 1, 1);
        }
    }
}
