// Stand-in for Voxel Busters' Cross Platform Native Plugins (VoxelBusters.NativePlugins):
// NPBinding.CloudServices as a key-value store kept in a file (set by the host), and GameServices / Sharing as for a
// signed-out local player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        public static CloudServices CloudServices { get; private set; } = new CloudServices();
        public static GameServices GameServices { get; private set; } = new GameServices();
        public static Sharing Sharing { get; private set; } = new Sharing();

        // A fresh process (EngineHost.Reset): no cloud file yet (an empty store), no listeners, nothing reported or shared.
        internal static void Reset()
        {
            CloudServices = new CloudServices(); GameServices = new GameServices(); Sharing = new Sharing();
            CloudServices.ClearListeners();
        }
    }

    public enum eCloudDataStoreValueChangeReason { SERVER, INITIAL_SYNC, QUOTA_VIOLATION, STORE_ACCOUNT }

    // The cloud key-value store, kept in a file (FilePath, set by the host) that outlasts the process and is written on
    // every change. Values are held as invariant strings.
    public class CloudServices
    {
        public delegate void KeyValueStoreDidSynchronise(bool _success);
        public delegate void KeyValueStoreDidChangeExternally(eCloudDataStoreValueChangeReason _reason, string[] _changedKeys);

        public static event KeyValueStoreDidSynchronise KeyValueStoreDidSynchroniseEvent;
        public static event KeyValueStoreDidChangeExternally KeyValueStoreDidChangeExternallyEvent;
        internal static void ClearListeners() { KeyValueStoreDidSynchroniseEvent = null; KeyValueStoreDidChangeExternallyEvent = null; }

        Dictionary<string, string> store = new Dictionary<string, string>();
        string filePath;
        public string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                // A missing or empty file starts an empty store.
                store = value != null && File.Exists(value) && new FileInfo(value).Length > 0 ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(value)) : new Dictionary<string, string>();
            }
        }
        void Set(string key, string value) { store[key] = value; if (filePath != null) File.WriteAllText(filePath, JsonSerializer.Serialize(store)); }
        bool initialSyncPending;

        // The first Synchronise after this reports the whole store as changed (INITIAL_SYNC), as the cloud does.
        public void Initialise() { initialSyncPending = true; }

        public void Synchronise()
        {
            if (initialSyncPending)
            {
                initialSyncPending = false;
                RaiseChanged(eCloudDataStoreValueChangeReason.INITIAL_SYNC, new List<string>(store.Keys).ToArray());
            }
            // This stub always reports success and never reaches a network; the plugin passes
            // false when a sync fails.
            if (KeyValueStoreDidSynchroniseEvent != null) KeyValueStoreDidSynchroniseEvent(true);
        }

        // For the host: a value written by another device, reported as a SERVER change.
        public void ChangeExternally(string key, object value)
        {
            Set(key, Convert.ToString(value, CultureInfo.InvariantCulture));
            RaiseChanged(eCloudDataStoreValueChangeReason.SERVER, new string[] { key });
        }

        static void RaiseChanged(eCloudDataStoreValueChangeReason reason, string[] keys)
        {
            if (KeyValueStoreDidChangeExternallyEvent != null) KeyValueStoreDidChangeExternallyEvent(reason, keys);
        }

        string Get(string key) { string s; return store.TryGetValue(key, out s) ? s : null; }

        public bool GetBool(string key) { string s = Get(key); return s != null && bool.Parse(s); }
        public void SetBool(string key, bool value) { Set(key, value.ToString()); }

        public long GetLong(string key) { string s = Get(key); return s == null ? 0 : long.Parse(s, CultureInfo.InvariantCulture); }
        public void SetLong(string key, long value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

        public double GetDouble(string key) { string s = Get(key); return s == null ? 0 : double.Parse(s, CultureInfo.InvariantCulture); }
        public void SetDouble(string key, double value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

        public void SetString(string key, string value) { Set(key, value); }
    }

    // Game Center / Play Games with no signed-in player: each call is recorded, then answered with a not-signed-in error.
    public class GameServices
    {
        public const string NotAuthenticated = "The local player is not authenticated.";

        public readonly List<KeyValuePair<string, double>> reportedProgress = new List<KeyValuePair<string, double>>();
        public readonly List<KeyValuePair<string, long>> reportedScores = new List<KeyValuePair<string, long>>();
        public readonly List<string> shownUIs = new List<string>();

        public void ReportProgressWithGlobalID(string _achievementGID, double _progressPercentage, Action<bool, string> _onCompletion)
        {
            reportedProgress.Add(new KeyValuePair<string, double>(_achievementGID, _progressPercentage));
            if (_onCompletion != null) _onCompletion(false, NotAuthenticated);
        }

        public void ReportScoreWithGlobalID(string _leaderboardGID, long _score, Action<bool, string> _onCompletion)
        {
            reportedScores.Add(new KeyValuePair<string, long>(_leaderboardGID, _score));
            if (_onCompletion != null) _onCompletion(false, NotAuthenticated);
        }

        public void ShowAchievementsUI(Action<string> _onCompletion)
        {
            shownUIs.Add("achievements");
            if (_onCompletion != null) _onCompletion(NotAuthenticated);
        }

        public void ShowLeaderboardUIWithGlobalID(string _leaderboardGID, Action<string> _onCompletion)
        {
            shownUIs.Add("leaderboard " + _leaderboardGID);
            if (_onCompletion != null) _onCompletion(NotAuthenticated);
        }
    }

    public enum eShareResult { CLOSED }

    // The native share sheet: a message and an image.
    public class ShareSheet
    {
        public string Text;
        public Texture2D Image;

        public void AttachImage(Texture2D _texture) { Image = _texture; }
    }

    // Each sheet shown is recorded; the user closes it at once.
    public class Sharing
    {
        public readonly List<ShareSheet> shared = new List<ShareSheet>();

        public void ShowView(ShareSheet _shareSheet, Action<eShareResult> _onCompletion)
        {
            shared.Add(_shareSheet);
            if (_onCompletion != null) _onCompletion(eShareResult.CLOSED);
        }
    }
}
