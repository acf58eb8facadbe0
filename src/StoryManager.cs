/*
 * Drives scene loading and story progress from the save data. LoadLevelCoroutine fades out and
 * loads the base scene, then enables its generated and collider objects and adds the sub level
 * chosen by GetSubLevelName. It spawns the camera, player and sea, adds the loading zones and link
 * menu, starts the sub level's sequence, and fades back in. LaunchDialog and LaunchCutscene record
 * '<key>Said' or '<key>Seen' in the story data so one-time sequences do not replay. Get finds the
 * tagged manager or creates it from a prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class StoryManager
	: MonoBehaviour
{
	public void
	InitPlayerData()
	{
	}

	void
	Start()
	{
		InitPlayerData ();
	}

	/// <summary>
	/// The first tagged spawn is the fallback. Among spawns whose parent name contains the loaded
	/// scene name, the first whose name contains from returns at once; otherwise the last one
	/// without an underscore wins. Returns null when nothing has the tag.
	/// </summary>
	Transform
	GetLastLoadedSpawn(string tag, string from)
	{
		Debug.Log ("Searching spawn " + from);
		GameObject[] spawns = GameObject.FindGameObjectsWithTag (tag);
		GameObject bestSpawn = null;
		if (spawns.Length >= 1)
			bestSpawn = spawns[0];
		foreach (GameObject spawn in spawns)
		{
			if (spawn.transform.parent &&
				spawn.transform.parent.name.Contains (Application.loadedLevelName))
			{
				if (from != null && from != string.Empty &&
					spawn.name.Contains (from))
					return spawn.transform;
				if (spawn.name.Split ('_').Length == 1)
					bestSpawn = spawn;
			}
		}
		if (bestSpawn != null)
			return bestSpawn.transform;
		return null;
	}

	public void
	InstantiateMandatoryObjects(string from, string levelName)
	{
		Debug.Log ("Instantiate mandatory!");
		// Each object is created only when missing, so calling this after every load does not
		// duplicate them.
		if (!GameObject.FindGameObjectWithTag ("MainCamera"))
		{
			Instantiate (Resources.Load ("Prefabs/Utils/mainCamera"));
		}
		if (!GameObject.FindGameObjectWithTag ("Player"))
		{
			Debug.Log ("Instantiate Player");
			Transform spawnPoint = GetLastLoadedSpawn ("PlayerSpawn", from);
			if (spawnPoint)
			{
				Vector3 realPosition;
				RaycastHit hit;
				// Casts a 0.3 sphere down one unit from one unit above the spawn to find ground,
				// then lowers the result by 0.3. On a miss, realPosition is set so the hero lands
				// exactly on the spawn point.
				bool hitSomething = Utils.RaySphereCast (
						spawnPoint.position + Vector3.up, .3f,
						- transform.up, out hit, out realPosition, 
						1.0f, Utils.utilsSafePlaceMask);
				if (!hitSomething)
					realPosition = spawnPoint.position + Vector3.up*.3f;
				Debug.Log ("At " + spawnPoint.position + " = " + (realPosition - Vector3.up*.3f) + " "
					+ Utils.GetFullName (spawnPoint.gameObject));
				Instantiate (Resources.Load ("Prefabs/Characters/Hero/heroRoot"), 
									realPosition - Vector3.up * .3f,
									spawnPoint.rotation);
				// Relies on the main camera ensured just above.
				Camera.main.GetComponent<MouseCameraControl>().InitPosition ();
			}
			else
				Debug.Log ("No spawn point found! Can't instantiate the player");
		}
		else
			Debug.Log ("Player is " + Utils.GetFullName (GameObject.FindGameObjectWithTag ("Player")));
		// Runs after the player check so the links see the current player.
		MasterManager.Get ().UpdatePlayerLinks ();
		// Skipped when a Sea-tagged object exists or the level has a child named noWaterPlan.
		if (!GameObject.FindGameObjectWithTag ("Sea") && !GameObject.Find (levelName + "/noWaterPlan"))
		{
			Debug.Log ("Instantiate Sea");
			Instantiate (Resources.Load ("Prefabs/Effects/waterPlan"));
		}
	}

	public static StoryManager
	Get()
	{
		GameObject manager = GameObject.FindGameObjectWithTag ("StoryManager");
		if (manager == null)
			manager = (GameObject)Instantiate (Resources.Load ("Prefabs/Utils/Managers/storyManager"));
		return manager.GetComponent<StoryManager> ();
	}

	/*****************************************************/
	/* SEQUENCANCE                                       */
	/*****************************************************/

	//Launch dial triggered by the level arrival
	void
	LaunchDialog(string key)
	{
		// Plays only once; later calls find '<key>Said' and do nothing.
		if (!SaveData.story.ContainsKey (key + "Said"))
		{
			MasterManager.dialogPlayer.Play (key);
			SaveData.story.Add (key+"Said", "Said");
		}
	}
	void
	LaunchDialogNoCheck(string key)
	{
		// Replays every time; the check only stops the key from being added twice.
		MasterManager.dialogPlayer.Play (key);
		if (!SaveData.story.ContainsKey (key + "Said"))
			SaveData.story.Add (key + "Said", "Said");
	}

	void
	LaunchCutscene(string key)
	{
		if (!SaveData.story.ContainsKey (key + "Seen"))
		{
			Debug.Log ("Lauching " + key);
			CutSceneManager.Get ().Play (key);
			SaveData.story.Add (key+"Seen", "Seen");		
		}
	}

	void
	InitSequences(string level)
	{
		// Maps a sub level to its opening sequence. Tutorial 003, Bo and Slingshot replay on each
		// visit, the others run once, and any other name starts nothing.
		if (level == "thiefGuildTutorial000")
		{
			LaunchCutscene ("scene000_Intro");
		}
		else if (level == "thiefGuildTutorial001")
			LaunchDialog ("tuto010");
		else if (level == "thiefGuildTutorial002")
			LaunchDialog ("tuto020");
		else if (level == "thiefGuildTutorial003")
			LaunchDialogNoCheck ("tuto030");
		else if (level == "thiefGuildTutorial004")
			LaunchDialog ("tuto040");
		else if (level == "thiefGuildTutorial005")
			LaunchDialog ("tuto050");
		else if (level == "thiefGuildTutorialBo")
			LaunchDialogNoCheck ("tutoBo");
		else if (level == "thiefGuildTutorialSlingshot")
			LaunchDialogNoCheck ("tutoSlingshot");
		else if (level == "zephyrIsland0")
			LaunchCutscene ("scene005_heroSleeps");
		else if (level == "eagleIsland0")
			LaunchCutscene ("scene010_eagleIslandPresentation");
		else if (level == "aqualums0")
			LaunchCutscene ("scene020_aqualumsContest");
	}

	/*****************************************************/
	/*   SUB LEVELS                                      */
	/*****************************************************/

	public string
	GetSubLevelName(string level)
	{
		// Returns the first tutorial stage whose 'tutorialN' flag is missing; for example, with
		// tutorial0 to tutorial2 set it gives thiefGuildTutorial003. After all five, a started but
		// unfinished Bo lesson picks thiefGuildDefaultNoMaster.
		if (level == "thiefGuild")
		{
			if (!SaveData.story.ContainsKey ("tutorial0"))
				return "thiefGuildTutorial000";
			if (!SaveData.story.ContainsKey ("tutorial1"))
				return "thiefGuildTutorial001";
			else if (!SaveData.story.ContainsKey ("tutorial2"))
				return "thiefGuildTutorial002";
			else if (!SaveData.story.ContainsKey ("tutorial3"))
				return "thiefGuildTutorial003";
			else if (!SaveData.story.ContainsKey ("tutorial4"))
				return "thiefGuildTutorial004";
			else if (!SaveData.story.ContainsKey ("tutorial5"))
				return "thiefGuildTutorial005";
			else if (SaveData.story.ContainsKey("tutorialBoToDo") &&
				!SaveData.story.ContainsKey("tutorialBoDone") )
				return "thiefGuildDefaultNoMaster";
			return "thiefGuildDefault";
		}
		else if (level == "zephyrIsland")
		{
			// Zephyr Island's version follows mission completion: theEgg first, then
			// thePirateWarehouse.
			if (!SaveData.hero.IsMissionComplete ("theEgg"))
				return "zephyrIsland0";
			else if (!SaveData.hero.IsMissionComplete ("thePirateWarehouse"))
				return "zephyrIsland1";
			return "zephyrIsland2";
		}
		else if (level == "eagleIsland")
		{
			if (!SaveData.hero.IsMissionComplete ("theEgg"))
				return "eagleIsland0";
		}
		else if (level == "aqualums")
			if (!SaveData.story.ContainsKey ("scene020_globalAqualumsContestSeen"))
				return "aqualums0";
		// Null means no additive sub level and no sequence; this includes eagleIsland once theEgg
		// is complete.
		return null;
	}

	public string
	GetSpawnName(string level)
	{
		// Supplies the spawn name fragment when a load gives no from; null leaves
		// GetLastLoadedSpawn on its fallback.
		if (level == "thiefGuild")
		{
			if (!SaveData.story.ContainsKey ("tutorial5"))
				return "guildYard";
			return "earthShipPost";
		}
		else if (level == "zephyrIsland" && 
			!SaveData.hero.IsMissionComplete ("theEgg"))
			return "home";

		return null;
	}

	/*****************************************************/
	/*   LEVEL LOADING                                   */
	/*****************************************************/

	void
	PreLoadHeavyObjects()
	{
		// Loads these assets while the screen is faded and discards the returned references.
		Resources.Load ("Prefabs/Effects/Particles/Smoke/zenSmoke");
		Resources.Load ("Prefabs/Utils/punchSound");
		Resources.Load ("Prefabs/Utils/SoundEcho");
		Resources.Load ("Prefabs/Effects/Particles/Smoke/bombSmoke");
		Resources.Load ("Prefabs/Effects/Particles/Explosion/explosionBurst");
		Resources.Load ("Prefabs/Sounds/bombSound");
		Resources.Load ("Prefabs/Animals/turtle");
	}

	public void
	LoadLevel(string levelName, CallbackFinish callback)
	{
		// The three overloads differ only in passing a completion callback or a spawn name to the
		// same coroutine.
		StartCoroutine (LoadLevelCoroutine (levelName, callback, null));
	}

	public void
	LoadLevel(string levelName)
	{
		Debug.Log ("LoadLEvel " + levelName);
		StartCoroutine (LoadLevelCoroutine (levelName, null, null));
	}

	public void LoadLevel(string levelName, string from)
	{
		StartCoroutine (LoadLevelCoroutine (levelName, null, from));
	}

	IEnumerator LoadLevelCoroutine(string levelName, CallbackFinish callback, string from)
	{
		Debug.Log ("Start loadlevelCoroutine " + levelName);

		GameManager.SetLoadingGameState ();
		FadeScreenManager fadeScript = FadeScreenManager.Get ();

		// Waits out a fade only when the fade factor is above zero.
		if (fadeScript.GetFactor () > 0.0f)
		{
			fadeScript.FadeOut ();
			Debug.Log ("Wait for " + fadeScript.fadeLength);
			yield return new WaitForSeconds (fadeScript.fadeLength);
		}

		GameManager.SetPlayInGameState ();
		MasterManager.cutSceneManager.CleanAll ();
		// Application.LoadLevel finishes on the next frame, so this yield is needed before the new
		// scene's objects can be found.
		Application.LoadLevel (levelName);
		yield return null;

		PathFindingManager.Get ().LoadLevelGraph (levelName);

		Debug.Log ("Search for " + levelName + "Generated");
		// Enables the direct children of '<level>Generated' and the grandchildren under
		// '<level>Colliders'.
		GameObject levelGenerated = GameObject.Find (levelName + "Generated");
		if (levelGenerated != null)
		{
			int nbChildren = levelGenerated.transform.childCount;
			for (int i = 0; i < nbChildren; i++)
				levelGenerated.transform.GetChild (i).gameObject.SetActive (true);
		}
		Debug.Log ("Search for " + levelName + "Colliders");
		GameObject levelColliders = GameObject.Find (levelName + "Colliders");
		if (levelColliders != null)
			foreach (Transform t in levelColliders.transform)
			{
				int nbChildren = t.transform.childCount;
				for (int i = 0; i < nbChildren; i++)
					t.transform.GetChild (i).gameObject.SetActive (true);
			}

		//Load sub level if needed.
		string sublevel = GetSubLevelName (levelName);
		if (sublevel != null)
		{
			Debug.Log ("Loading sub level " + sublevel);
			// The following yield lets the sub level finish loading, so its spawns can be found.
			Application.LoadLevelAdditive (sublevel);
		}

		yield return null;

		PreLoadHeavyObjects ();

		//Instantiate player at last Spawn loaded. Instantiate player before running the sequences 
		//because sequences may need to know about the player.
		string autoFrom = from;
		// An explicit from takes priority over GetSpawnName.
		if (autoFrom == null)
			autoFrom = GetSpawnName (levelName);
		InstantiateMandatoryObjects (autoFrom, levelName);
		yield return null;

		//Used for comic interactions.
		if (callback != null)
			callback ();

		//Load level link zones.
		GameObject nobackgroundLoad = GameObject.Find (levelName + "/noBackgroundLoad");
		// A 'noBackgroundLoad' child skips the loading zones and sets DayManager.outside to false,
		// which MapCamera reads to cap its zoom.
		if (MasterManager.Get ().backgroundZoneLoad &&
				nobackgroundLoad == null)
		{
			Application.LoadLevelAdditive ("loadingZones");
			yield return null;
		}

		if (nobackgroundLoad == null)
			DayManager.Get ().outside = true;
		else
			DayManager.Get ().outside = false;

		//Load menu link.
		Application.LoadLevelAdditive ("linkMenu");

		// Sequences are chosen by the sub level, not the base level, and run only after the player
		// and link menu exist.
		if (sublevel != null)
			InitSequences (sublevel);

		yield return null;

		// Fades in and returns to the Game state once all loading steps are done.
		fadeScript.FadeIn ();

		GameManager.SetGameGameState ();
	}

	/// <summary>
	/// Invoked once the player is spawned, before the loading zones and link menu load.
	/// </summary>
	public delegate void
	CallbackFinish();
}
