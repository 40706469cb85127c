/*
 * Loads every level definition from JSON text assets in Resources, then builds the chosen level in
 * the current scene. The build makes a bar with one draggable UI handle per object and a hidden
 * hint preview of where the objects go. It also adds static stand objects with their substances,
 * tutorial prefabs for two levels and a random ground variant for the level's world. Levels are
 * identified by name: classic maps are listed per GameWorld, and names starting with sm, mm or xms
 * are custom maps. Progression methods take the entry after lastLoadedLevel in jsonlevels, check
 * unlock state through GameManager, then either load it or open a shop popup. The static
 * levelToLoad holds the chosen name across scene loads and is what Initialize passes to Load.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelManager : PersistentManager<LevelManager>
{	
	public string m_levelToLoad = "";

	public bool debugMode = false;


	[Header("Patterny w Tle")]
	public Texture2D[] patterns;

	[Header("Levels Internal")]
	public string pathToLevels = "Levels/";
	public string pathToScenes = "_Scenes_/Levels";

	/// <summary>
	/// Filled by InitializeJSONLevels with one entry per text asset, each named after its asset;
	/// this order defines the "next" level for LoadNextLevel and SkipCurrentLevel and the indices
	/// used by UnlockMapIfPossible and GetLevelIndex.
	/// </summary>
	public List<JSONLevel> jsonlevels = new List<JSONLevel>();

	public bool autoLoadOnInitialize = true;

	[Header("Ustawienia Diamentow")]
	public int[] diamondsForStars = new int[] { 2, 5, 10 };

	[Header("Worlds Settings")]
	public List<GameWorld> gameWorlds = new List<GameWorld>();

	/// <summary>
	/// Name of the level most recently built by Load; the next-level methods search jsonlevels for
	/// it and do nothing if it is not found.
	/// </summary>
	string lastLoadedLevel = "1";

	/// <summary>
	/// Matched with StartsWith and no underscore, so any name beginning with these letters, e.g.
	/// "mm_02", counts as custom, while a classic name like "12" does not.
	/// </summary>
	List<string> customMapPrefixes = new List<string>(new string[] { "sm", "mm" , "xms"});


	[Header("Hint")]
	public HintContent hintTemplatePrefab;
	/// <summary>
	/// Replaced by a fresh copy of hintTemplatePrefab at the start of every Load; AddDragableToHint
	/// fills whichever instance is held here.
	/// </summary>
	public HintContent hintContent;

	/// <summary>
	/// Selects by the "sm_" name prefix, not by whether a level has collectable entries as
	/// IsMapCollectable does.
	/// </summary>
	public List<JSONLevel> GetAllCollectableMaps() {
		return jsonlevels.FindAll(x => x.name.StartsWith("sm_"));
	}

	/// <summary>
	/// Names come in world order, then map order within each world; a name listed in two worlds
	/// appears twice.
	/// </summary>
	public List<string> GetAllClassicMapsNames() {
		List<string> classicMaps = new List<string>();
		foreach(GameWorld world in gameWorlds) {
			foreach(string mapName in world.maps) {
				classicMaps.Add(mapName);
			}
		}
		return classicMaps;
	}

	public List<JSONLevel> GetAllXMassMaps() {
		return jsonlevels.FindAll(x => x.name.StartsWith("xms_"));
	}

	public List<JSONLevel> GetAllMasterModeMaps() {
		return jsonlevels.FindAll(x => x.name.StartsWith("mm_"));
	}

	public string loadedLevel {
		get {
			return lastLoadedLevel;
		}
	}


	/// <summary>
	/// Returns -1 when no level has exactly that name.
	/// </summary>
	public int GetLevelIndex(string name) {
		return jsonlevels.FindIndex(x => x.name == name);
	}

	/// <summary>
	/// Builds a display label from levelToLoad, swapping digit 0 for letter O; a purely numeric
	/// name is parsed first, so "10" gives "LVL 1O" and "07" gives "LVL 7" with the leading zero
	/// dropped.
	/// </summary>
	public string parsedLevelName {
		get {
			int result = 0;
			
			if(int.TryParse(levelToLoad, out result)) {
				return "LVL " + result.ToString().Replace('0','O');
			}

			string[] levelNameBreakup = levelToLoad.Split('_');

			//poprawka luki w użytkuj start+1
			if (levelToLoad.StartsWith("sm")) {
				// For names starting with sm, the number after the underscore is shown one higher
				// and padded to two digits: "sm_04" becomes "LVL O5".
				if(levelNameBreakup.Length > 1 && int.TryParse(levelNameBreakup[1], out result)) {
					levelNameBreakup[1] = (result + 1).ToString("00");
				}
			}

			// Other underscored names show only their second part, e.g. "xms_03" gives "LVL O3"; a
			// non-numeric name without an underscore is returned unchanged.
			if(levelNameBreakup.Length > 1) {
				return "LVL " + levelNameBreakup[1].Replace('0', 'O');
			}

			return levelToLoad;
		}
	}

	/// <summary>
	/// Sum of map counts across all worlds; the next-level methods compare jsonlevels indices of
	/// non-custom maps against it.
	/// </summary>
	public int classicModeMapsCount {
		get {
			int total = 0;
			foreach(GameWorld world in gameWorlds) {
				total += world.maps.Count;
			}
			return total;
		}
	}

	/// <summary>
	/// Walks worlds and their maps from last to first and returns the first one GameManager reports
	/// unlocked, which is the furthest unlocked classic map; falls back to "01" when none is.
	/// </summary>
	public static string GetLastUnlockedMap() {
		for(int i = findSelf.gameWorlds.Count - 1; i >= 0; i--) {
			for(int j = findSelf.gameWorlds[i].maps.Count - 1; j >= 0; j--) {
				string mapName = findSelf.gameWorlds[i].maps[j];
				if(GameManager.IsLevelUnlocked(mapName)) {
					return mapName;
				}
			}
		}
		
		return "01";
	}

	/// <summary>
	/// Each parsed level's name is overwritten with the asset's file name, which is the key every
	/// lookup by name in this class uses.
	/// </summary>
	private void InitializeJSONLevels() {

		jsonlevels.Clear();
		TextAsset[] texts = Resources.LoadAll<TextAsset>("JSONLevels/");
		foreach(TextAsset file in texts) {
			JSONLevel lvl = JSONLevel.LoadFromString(file.text);
			lvl.name = file.name;
			jsonlevels.Add(lvl);
		}
	}

	/// <summary>
	/// Returns a new array, so callers cannot add or remove entries of jsonlevels through it.
	/// </summary>
	public static JSONLevel[] GetAllLevels() { 
		return self.jsonlevels.ToArray();
	}

	public static JSONLevel GetLevel(int index) {
		return findSelf.jsonlevels[index];
	}

	/// <summary>
	/// Base Initialize registers the singleton first; levels are then parsed before any Load, since
	/// Load finds its level by name in jsonlevels, and auto-loading is skipped in the MainMenu
	/// scene.
	/// </summary>
	public override void Initialize() {
		base.Initialize();

		InitializeJSONLevels();

		if(autoLoadOnInitialize) { 
			if (SceneManager.GetActiveScene().name != "MainMenu") {
				Load(levelToLoad);
			}
		}

		// Random.Range with int bounds excludes the upper bound, so every pattern can be chosen;
		// the array needs at least one texture.
		PatternAnimator.SetPatternTexture(patterns[Random.Range(0, patterns.Length)]);
	}

	void ClearTransform(Transform trans) {
		for(int i = trans.childCount - 1; i >=0; i--) {
			Destroy(trans.GetChild(i).gameObject);
		}
	}

	public static bool runningFromEditor = true;
	/// <summary>
	/// Static so the value survives scene loads: LoadLevel and the next-level methods set it before
	/// switching scenes, and Initialize passes it to Load.
	/// </summary>
	public static string levelToLoad = "01";

	Transform levelContainer;

	/// <summary>
	/// Stays at this default until AssignNewRandomSeed runs, which LoadNextLevel does before each
	/// new level; the int Random.Range never yields int.MaxValue itself.
	/// </summary>
	public static int currentRandomSeed = 1337;
	public void AssignNewRandomSeed() {
		currentRandomSeed = Random.Range(int.MinValue, int.MaxValue);
	}

	/// <summary>
	/// Rebuilds the bar only when a GameUI exists; entries without a uiHandle prefab are skipped,
	/// and dragInstantiate's created scale is set only in play mode.
	/// </summary>
	public void InitializeObjectsBar(GameLevel level) {
		if(GameUI.findSelf) {
			GameUI.self.objectsBar.Clear();

			DragableObjectEntry[] dragableObjects = level.GetDragableObjects();
			foreach(DragableObjectEntry dragableObj in dragableObjects) {
				if(dragableObj.uiHandle != null) {
					ObjectUIHandle handle = Instantiate(dragableObj.uiHandle);
					handle.substance = dragableObj.substance;
					handle.GetComponent<UIOnDragInstantiateDragableObject>().InitializeColors();
					handle.createObjectScale = dragableObj.GetRealScale();
					if(Application.isPlaying) {
						handle.dragInstantiate.createdObjectScale = dragableObj.GetRealScale();
					}
					handle.Initialize();
					GameUI.self.objectsBar.Add(handle.gameObject);
				}
			}
		}		
	}

	void InitializeSceneObjects(GameLevel level) {
		level.CreateSceneObjects(levelContainer);
	}

	/// <summary>
	/// DestroyImmediate removes the old container and its children at once, before the new empty
	/// LevelContainer is created.
	/// </summary>
	void ResetLevelContainer() {
		if(levelContainer) {
			DestroyImmediate(levelContainer.gameObject);
		}

		GameObject container = new GameObject();
		container.name = "LevelContainer";

		levelContainer = container.transform;
	}

	/// <summary>
	/// Replaces the last underscore part with UI: "a_b_c" gives handle "a_b_UI" loaded from
	/// "Dragables/a/a_b/a_b_UI". The name needs at least one underscore, since breakupName[1] is
	/// read.
	/// </summary>
	ObjectUIHandle FindUIHandle(string dragableName) {
		string[] breakupName = dragableName.Split('_');
		breakupName[breakupName.Length - 1] = "UI";
		string dragableHandleName = string.Join("_", breakupName); ;

		string path = "Dragables/" + breakupName[0] + "/" + breakupName[0] + "_" + breakupName[1] + "/" + dragableHandleName;
		ObjectUIHandle uiHandle = Instantiate(Resources.Load<ObjectUIHandle>(path));
		// Renaming drops the "(Clone)" suffix that Instantiate adds.
		uiHandle.name = dragableHandleName;

		return uiHandle;
	}

	/// <summary>
	/// Returns null when no prefab exists at Collectables/&lt;name&gt;; otherwise a renamed clone.
	/// </summary>
	CollectableItem GetCollectableItemInstance(string collectablePrefabName) {
		string path = "Collectables/" + collectablePrefabName;
		CollectableItem cItem = Resources.Load<CollectableItem>(path);
		if (cItem != null) {
			cItem = Instantiate(cItem);
			cItem.name = collectablePrefabName;
		}
		
		return cItem;

	}

	/// <summary>
	/// Same path scheme as FindUIHandle: "a_b_c" loads "Dragables/a/a_b/a_b_c". With instance
	/// false, the prefab asset itself is returned; Load uses that as spawn template and hint
	/// source.
	/// </summary>
	DragableObject FindDragableObject(string dragableName, bool instance = true) {
		string[] breakupName = dragableName.Split('_');

		string path = "Dragables/" + breakupName[0] + "/" + breakupName[0] + "_" + breakupName[1] + "/" + dragableName;
		DragableObject dragable = Resources.Load<DragableObject>(path);
		if(instance) {
			dragable = Instantiate(dragable);
			dragable.name = dragableName;
		}
		
		return dragable;
	}

	/// <summary>
	/// Makes a static preview copy in the hint container at the target placement. Rigidbody,
	/// collider and ColorToCube are removed so it cannot move or interact. It grows from a quarter
	/// of its scale to full size and draws on the TopMost layer.
	/// </summary>
	void AddDragableToHint(DragableObject dragable, Vector3 position, Vector3 scale, Vector3 rotation, Vector4 colorUVs) {
		DragableObject dragableClone = Instantiate(dragable);
		hintContent.AddToContainer(dragableClone.transform);
		dragableClone.transform.position = position;
		dragableClone.transform.localScale = scale;
		dragableClone.transform.rotation = Quaternion.Euler(rotation);

		Destroy(dragableClone.GetComponent<Rigidbody2D>());
		Destroy(dragableClone.GetComponent<Collider2D>());
		Destroy(dragableClone.GetComponent<ColorToCube>());

		AnimationScale animator = dragableClone.GetComponent<AnimationScale>();
		animator.startScale = scale / 4f;
		animator.endScale = scale;

		dragableClone.svgRenderer.sortingLayerName = "TopMost";
		dragableClone.svgRenderer.sortingOrder = 30001;

		// A material copy per clone, so setting colorPaletteUV tints only this preview and not the
		// shared SubstanceManager material.
		Material mat = Instantiate(SubstanceManager.self.customBlocksMaterialSprite);
		mat.SetVector("colorPaletteUV", colorUVs);
		dragableClone.svgRenderer.transparentMaterial = mat;

		Destroy(dragableClone.GetComponent<DragableObject>());
	}

	/// <summary>
	/// levelName must exist in jsonlevels, since the found level is used without a null check;
	/// lastLoadedLevel and the restart counter are updated only at the end.
	/// </summary>
	public void Load(string levelName) {
		Debug.Log("LOGING LEVEL: " + levelName);
		JSONLevel level = jsonlevels.Find(x => x.name == levelName);

		GameUI.findSelf.objectsBar.Clear();


		Camera.main.GetComponent<CameraRescaler>().SetCameraScale(level.cameraSize);




		//SHOW HINT
		hintContent = Instantiate(hintTemplatePrefab);
		// Sizes the hint to the camera's visible area after rescaling: height is twice
		// orthographicSize and width that times aspect, e.g. size 5 at 16:9 gives about 17.8 by
		// 10, centred on the camera.
		hintContent.SetSize(new Vector2(Camera.main.orthographicSize * 2f * Camera.main.aspect, Camera.main.orthographicSize * 2f), Camera.main.transform.position);

		// Holds substances of draggable objects only, not stands, for the fire-and-wood warning
		// below.
		HashSet<SubstanceType> substances = new HashSet<SubstanceType>();

		foreach(LevelObjectEntry entry in level.dragableObjectEntries) {
			//ADD UIHandle
			ObjectUIHandle handle = FindUIHandle(entry.name);
			handle.substance = SubstanceManager.suffixToSubstance[ObjectsNameParser.GetObjectSubstance(entry.name)];
			handle.dragInstantiate.InitializeColors();
			handle.dragInstantiate.createdObjectScale = 1;
			handle.createObjectScale = 1f;
			handle.dragInstantiate.flipX = entry.flipX;
			handle.dragInstantiate.flipY = entry.flipY;

			// Each flip becomes a -1 scale axis: the handle's localScale is negated in place, and
			// camScale gives the hint preview the same mirroring at unit size.
			Vector3 camScale = new Vector3(entry.flipX ? -1 : 1, entry.flipY ? -1 : 1, 1);
			if (entry.flipX) {
				Vector3 temp = handle.transform.localScale;
				temp.x *= -1;
				handle.transform.localScale = temp;
			}			
			if (entry.flipY) {
				Vector3 temp = handle.transform.localScale;
				temp.y *= -1;
				handle.transform.localScale = temp;
			}

			// The prefab asset, not an instance, becomes the object spawned on drag;
			// AddDragableToHint clones it separately.
			DragableObject dragable = FindDragableObject(entry.name, false);
			handle.dragInstantiate.objectToSpawn = dragable;

			handle.Initialize();

			AddDragableToHint(dragable, entry.position, camScale, entry.rotation, handle.myCustomBlockColor);

			GameUI.findSelf.objectsBar.Add(handle.gameObject);
			substances.Add(handle.substance);

		}

		hintContent.gameObject.SetActive(false);

		// Levels "01" and "03" keep the bar in entry order; they are also the two levels that get
		// tutorial prefabs below.
		if(levelName != "01" && levelName != "03") { 
			GameUI.findSelf.objectsBar.RandomizeObjectsPositions();
		}


		//ADD STANDS
		foreach(LevelObjectEntry entry in level.standEntries) {
			// Stands are scene instances turned into static obstacles: tagged Stand, animation
			// finished and removed, collider made solid, a Stand added with spawnSubstance off,
			// and the body made static.
			DragableObject dragable = FindDragableObject(entry.name);
			dragable.transform.position = entry.position;
			dragable.transform.rotation = Quaternion.Euler(entry.rotation);
			dragable.tag = "Stand";
			dragable.GetComponent<AnimationScale>().SkipAnimation();
			dragable.GetComponent<Collider2D>().isTrigger = false;
			Destroy(dragable.GetComponent<AnimationScale>());

			GameObject standObj = dragable.gameObject;

			Stand stand = standObj.AddComponent<Stand>();
			stand.spawnSubstance = false;

			if (entry.flipX) {
				Vector3 temp = dragable.transform.localScale;
				temp.x *= -1;
				dragable.transform.localScale = temp;
			}
			if (entry.flipY) {
				Vector3 temp = dragable.transform.localScale;
				temp.y *= -1;
				dragable.transform.localScale = temp;
			}

			standObj.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
			// DestroyImmediate removes these components now rather than at frame end, before the
			// substance component is added and initialised.
			DestroyImmediate(standObj.GetComponent<AnimationScale>());
			DestroyImmediate(standObj.GetComponent<ColorToCube>());

			// Adds the substance component type for the name's suffix and copies that substance
			// template's parameters onto it before Initialize runs.
			Substance substance = standObj.AddComponent(SubstanceManager.GetSubstanceComponent(SubstanceManager.suffixToSubstance[ObjectsNameParser.GetObjectSubstance(entry.name)])) as Substance;
			SubstanceManager.CopyParameters(SubstanceManager.GetSubstanceTemplate(SubstanceManager.suffixToSubstance[ObjectsNameParser.GetObjectSubstance(entry.name)]), substance);
			substance.Initialize();
			DestroyImmediate(standObj.GetComponent<DragableObject>());
		}


		//LOAD TUTORIAL LIGHT
		if(levelName == "01") { 
			LoadTutorial1();
		}else if(levelName == "03") { 
			LoadTutorial2();
		}

		//DangerFeature
		if(ObscuredPrefs.GetInt(PrefsPath.dangerFireWood, 0) == 0) { 
			// Shown at most once: the stored dangerFireWood flag becomes 1 the first time a
			// level's draggable objects include both fire and wood, and while it is non-zero the
			// check is skipped.
			if(substances.Contains(SubstanceType.Fire) && substances.Contains(SubstanceType.Wood)) { 
				GameUI.findSelf.dangerWoodFire.SetActive(true);
				ObscuredPrefs.SetInt(PrefsPath.dangerFireWood, 1);
			}
		}


		//CHANGED GROUND LOADED FOR GIVEN WORLD
		GameWorld loadedWorld = FindGameWorldByMapName(level.name);
		// Only maps that belong to a world change ground; custom maps keep the ground already in
		// the scene.
		if(loadedWorld != null) { 
			

			//REMOVE ANY OLD VARIANTS
			GameObject oldGround = GameObject.FindGameObjectWithTag("GROUND_LEVEL");
			// Removes one GROUND_LEVEL-tagged object at once, so only the new ground exists when
			// the ground detector reference is refreshed below.
			DestroyImmediate(oldGround);



			//LOAD NEW GROUND
			GameObject groundLevelPrefab = loadedWorld.groundLevels[Random.Range(0, loadedWorld.groundLevels.Length)];
			// Picks a random variant, so groundLevels needs at least one entry.
			GameObject instantiatedGroundLevel = Instantiate(groundLevelPrefab);

			//HIDE OR SHOW OCCLUDER
			List<string> noOccluderGroundNames = new List<string>(new string[] { "GroundLevel_Woda", "GroundLevel_Pily" });
			GameObject occluder = GameObject.FindGameObjectWithTag("GroundLevelOccluder");
			if(occluder) {
				// Compares the prefab's name, which lacks the instance's "(Clone)" suffix; the
				// occluder is hidden for the two listed grounds and shown otherwise.
				occluder.GetComponent<SpriteRenderer>().enabled = !noOccluderGroundNames.Contains(groundLevelPrefab.name);
			
			}
		}
		GameManager.findSelf.UpdateGroundDetectorReference();

		lastLoadedLevel = levelName;
		currentLevelRestartCount = 0;

	}

	void LoadTutorial1() {
		string path = "Special/Tutorial1";
		GameObject tutorialPrefab = Resources.Load<GameObject>(path);
		if(tutorialPrefab) { 
			Instantiate(tutorialPrefab);
		}
	}

	void LoadTutorial2() {
		string path = "Special/Tutorial2";
		GameObject tutorialPrefab = Resources.Load<GameObject>(path);
		if(tutorialPrefab) {
			Instantiate(tutorialPrefab);
		}
	}

	public static GameWorld GetGameWorld(string worldID) {
		return findSelf.gameWorlds.Find(x => x.id == worldID);
	}

	/// <summary>
	/// Returns the first world whose maps contain the name, or null for custom maps and unknown
	/// names.
	/// </summary>
	public static GameWorld FindGameWorldByMapName(string mapName) {
		return findSelf.gameWorlds.Find(x => x.maps.IndexOf(mapName) != -1);
	}

	/// <summary>
	/// For the first world, or a world not in the list (index -1), the clamp gives index 0, so the
	/// first world's own unlock state is returned.
	/// </summary>
	public bool IsPreviousWorldUnlocked(GameWorld world) {
		int index = gameWorlds.IndexOf(world);
		int previousIndex = Mathf.Clamp(index - 1, 0, gameWorlds.Count - 1);
		return GameManager.IsWorldUnlocked(gameWorlds[previousIndex].id);
	}


	/// <summary>
	/// Unknown names return false; index 0 clamps to itself, so the first level's own unlock state
	/// is returned.
	/// </summary>
	public static bool IsPreviousLevelUnlocked(string levelName) {
		int index = findSelf.GetLevelIndex(levelName);
		if(index == -1) {
			return false;
		}
		int previousIndex = Mathf.Clamp(index - 1, 0, findSelf.jsonlevels.Count);
		return GameManager.IsLevelUnlocked(findSelf.jsonlevels[previousIndex].name);
	}



	/// <summary>
	/// True only for a known level with at least one collectable entry.
	/// </summary>
	public bool IsMapCollectable(string mapName) {
		JSONLevel level = jsonlevels.Find(x => x.name == mapName);
		if(level != null) {
			return level.collectableEntries.Count != 0;
		}
		return false;
	}

	public bool IsCustomMapType(string mapName) {
		return customMapPrefixes.FindIndex(x => mapName.StartsWith(x)) != -1;
	}

	/// <summary>
	/// Two names without underscores, such as classic "05" and "12", match; otherwise the parts
	/// before the first underscore are compared, so "sm_01" matches "sm_02" but not "05" or
	/// "mm_01".
	/// </summary>
	public bool AreTheSameType(string map1, string map2) {
		string[] breakup1 = map1.Split('_');
		string[] breakup2 = map2.Split('_');

		if(breakup1.Length == 1 && breakup2.Length == 1) {
			return true;
		}

		return breakup1[0] == breakup2[0];
	}


	//return if successfully unlocked
	public bool UnlockMapIfPossible(int index) {
		// Custom maps unlock unconditionally. A classic map unlocks if its world is already
		// unlocked, or if total stars reach the world's requiredStars, which unlocks the world
		// too. A bad index or a world-less classic map returns false.
		print("unlocking map index=" + index);
		if (index >= 0 && index < jsonlevels.Count) {
			string mapName = jsonlevels[index].name;
			if(!IsCustomMapType(mapName)) { 
				GameWorld gWorld = FindGameWorldByMapName(mapName);
				if(gWorld != null) {
					if(GameManager.IsWorldUnlocked(gWorld.id)) {
						GameManager.UnlockLevel(jsonlevels[index].name);
						return true;
					} else if(GameManager.GetTotalStarsCount() >= gWorld.requiredStars) {
						GameManager.UnlockWorld(gWorld.id);
						GameManager.UnlockLevel(jsonlevels[index].name);
						return true;
					}
				} else {
					print("WORLD FOR MAP " + mapName + " IS NULL");
				}
			} else { 
				GameManager.UnlockLevel(mapName);
				return true;
			}
		} else {
			print("WORLD MAP WRONG INDEX");
		}
		return false;
	}

	/// <summary>
	/// Moves to the entry after lastLoadedLevel: loads it if unlocked, otherwise opens a shop popup
	/// offering to unlock it; nothing happens if lastLoadedLevel is missing or is the last entry.
	/// </summary>
	public void SkipCurrentLevel() {
		JSONLevel level = jsonlevels.Find(x => x.name == lastLoadedLevel);
		int index = jsonlevels.IndexOf(level);
		if(index >= 0) {
			index++;
			if (index >= jsonlevels.Count) { 
				print("LoadNextLevel: index out of range(" + index + ")");
				return;
			}

			bool isCustomMap = IsCustomMapType(jsonlevels[index].name);

			//CHECK THE INDEX OF MAPS ONLY IN CLASSIC MODE
			if(!isCustomMap) { 
				// A non-custom entry whose index is at or beyond the classic map total from
				// gameWorlds is refused.
				if (index >= classicModeMapsCount) {
					print("index > levels count! (" + index + ")");

					return;
				}
			}

			

			if(GameManager.IsLevelUnlocked(jsonlevels[index].name)) {
				levelToLoad = jsonlevels[index].name;

				//STARS MODE MAP
				if (levelToLoad.StartsWith("sm_")) {
					// Stars-mode maps load through GameManager; all others switch to the
					// LevelLoader scene after levelToLoad is set.
					GameManager.self.LoadStarsModeMap(levelToLoad);
				} else {
					SceneManager.LoadScene("LevelLoader");
				}

			} else {
				string levelName = jsonlevels[index].name;

				//CLASSIC MODE
				if(!isCustomMap) {
					GameWorld gWorld = FindGameWorldByMapName(levelName);
					if(gWorld != null) {
						//LEVEL SKIP-POPUP
						if(GameManager.IsWorldUnlocked(gWorld.id)) {
							// Unlocked world: offer to unlock just this level; locked world: offer
							// to skip into the whole world.
							ShopManager.ShowPopup_UnlockLevel(jsonlevels[index].name, true);
						} else {

							//SKIP WHOLE WORLD POPUP
							ShopManager.ShowPopup_SkipLevelUnlockWorld(gWorld, true);
						}
					} 
				} else {

					// Builds the popup title from the part after the underscore: "xms_03" gives
					// "X-MAS O3", "sm_05" gives "STARS O5", and "mm_02" keeps plain "02".
					string[] breakupName = levelName.Split('_');
					string option = breakupName[0];

					string title = breakupName.Length > 1 ? breakupName[1] : levelName;
					if(option == "xms") {
						title = "X-MAS " + title.Replace('0', 'O');
					} else if(option == "sm"){
						title = "STARS " + title.Replace('0', 'O');
					}

					ShopManager.ShowPopup_UnlockLevel(levelName, true, title);
				}

				
			}

		}
	}

	/// <summary>
	/// Unlike SkipCurrentLevel, this moves only between maps of the same type, unlocks the next map
	/// when UnlockMapIfPossible allows, and loads it with a fresh random seed.
	/// </summary>
	public void LoadNextLevel() {
		GameManager.findSelf.ResetLevelTries();

		JSONLevel level = jsonlevels.Find(x => x.name == lastLoadedLevel);
		int index = jsonlevels.IndexOf(level);
		if(index >= 0) {
			index++;
			if (index >= jsonlevels.Count) { 
				print("LoadNextLevel: index out of range(" + index + ")");
				return;
			}


			// Moving from a classic map to "sm_01" gives false here, so nothing loads and only a
			// message is printed.
			bool isTheSameType = AreTheSameType(level.name, jsonlevels[index].name);
			bool isCustomMap = IsCustomMapType(jsonlevels[index].name);

			//CHECK THE INDEX OF MAPS ONLY IN CLASSIC MODE
			if(!isCustomMap) { 
				if (index >= classicModeMapsCount) {
					print("index > levels count! (" + index + ")");

					return;
				}
			}


			if(isTheSameType) {
				if(UnlockMapIfPossible(index)) {
					AssignNewRandomSeed();
					levelToLoad = jsonlevels[index].name;
					
					MainMenuLoadingScreen.LoadMap(levelToLoad);
				} else {
					// The unlock failed: the popup gets the next map's world and the current total
					// star count.
					string currentMapName = jsonlevels[index].name;
					GameWorld currentWorld = FindGameWorldByMapName(currentMapName);
					ShopManager.ShowPopup_NotEnoughStars(currentWorld, GameManager.GetTotalStarsCount(), true);
				}
			} else {
				print(string.Format("cant load next level, is not the same type! map1={0} map2={1}", level.name, jsonlevels[index].name));
			}
		}
	}

	/// <summary>
	/// levelToLoad is static, so the name is still there after the LevelLoader scene replaces the
	/// current one.
	/// </summary>
	public void LoadLevel(string levelName) {
		levelToLoad = levelName;
		SceneManager.LoadScene("LevelLoader");
	}


	/// <summary>
	/// Incremented by the restart methods below and set back to 0 by Load.
	/// </summary>
	public static int currentLevelRestartCount = 0;
	public static bool isRestarting = false;
	public void RestartLevelWithCounter() {
		currentLevelRestartCount++;
		SceneManager.LoadScene("LevelLoader");
	}
	/// <summary>
	/// resetCounter true zeroes the counter instead of incrementing it; the restart itself is left
	/// to GameManager, not a LevelLoader scene load.
	/// </summary>
	public void RestartLevel(bool resetCounter = false) {
		if(!resetCounter) { 
			currentLevelRestartCount++;
		} else {
			currentLevelRestartCount = 0;
		}
		GameManager.self.RestartCurrentLevel();
	}

	private void OnEnable() {
		Debug.Log("Setting new id: " + m_levelToLoad + " " + Time.time);

	}
}
