/*
 * Mirrors player progress, shop unlocks and purchases between GameManager state and the
 * VoxelBusters cloud key-value store. Initialize starts the cloud service once and requests a sync
 * three seconds later. OnEnable hooks the library's sync and external-change events, and their
 * handlers run the three Read methods: unfiltered after a successful sync, and filtered by the
 * changed keys otherwise. Reads merge instead of overwriting, so unlock flags act only when true,
 * level times keep the smaller nonzero value, and stars, endless scores, hints and diamonds keep
 * the larger. Save methods write local values back, and LoadPlayerData adds a one-shot callback
 * for the next sync result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;

public class CloudManager : PersistentManager<CloudManager> {
    /// <summary>
    /// Guards the one-time cloud setup; Initialize, SaveLevelsDataToCloud and LoadPlayerData check
    /// it, so any of them can be the first call.
    /// </summary>
    bool initialized = false;

    /// <summary>
    /// When false, Initialize returns before any setup and OnEnable skips the event hooks.
    /// </summary>
    public bool use = true;
    Action<bool> OnDataLoadFinishedCallback = null;

    /// <summary>
    /// Waits three seconds after Initialise before asking for the first sync, whose result arrives
    /// through OnKeyValueStoreDidSynchronise.
    /// </summary>
    IEnumerator Initializer(){
		yield return new WaitForSeconds (3);
		NPBinding.CloudServices.Synchronise ();
	}
	public override void Initialize ()
	{
        if (!use) return;
        base.Initialize ();
		
		if (!initialized) {
			initialized = true;
			NPBinding.CloudServices.Initialise ();
			StartCoroutine (Initializer ());
		}
	}

	void KeyValueStoreDidChangeExternallyEvent (eCloudDataStoreValueChangeReason _reason, string[] _changedKeys){
		Debug.Log (string.Format("==============================\nReason for key-value store change: {0}.\n==============================", _reason));

		if (_changedKeys != null) {
			Debug.Log ("Changed keys are:");
			foreach (var _eachKey in _changedKeys) {
				Debug.Log (_eachKey);
			}
		}

        // A null key array becomes an empty list, not null, so the filtered reads skip every
        // filtered key; hint count and no-ads are unfiltered and still read.
        List<string> filterKeys = _changedKeys != null ? new List<string>(_changedKeys) : new List<string>();

        ReadLevelsDataFromCloud(filterKeys);
        ReadShopsDataFromCloud(filterKeys);
        ReadPurchasesDataFromCloud(filterKeys);

        // On the initial sync, maps are rebuilt when the main menu is loaded, so they show the
        // unlocks just applied.
        if (_reason == eCloudDataStoreValueChangeReason.INITIAL_SYNC && GameManager.IsMainMenuLoaded ()) {
			MapsManager.findSelf.Initialize ();
		}
	}

    #region Keys methods
    /// <summary>
    /// Pushes right away, because each call triggers its own Synchronise after the write.
    /// </summary>
    public static void SetBool(string key, bool value)
    {
        NPBinding.CloudServices.SetBool(key, value);
        NPBinding.CloudServices.Synchronise();
    }

    public static bool GetBool(string key)
    {
        return NPBinding.CloudServices.GetBool(key);
    }
    #endregion

    void OnKeyValueStoreDidSynchronise (bool _success){
		if (_success) {
			Debug.Log ("==============================\nSuccessfully synchronised in-memory keys and values.\n==============================");
		} else {
			Debug.Log ("==============================\nFailed to synchronise in-memory keys and values.\n==============================");
		}

        if (_success)
        {
            ReadLevelsDataFromCloud();
            ReadShopsDataFromCloud();
            ReadPurchasesDataFromCloud();

            if (GameManager.IsMainMenuLoaded())
            {
                MapsManager.findSelf.Initialize();
            }
        }

        // The callback is cleared after one call, so a sync started elsewhere does not run it
        // again.
        if (OnDataLoadFinishedCallback != null)
        {
            OnDataLoadFinishedCallback(_success);
            OnDataLoadFinishedCallback = null;
        }
	}

	#region Save and load
	/// <summary>
	/// Prefixes ending in an underscore are joined with a world id, level name or hashed shop ID;
	/// the other keys are single global values.
	/// </summary>
	const string 
		worldUnlockedKey = "WU_", 
		levelUnlockedKey = "LU_", 
		levelFinishedKey = "LF_", 
		levelTimeRecordKey = "LTR_", 
		levelStarsRecordKey = "LSR_",
		shopHintCountKey = "PHC", 
		itemUnlockedKey = "IU_", 
		cutterSelectedKey = "ISC",
		musicSelectedKey = "ISM", 
		optionScreenshotEnabledKey = "OSCR", 
		optionsSFXStateKey = "OSFX", 
		optionsMusicStatedKey = "OMUS",
        purchaseableNoAdsKey = "PNA",
        shopDiamondsCountKey="SDC",
		masterModeUnlocked = "MMU",
        endlessTopPoints = "ETP",
        endlessTopTime = "ETT"
        ;
    /// <summary>
    /// Becomes true once a read has looked at the cloud diamond count, whether or not that count
    /// replaced the local one.
    /// </summary>
    public static bool didSyncDiamonds = false;

    /// <summary>
    /// A null filter reads every key; otherwise only keys listed in the filter are read, with each
    /// key built the same way as when it is saved.
    /// </summary>
    void ReadLevelsDataFromCloud(List<string> keysFilter = null){
		foreach (var world in LevelManager.findSelf.gameWorlds) {
			if (keysFilter == null || keysFilter.Contains(worldUnlockedKey + world.id))
			         
				if (NPBinding.CloudServices.GetBool (worldUnlockedKey + world.id) == true) {
					GameManager.UnlockWorld (world.id, false, false,false);
				}
		}

		foreach (var level in LevelManager.findSelf.jsonlevels) {
            if (keysFilter == null || keysFilter.Contains(levelUnlockedKey + level.name))
                if (NPBinding.CloudServices.GetBool (levelUnlockedKey + level.name) == true) {
				GameManager.UnlockLevel (level.name, false,false,false);
			}

            if (keysFilter == null || keysFilter.Contains(levelFinishedKey + level.name))
                if (NPBinding.CloudServices.GetBool (levelFinishedKey + level.name) == true) {
				GameManager.SetLevelFinished (level.name);
			}

            if (keysFilter == null || keysFilter.Contains(levelTimeRecordKey + level.name)) {
                double cloudTimeRecord = NPBinding.CloudServices.GetDouble (levelTimeRecordKey + level.name);
                // A cloud 0 counts as no record; otherwise the smaller time wins, e.g. cloud 42.5
                // against local 50 stores 42.5, while cloud 60 leaves 50.
                if (cloudTimeRecord != 0 && cloudTimeRecord < GameManager.GetLevelTimeRecord (level.name)) {
                    GameManager.SetLevelTimeRecord (level.name, (float)cloudTimeRecord);
                }
            }

            if (keysFilter == null || keysFilter.Contains(levelStarsRecordKey + level.name)) {
                // Stars keep the larger value, and the long from the cloud is cast to int when
                // stored.
                long cloudStarsRecord = NPBinding.CloudServices.GetLong(levelStarsRecordKey + level.name);
                if (cloudStarsRecord > GameManager.GetLevelStarsRecord(level.name))
                {
                    GameManager.SetLevelStarsRecord(level.name, (int)cloudStarsRecord);
                }
            }
		}

        if (keysFilter == null || keysFilter.Contains(endlessTopPoints))
        {
            if (NPBinding.CloudServices.GetLong(endlessTopPoints) > GameManager.GetEndlessModeTopBlocks())
            {
                GameManager.SetEndlessModeTopBlocks((int)NPBinding.CloudServices.GetLong(endlessTopPoints));
            }
        }

        if ((keysFilter == null || keysFilter.Contains(endlessTopTime)) && NPBinding.CloudServices.GetDouble(endlessTopTime) > GameManager.GetEndlessModeTopTime())
        {
            GameManager.SetEndlessModeTime((float)NPBinding.CloudServices.GetDouble(endlessTopTime));
        }

        GameManager.MarkRecalculateStars();
	}

	/// <summary>
	/// Folds the characters as h*31+c in int arithmetic, which wraps on overflow, then pads to ten
	/// digits: "ab" gives 97*31+98 = 3105, shown as 0000003105, and a negative result keeps its
	/// minus sign.
	/// </summary>
	string FormattedHashCode(object obj){
		return System.Linq.Enumerable.Aggregate (obj.ToString (), 0, (h, c) => h * 31 + c).ToString ("0000000000"); // a string hash that is the same in every launch
	}

	void ReadShopsDataFromCloud(List<string> keysFilter = null){

        // The hint count is compared on every read, with or without a filter, and the cloud value
        // is cast to int before the comparison.
        if ((int)NPBinding.CloudServices.GetLong (shopHintCountKey) > GameManager.GetHintsCount()) {
			GameManager.SetHintsCount ((int)(NPBinding.CloudServices.GetLong (shopHintCountKey)));
		}

		foreach (var cutter in GameManager.findSelf.przecinaki) {
			if (keysFilter == null || keysFilter.Contains(itemUnlockedKey + FormattedHashCode (cutter.shopID)))
				if (NPBinding.CloudServices.GetBool (itemUnlockedKey + FormattedHashCode (cutter.shopID)) == true) {
					GameManager.UnlockItem (cutter.shopID);
				}
		}

		foreach (var music in GameManager.findSelf.musicItems) {
			if (keysFilter == null || keysFilter.Contains(itemUnlockedKey + FormattedHashCode (music.shopID)))
				if (NPBinding.CloudServices.GetBool (itemUnlockedKey + FormattedHashCode (music.shopID)) == true) {
					GameManager.UnlockItem (music.shopID);
				}
		}

		if(keysFilter==null||keysFilter.Contains(masterModeUnlocked))
			if (NPBinding.CloudServices.GetBool (masterModeUnlocked) == true) {
				GameManager.UnlockMasterMode ();
			}

            if(keysFilter==null||keysFilter.Contains(shopDiamondsCountKey))
            {
                print("\n\nUpdating diamonds from cloud current=" + GameManager.GetDiamondsCount() + " cloud=" + NPBinding.CloudServices.GetLong(shopDiamondsCountKey) + "\n\n");
                // Only a larger cloud count replaces the local one, so a lower cloud value never
                // takes diamonds away.
                if (NPBinding.CloudServices.GetLong(shopDiamondsCountKey) > GameManager.GetDiamondsCount())
                {
                    GameManager.SetDiamondsCount((int)NPBinding.CloudServices.GetLong(shopDiamondsCountKey));
                }
                didSyncDiamonds = true;
            }
    }

    void ReadPurchasesDataFromCloud(List<string> keysFilter = null)
    {
        // Read without the filter, and only a true value acts, so a local no-ads unlock is never
        // undone here.
        if (NPBinding.CloudServices.GetBool(purchaseableNoAdsKey) == true)
        {
            GameManager.UnlockNoAds();
        }
    }

	void SaveLevelsDataToCloud(){
        // A save may be the first cloud access, so setup runs here if it has not run yet.
        if (!initialized) Initialize();

		foreach (var world in LevelManager.findSelf.gameWorlds) {
			// Unlock flags are written only while the cloud holds false, so a true already in the
			// cloud is never replaced by a local false.
			if(!NPBinding.CloudServices.GetBool(worldUnlockedKey+world.id))
				 NPBinding.CloudServices.SetBool(worldUnlockedKey+world.id,GameManager.IsWorldUnlocked(world.id));
		}
		foreach (var level in LevelManager.findSelf.jsonlevels) {
			if(!NPBinding.CloudServices.GetBool(levelUnlockedKey + level.name))
				NPBinding.CloudServices.SetBool (levelUnlockedKey + level.name, GameManager.IsLevelUnlocked (level.name));

			if(!NPBinding.CloudServices.GetBool(levelFinishedKey + level.name))
				NPBinding.CloudServices.SetBool (levelFinishedKey + level.name, GameManager.IsLevelFinished (level.name));

			double levelTimeRecoredInSeconds = NPBinding.CloudServices.GetDouble (levelTimeRecordKey + level.name);
			// Stored when the cloud has no record (0) or holds a larger time than the local
			// record.
			if (levelTimeRecoredInSeconds == 0 || levelTimeRecoredInSeconds > GameManager.GetLevelTimeRecord (level.name)) {
				NPBinding.CloudServices.SetDouble (levelTimeRecordKey + level.name, GameManager.GetLevelTimeRecord(level.name));
			}

			if (NPBinding.CloudServices.GetLong (levelStarsRecordKey + level.name) < GameManager.GetLevelStarsRecord (
				level.name)) {
				NPBinding.CloudServices.SetLong (levelStarsRecordKey + level.name, GameManager.GetLevelStarsRecord (level.name));
			}
		}

        if (NPBinding.CloudServices.GetLong(endlessTopPoints) < GameManager.GetEndlessModeTopBlocks())
        {
            NPBinding.CloudServices.SetLong(endlessTopPoints, GameManager.GetEndlessModeTopBlocks());
        }

        if (NPBinding.CloudServices.GetDouble(endlessTopTime) < GameManager.GetEndlessModeTopTime())
        {
            NPBinding.CloudServices.SetDouble(endlessTopTime, GameManager.GetEndlessModeTopTime());
        }
	}

    void SaveShopsDataToCloud(bool saveDiamondsCount)
    {
        // The hint count is written unconditionally, unlike the read side, which keeps the larger
        // value.
        NPBinding.CloudServices.SetLong(shopHintCountKey, (long)GameManager.GetHintsCount());
        
		foreach (var cutter in GameManager.findSelf.przecinaki) {
			if (!NPBinding.CloudServices.GetBool (itemUnlockedKey + FormattedHashCode (cutter.shopID))) {
				NPBinding.CloudServices.SetBool (itemUnlockedKey + FormattedHashCode (cutter.shopID), GameManager.IsItemUnlocked (cutter.shopID));
			}
		}
		foreach (var music in GameManager.findSelf.musicItems) {
			if (!NPBinding.CloudServices.GetBool (itemUnlockedKey + FormattedHashCode (music.shopID))) {
				NPBinding.CloudServices.SetBool (itemUnlockedKey + FormattedHashCode (music.shopID), GameManager.IsItemUnlocked (music.shopID));
			}
		}
		
        if (GameManager.IsMasterModeUnlocked() && !NPBinding.CloudServices.GetBool (masterModeUnlocked)) {
			NPBinding.CloudServices.SetBool (masterModeUnlocked, true);
		}


    }
	void SavePurchaseableDataToCloud(){
		NPBinding.CloudServices.SetBool (purchaseableNoAdsKey, GameManager.IsNoAdsEnabled ());

	}
	/// <summary>
	/// Writes sound states, the screenshot option and the selected cutter and music IDs as they
	/// stand locally, with no merge.
	/// </summary>
	void SaveOptionsDataToCloud(){
		NPBinding.CloudServices.SetLong (optionsSFXStateKey, SoundManager.GetSFXState ());
		NPBinding.CloudServices.SetLong (optionsMusicStatedKey, SoundManager.GetMusicState ());

		NPBinding.CloudServices.SetBool (optionScreenshotEnabledKey, GameManager.IsScreenshotEnabled ());
		NPBinding.CloudServices.SetString (cutterSelectedKey, GameManager.GetSelectedCutterID ());
		NPBinding.CloudServices.SetString (musicSelectedKey, GameManager.GetSelectedMusicID ());
	}
	/// <summary>
	/// Runs the level, shop and purchase saves in that order through findSelf; these writes are not
	/// followed by Synchronise here.
	/// </summary>
	public static void SavePlayerDataToCloud(bool saveDiamondsCount = false){
		findSelf.SaveLevelsDataToCloud ();
        findSelf.SaveShopsDataToCloud(saveDiamondsCount);
		findSelf.SavePurchaseableDataToCloud ();
		
	}
    /// <summary>
    /// Overwrites the cloud diamond count with the local one, even when the local count is lower.
    /// </summary>
    public static void SaveDiamondsCount()
    {
        print("\n\nSaveDiamondsCount to cloud: " + GameManager.GetDiamondsCount() + "\n\n");
        NPBinding.CloudServices.SetLong(shopDiamondsCountKey, (long)GameManager.GetDiamondsCount());
    }
    public static void SaveHintsCount()
    {
        NPBinding.CloudServices.SetLong(shopHintCountKey, (long)GameManager.GetHintsCount());
    }
    /// <summary>
    /// Stores the callback and requests a sync; a second call before the sync result arrives
    /// replaces the first callback.
    /// </summary>
    public static void LoadPlayerData(Action<bool> OnDataLoadFinished)
    {
        if (!findSelf.initialized) findSelf.Initialize();

        self.OnDataLoadFinishedCallback = OnDataLoadFinished;
		
		NPBinding.CloudServices.Synchronise ();
		
	}

	#endregion

	#region Evets Reg
	void OnEnable(){
		if (!use)
			return;
		// These are static library events, so the handlers stay subscribed until OnDisable removes
		// them; removing a handler that was never added is allowed in C#.
		VoxelBusters.NativePlugins.CloudServices.KeyValueStoreDidChangeExternallyEvent += KeyValueStoreDidChangeExternallyEvent;
		VoxelBusters.NativePlugins.CloudServices.KeyValueStoreDidSynchroniseEvent += OnKeyValueStoreDidSynchronise;
	}

	void OnDisable(){
		VoxelBusters.NativePlugins.CloudServices.KeyValueStoreDidChangeExternallyEvent -= KeyValueStoreDidChangeExternallyEvent;
		VoxelBusters.NativePlugins.CloudServices.KeyValueStoreDidSynchroniseEvent -= OnKeyValueStoreDidSynchronise;
	}
	#endregion

	#region Development only wipe data
	
    public static void WipeData()
    {
        // Resets one gift flag and the diamond count in the cloud, then syncs.
        NPBinding.CloudServices.SetBool((string)PrefsPath.gotXMass2017Gift, false);

        NPBinding.CloudServices.SetLong(shopDiamondsCountKey, 0);
        NPBinding.CloudServices.Synchronise();
    }
	#endregion
}
