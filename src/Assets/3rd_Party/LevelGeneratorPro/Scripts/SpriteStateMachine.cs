/*
 * Swaps a SpriteRenderer between the sprites in an array indexed by a SpriteState value, either at
 * once or with a cross-fade. The fade places a temporary child renderer one sorting order above
 * the main one and raises its alpha from 0 to full. When the fade ends, the main renderer takes
 * the new sprite and the child is destroyed. In the editor, OnValidate shows defaultState outside
 * play mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Rendering;

public class SpriteStateMachine : MonoBehaviour {

    /// <summary>
    /// Indexed by (int)state, so the array order must match the enum values.
    /// </summary>
    public Sprite[] sprites;

    public SpriteState defaultState;

    SpriteRenderer spriteRenderer;

    /// <summary>
    /// The last assignment sets the exact target color even if time overshoots, and a duration of
    /// zero skips straight to it.
    /// </summary>
    IEnumerator Fade(SpriteRenderer sr, Color startColor, Color targetColor, float duration) {
        float time = 0;
        while(time < duration) {
            sr.color = Color.Lerp(startColor, targetColor, time/duration);
            time += Time.deltaTime;
            yield return null;
        }

        sr.color = targetColor;
        // Switched only after the fade, so the overlay hides the change; the main renderer's own
        // color is never altered.
        spriteRenderer.sprite = sr.sprite;
        Destroy(sr.gameObject);
    }


    void OnEnable() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        SetState(defaultState);
    }

    public void SetState(SpriteState state) {
        spriteRenderer.sprite = sprites[(int)state];
    }

    public void SetStateWithFade(SpriteState state, float fadeTime = 0.1f) {
        var fadeObject = new GameObject();
        fadeObject.transform.SetParent(transform);
        var fadeSpriteRenderer = fadeObject.AddComponent<SpriteRenderer>();
        fadeSpriteRenderer.sprite = sprites[(int)state];
        // One sorting order higher within the same layer draws the overlay on top of the current
        // sprite.
        fadeSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;
        fadeSpriteRenderer.sortingLayerID = spriteRenderer.sortingLayerID;
        fadeSpriteRenderer.transform.localPosition = Vector3.zero;
        fadeSpriteRenderer.transform.localRotation = Quaternion.identity;

        StartCoroutine(Fade(fadeSpriteRenderer, new Color(1, 1, 1, 0), Color.white, fadeTime));
    }

    /// <summary>
    /// Runs only outside play mode, fetching the renderer if OnEnable has not run yet.
    /// </summary>
    void OnValidate() {
        if(!Application.isPlaying) {
            if(!spriteRenderer) {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
            SetState(defaultState);
        }
    }

}
