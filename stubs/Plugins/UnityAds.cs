// Stand-in for Unity Ads (UnityEngine.Advertisements): ready as soon as it is initialised; Show plays the ad
// to the end, its result reported on the next frame (ShowResult.Finished).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static string gameId { get; private set; }

        internal static void Reset() { isInitialized = false; gameId = null; }
        public static void Initialize(string gameId, bool testMode) { isInitialized = true; Advertisement.gameId = gameId; }

        /// <summary>
        /// Any placement ID counts as ready once initialised here, unlike Unity Ads, which checks
        /// each placement.
        /// </summary>
        public static bool IsReady(string placementId) { return isInitialized; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
            if (showOptions != null && showOptions.resultCallback != null) EngineHost.NextFrame(() => showOptions.resultCallback(result));
        }
    }
}
