/*
 * Holds an array of textures assigned in the inspector and defines no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class RawImageRandomSprite : MonoBehaviour {

	public Texture2D[] textures;

}
