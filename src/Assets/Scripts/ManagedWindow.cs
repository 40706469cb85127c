/*
 * Reports itself to WindowManager as opened or closed whenever its GameObject is enabled or
 * disabled; Close deactivates it, which triggers that report.
 */
using UnityEngine;

public class ManagedWindow : MonoBehaviour {

	protected virtual void OnEnable () {
        WindowManager.RegisterWindowOpen(this);
    }	

    protected virtual void OnDisable () {
        WindowManager.RegisterWindowClose(this);
    }

    public bool IsOpen() {
        return gameObject.activeSelf;
    }

    public virtual void Close() {
        gameObject.SetActive(false);
    }
}
