/*
 * Base for managers: Awake calls the overridable Initialize only when initializeOnAwake is set.
 */
using UnityEngine;

public class Manager : MonoBehaviour {

	[Header("Manager")]
	public bool initializeOnAwake;
	public bool doNotDestroyOnLoad = true;

    public virtual void Initialize() { }

	protected virtual void Awake() {
		if(initializeOnAwake) { 
			Initialize();
		}
	}

}
