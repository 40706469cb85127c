/*
 * Asset holding the Resources paths that Preloader loads, created through the editor's create
 * menu.
 */
using UnityEngine;

[CreateAssetMenu]
public class PreloaderAssetsList : ScriptableObject {
	public string[] list;
}
