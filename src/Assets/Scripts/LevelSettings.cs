/*
 * Exposes the most recently awakened instance statically, with star time thresholds defaulting to
 * 60, 40 and 20.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSettings : MonoBehaviour {

    public static LevelSettings self;

    public float[] timeForStars = new float[] { 60, 40, 20 };
    
    void Awake() {
        self = this;
    }
}
