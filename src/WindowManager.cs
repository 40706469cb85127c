/*
 * Handles the Escape key, which is also the Android back button: opened windows are pushed onto a
 * stack and each press closes the most recent one that is still open. With no open window left,
 * the main menu sends the Android app to the background and the level scene returns to the map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WindowManager : PersistentManager<WindowManager> {

    private Stack<ManagedWindow> windowQueue = new Stack<ManagedWindow>();

    public override void Initialize() {
        base.Initialize();

    }

    public static void RegisterWindowOpen(ManagedWindow window) {
        WindowManager.findSelf.windowQueue.Push(window);
    }

    /// <summary>
    /// Does nothing, so closed windows stay on the stack until PopLastWindow skips them.
    /// </summary>
    public static void RegisterWindowClose(ManagedWindow window) {
    }

    private void HideApplication() {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Moves the current Android activity's task to the back instead of quitting.
        jo.Call<bool>("moveTaskToBack",true);
    }

    private void PopLastWindow() {
        if(windowQueue.Count > 0) {
            ManagedWindow window = windowQueue.Pop();
            // Null or already closed windows are discarded, and the recursion continues until an
            // open one closes or the stack is empty.
            if(window != null && window.IsOpen()) {
                window.Close();
            }
            else {
                PopLastWindow();
            }
        }
        else {
            Scene scene = SceneManager.GetActiveScene();
            if(scene.name == "MainMenu") {
                HideApplication();
            }
            else if(scene.name == "LevelLoader") {
                GameUI.findSelf.GoToMap();          
            }            
        }
    }

    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            PopLastWindow();
        }
    }
}
