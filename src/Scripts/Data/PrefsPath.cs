/*
 * Defines the string keys used for saved settings, unlocks, records and counters. Each key is an
 * ObscuredString from the CodeStage Anti-Cheat library, so its text is kept in memory in encoded
 * form rather than as a plain string.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public static class PrefsPath{
	/// <summary>
	/// The fields are static but not const or readonly, because ObscuredString is not a constant
	/// type. Each one is set from a string literal through the type's implicit conversion.
	/// </summary>
	public static ObscuredString
		allMusicKey = "ALL_MUSIC", 
		allCuttersKey = "ALL_CUTTERS", 
		allLevelsKey = "ALL_LEVELS";

	public static ObscuredString
		noAdsKey = "NO_ADS",
		appRated = "APP_RATED";
	public static ObscuredString
		optionsScreenshot = "OPTIONS_SCREENSHOT_ENABLED";
	public static ObscuredString
		hintShown = "HINT_SHOWN";
	/// <summary>
	/// These two keys use mixed case, unlike the upper-case keys around them. Keys match only on
	/// their exact text, so the case must stay as it is.
	/// </summary>
	public static ObscuredString
		musicEnabled = "MusicEnabled",
		sfxEnabled = "SFXEnabled";
	public static ObscuredString	
		dangerFireWood = "DANGER_FIRE_WOOD_SHOWN";

	/// <summary>
	/// Keys that end in an underscore, such as STARS_RECORD_, keep that separator so any text
	/// appended to them stays apart from the key name.
	/// </summary>
	public static ObscuredString
		starsRecord = "STARS_RECORD_",
		timeRecord = "TIME_RECORD_",
		timesGameWasLaunched = "GAME_STAT_LAUNCH_COUNT", timeInGameTotal = "IN_GAME_TOTAL_TIME";
	public static ObscuredString 
		musicSelected = "MUSIC_SELECTED";

	public static ObscuredString
		diamondsCount = "DIAMONDS_COUNT";
	public static ObscuredString 
		hintsCount = "HINTS_COUNT";

	public static ObscuredString 
		worldUnlocked = "WORLD_UNLOCKED_",
		levelUnlocked = "LEVEL_UNLOCKED_",
		levelFinished = "LEVEL_FINISHED_";

	public static ObscuredString 
		itemUnlocked = "ITEM_UNLOCKED_";
	public static ObscuredString 
		selectedItem = "ITEM_SELECTED_";
	public static ObscuredString
		cutterSelected = "CUTTER_SELECTED";

	public static ObscuredString
		showSpecialOfferNextTime = "NEXT_SPECIAL_OFFER";


	public static ObscuredString 
		achievementUnlocked = "ACHIEVEMENT_UNLOCKED_";

	/// <summary>
	/// All five mode keys share the UP1_ prefix. If any of these strings changes, data stored under
	/// the old text no longer matches it.
	/// </summary>
	public static ObscuredString 
		gameModesButtonNew = "UP1_GAME_MODES_BUTTON_NEW", 
		masterModeUnlocked = "UP1_MASTER_MODE_UNLOCKED",
		endlessModeTopWave = "UP1_ENDLESS_TOP_WAVE",
		endlessModeTime = "UP1_ENDLESS_TIME",
		endlessModeTopBlocks = "UP1_ENDLESS_TOP_BLOCKS";

	public static ObscuredString
		applicationVersion = "APP_VERSION";
	public static ObscuredString
		gotXMass2017Gift = "UASDDSN(&:>}Q@U";
}
