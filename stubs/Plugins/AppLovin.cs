// Stand-in for the AppLovin SDK's Unity class (global AppLovin): ads load and show at once and are hidden on the next
// frame; a rewarded video is always approved. Events reach the listener object as the SDK sends them: SendMessage("onAppLovinEventReceived", event).
using UnityEngine;

public static class AppLovin
{
    static string listenerName;
    static bool interstitialLoaded, rewardedLoaded;

    internal static void Reset() { listenerName = null; interstitialLoaded = rewardedLoaded = false; }
    /// <summary>
    /// The key is ignored here, and InitializeSdk does nothing; ads load and show without either.
    /// </summary>
    public static void SetSdkKey(string sdkKey) { }
    public static void InitializeSdk() { }
    public static void SetUnityAdListener(string gameObjectName) { listenerName = gameObjectName; }

    static void Send(string data)
    {
        GameObject listener = listenerName == null ? null : GameObject.Find(listenerName);
        if (listener != null) listener.SendMessage("onAppLovinEventReceived", data);
    }

    public static void PreloadInterstitial() { interstitialLoaded = true; Send("LOADEDINTER"); }
    public static bool HasPreloadedInterstitial() { return interstitialLoaded; }

    public static void ShowInterstitial()
    {
        if (!interstitialLoaded) return;
        interstitialLoaded = false;
        Send("DISPLAYEDINTER");
        EngineHost.NextFrame(() => Send("HIDDENINTER"));
    }

    public static void LoadRewardedInterstitial() { rewardedLoaded = true; Send("LOADEDREWARDED"); }

    public static void ShowRewardedInterstitial()
    {
        if (!rewardedLoaded) return;
        rewardedLoaded = false;
        EngineHost.NextFrame(() => { Send("REWARDAPPROVEDINFO"); Send("HIDDENREWARDED"); });
    }
}
