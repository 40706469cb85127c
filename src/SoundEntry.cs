/*
 * Pairs a clip with a cooldown measured in unscaled time, so it still runs out while timeScale is
 * zero.
 */
using UnityEngine;

public class SoundEntry {
    public const float MINIMUM_COOLDOWN = 0.1f;

    public AudioClip clip;

    float cooldownEndTime;

    public bool isOnCooldown {
        get {
            return Time.unscaledTime < cooldownEndTime;
        }
        set {
            // true blocks for 0.1 s; false clears at once.
            cooldownEndTime = value ? Time.unscaledTime + MINIMUM_COOLDOWN : 0f;
        }
    }

    public SoundEntry(AudioClip clip) {
        this.clip = clip;
    }

    public void SetCooldownToDuration() {
        cooldownEndTime = Time.unscaledTime + clip.length;
    }
}
