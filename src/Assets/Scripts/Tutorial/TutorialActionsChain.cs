/*
 * Holds one serialized name field, and its Awake does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialActionsChain : MonoBehaviour {

	public string correspondingObjectname = string.Empty;

	void Awake(){				
		
	}


}
