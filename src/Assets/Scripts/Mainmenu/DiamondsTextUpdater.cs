/*
 * Shows the diamond count plus an offset, refreshed every frame with zeros shown as the letter O;
 * a click opens the out-of-diamonds popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DiamondsTextUpdater : MonoBehaviour
{

    public Text text;
    public int offset;

    public void UpdateCounter()
    {
        text.text = (GameManager.GetDiamondsCount() + offset).ToString().Replace('0', 'O');
    }

    private void OnEnable()
    {
        UpdateCounter();
    }

    private void Update()
    {
        UpdateCounter();
    }

    public void SetOffset(int offset)
    {
        this.offset = offset;
    }

    public void TranslateOffset(int count)
    {
        this.offset += count;

        // Clamped at zero, so the offset can only hold back part of the real count, never add to
        // it.
        if (this.offset > 0)
        {
            this.offset = 0;
        }
    }
    public void OnClicked()
    {
        ShopManager.ShowPopup_OutOfDiamonds();

    }
}
