/*
 * Persistent manager type for camera effects, with no members of its own.
 */
using UnityEngine;

public class CameraEffectsManager : PersistentManager<CameraEffectsManager>{
}
