/*
 * Adds nothing to GameLevel; CreateAssetMenu lets assets of it be made from the Create menu.
 */
using UnityEngine;

[CreateAssetMenu]
public class NormalGameLevel : GameLevel {
    
}
