/*
 * Tests the story flow against the simulated engine: the title menu's language choice and quit
 * button, level loading with its fade and hero spawn, sequences that play once per save or every
 * time, manager lookups, sub-level and spawn choice from save keys, and spawn fallback. Each test
 * first calls Scene.Reset, so the save dictionaries and the game state start fresh. Scenes are
 * registered as builder callbacks with Engine.AddScene and loaded through StoryManager. Frames are
 * then stepped with Scene.Run, which also fails the test on any exception a script threw.
 */
using System;
using UnityEngine;
using Xunit;

public class StoryTests
{
	/// <summary>
	/// Makes an empty tagged object at (0, .2, z) under an optional parent; the tests use it for
	/// level roots, spawn points and marker objects that the loader looks up by name or tag.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, float z = 0, string tag = "Untagged")
	{
		GameObject g = new GameObject(name) { tag = tag };
		if (parent)
			g.transform.parent = parent.transform;
		g.transform.position = new Vector3(0, .2f, z); // the hero lands at y 0 only if it finds the ground
		return g;
	}

	/// <summary>
	/// Reads whether a dialog is playing, then presses Act five times 0.1 s apart; the returned
	/// flag is the state before those presses, so callers test whether loading started a dialog.
	/// </summary>
	static bool Talked()
	{
		bool p = MasterManager.dialogPlayer.IsPlaying();
		for (int i = 0; i < 5; i++)
		{
			Engine.Press("Act");
			Scene.Run(.1f);
		}
		return p;
	}

	/// <summary>
	/// Three seconds covers a whole level load: the fade in LoadLevelBuildsTheLevelAndSpawnsTheHero
	/// reaches full brightness by 0.5 + 0.6 + 1.5 = 2.6 s.
	/// </summary>
	static void Load(Action<StoryManager> load)
	{
		load(StoryManager.Get());
		Scene.Run(3);
	}

	[Fact]
	public void TitleMenuSavesLanguageAndLoadsNext()
	{
		Scene.Reset();
		Engine.AddScene("title", () =>
		{
			TitleMenuManager t = new GameObject("t").AddComponent<TitleMenuManager>();
			t.splash = new Texture2D();
			t.skin = new GUISkin { customStyles = new[] { new GUIStyle(), new GUIStyle() } };
		});
		Engine.AddScene("next", () => { });
		// Reloads the title scene, clicks at x 960 and the given height, then checks that "next"
		// loaded, that the "money" line and the tuto020 dialog use the chosen language, and closes
		// that dialog.
		void Pick(int y, string money, string text)
		{
			Application.LoadLevel(0);
			Scene.Run(.1f);
			Engine.Click(960, y);
			Scene.Run(.1f);
			Assert.Equal("next", Application.loadedLevelName);
			Assert.Equal(money, MasterManager.Get().globalLocalization.GetLine("money"));
			MasterManager.dialogPlayer.Play("tuto020");
			Scene.Run(.1f);
			Assert.True(Scene.Shows(text));
			Talked();
		}
		// Height 665 picks French and 565 picks English; the last pick must win, so the order
		// matters.
		Pick(665, "Argent", "Cours jusqu'à moi");
		Pick(565, "Money", "Run to me");
		Assert.False(Engine.quit);
		Application.LoadLevel(0);
		Scene.Run(.1f);
		// The button at height 765 must quit rather than load a scene.
		Engine.Click(960, 765);
		Scene.Run(.1f);
		Assert.True(Engine.quit);
	}

	[Fact]
	public void LoadLevelBuildsTheLevelAndSpawnsTheHero()
	{
		Scene.Reset();
		SaveData.story["tutorial0"] = "";
		GameObject gen = null, col = null;
		Engine.AddScene("thiefGuild", () =>
		{
			// The floor's top face is at y 0, which is where a hero spawned at y .2 is expected to
			// settle.
			Scene.Box("floor", new Vector3(0, -.5f, 0), new Vector3(40, 1, 40), false, 0, Obj("thiefGuild", null));
			gen = Obj("g", Obj("thiefGuildGenerated", null));
			col = Obj("c", Obj("group", Obj("thiefGuildColliders", null)));
			// The generated and collider groups start inactive; the test then checks that loading
			// turned them on.
			gen.SetActive(false);
			col.SetActive(false);
		});
		Engine.AddScene("thiefGuildTutorial001", () => Obj("guildYard", Obj("thiefGuildTutorial001", null), 3, "PlayerSpawn"));
		Engine.AddScene("loadingZones", () => Obj("zones", null));
		Engine.AddScene("linkMenu", () => Obj("link", null));
		bool called = false;
		// With tutorial0 set, the sub-level is thiefGuildTutorial001, as
		// SubLevelAndSpawnFollowTheSave traces, so the hero spawns at its guildYard point at z 3.
		StoryManager.Get().LoadLevel("thiefGuild", () => called = true);
		// At 0.5 s the fade is partway down and the game is still in the Loading state; by 1.1 s
		// the level is loaded and the screen is nearly dark; by 2.6 s the fade is back at 1.
		Scene.Run(.5f);
		float f = FadeScreenManager.Get().GetFactor();
		Assert.True(f > 0 && f < 1);
		Assert.Equal(GameManager.GameState.Loading, GameManager.GetGameState());
		Scene.Run(.6f);
		Assert.Equal("thiefGuild", Application.loadedLevelName);
		Assert.True(FadeScreenManager.Get().GetFactor() < .1f);
		Scene.Run(1.5f);
		Assert.Equal(1, FadeScreenManager.Get().GetFactor());
		Assert.True(called && gen.activeSelf && col.activeSelf && DayManager.Get().outside);
		Assert.True(GameObject.FindGameObjectWithTag("Sea") && GameObject.Find("zones") && GameObject.Find("link"));
		Vector3 p = GameObject.FindGameObjectWithTag("Player").transform.position;
		Assert.Equal(new Vector3(0, 0, 3), p);
		// The camera is expected at a fixed offset of (0, 2, -4) from the hero.
		Assert.Equal(p + new Vector3(0, 2, -4), Camera.main.transform.position);
		Assert.True(Scene.Shows("Welcome, apprentice"));
		Assert.Equal(GameManager.GameState.Game, GameManager.GetGameState());
	}

	[Fact]
	public void SequencesPlayOncePerSaveOrEveryTime()
	{
		Scene.Reset();
		Engine.AddScene("thiefGuild", () => { });
		Action<StoryManager> guild = s => s.LoadLevel("thiefGuild");
		Load(guild);
		// The first load with an empty story plays the intro and records scene000_IntroSeen, so
		// the next load does not repeat it.
		Assert.True(SaveData.story.ContainsKey("scene000_IntroSeen"));
		Load(guild);
		SaveData.story["tutorial0"] = "";
		Load(guild);
		// Once tutorial0 is set, the next load plays a dialog; a second load without new keys
		// plays none, while with tutorial1 and tutorial2 set every load plays one.
		Assert.True(Talked());
		Load(guild);
		Assert.False(Talked());
		SaveData.story["tutorial1"] = SaveData.story["tutorial2"] = "";
		Load(guild);
		Assert.True(Talked());
		Load(guild);
		Assert.True(Talked());
	}

	[Fact]
	public void ManagersAreFoundOrCreatedOnce()
	{
		Scene.Reset();
		GameObject w = new GameObject("w") { tag = "WeatherManager" };
		// A pre-existing object tagged WeatherManager must be found rather than replaced.
		Assert.Same(w.AddComponent<WeatherManager>(), WeatherManager.Get());
		Func<Component>[] gets = { StoryManager.Get, WeatherManager.Get, MasterManager.Get, DialogPlayer.Get, CutSceneManager.Get,
			FadeScreenManager.Get, DayManager.Get, MusicManager.Get, NotificationManager.Get, PathFindingManager.Get };
		foreach (Func<Component> get in gets)
		{
			Component c = get();
			Assert.NotNull(c);
			// A second call must return the same instance, so a manager is created at most once.
			Assert.Same(c, get());
		}
	}

	[Fact]
	public void SubLevelAndSpawnFollowTheSave()
	{
		Scene.Reset();
		StoryManager s = StoryManager.Get();
		// With tutorial0 to tutorial(i-1) set the sub-level is thiefGuildTutorial00i; for example,
		// with only tutorial0 set it is thiefGuildTutorial001, and the spawn stays guildYard.
		for (int i = 0; i < 6; i++)
		{
			Assert.Equal("thiefGuildTutorial00" + i, s.GetSubLevelName("thiefGuild"));
			Assert.Equal("guildYard", s.GetSpawnName("thiefGuild"));
			SaveData.story["tutorial" + i] = "";
		}
		Assert.Equal("thiefGuildDefault", s.GetSubLevelName("thiefGuild"));
		SaveData.story["tutorialBoToDo"] = "";
		// tutorialBoToDo picks the no-master variant until tutorialBoDone is also set.
		Assert.Equal("thiefGuildDefaultNoMaster", s.GetSubLevelName("thiefGuild"));
		SaveData.story["tutorialBoDone"] = "";
		Assert.Equal("thiefGuildDefault", s.GetSubLevelName("thiefGuild"));
		Assert.Equal("earthShipPost", s.GetSpawnName("thiefGuild"));
		Assert.Equal("zephyrIsland0", s.GetSubLevelName("zephyrIsland"));
		Assert.Equal("eagleIsland0", s.GetSubLevelName("eagleIsland"));
		Assert.Equal("home", s.GetSpawnName("zephyrIsland"));
		// Completing theEgg moves zephyrIsland to its next sub-level, and eagleIsland and the
		// zephyrIsland spawn become null.
		SaveData.hero.completedMissions.Add("theEgg");
		Assert.Equal("zephyrIsland1", s.GetSubLevelName("zephyrIsland"));
		Assert.Null(s.GetSubLevelName("eagleIsland"));
		Assert.Null(s.GetSpawnName("zephyrIsland"));
		SaveData.hero.completedMissions.Add("thePirateWarehouse");
		Assert.Equal("zephyrIsland2", s.GetSubLevelName("zephyrIsland"));
		Assert.Equal("aqualums0", s.GetSubLevelName("aqualums"));
		SaveData.story["scene020_globalAqualumsContestSeen"] = "";
		Assert.Null(s.GetSubLevelName("aqualums"));
	}

	[Fact]
	public void SpawnFallsBackToDefaultThenAnyLevel()
	{
		Scene.Reset();
		Action build = () =>
		{
			GameObject lvl = Obj("lvl", null);
			Obj("far", Obj("elsewhere", null), 9, "PlayerSpawn");
			Obj("a_gate", lvl, 1, "PlayerSpawn");
			Obj("home", lvl, 2, "PlayerSpawn");
			Obj("b_x", lvl, 3, "PlayerSpawn");
			Obj("noWaterPlan", lvl);
			Obj("noBackgroundLoad", lvl);
		};
		Engine.AddScene("lvl", build);
		Engine.AddScene("zone", build);
		Engine.AddScene("loadingZones", () => Obj("zones", null));
		void Spawned(Action<StoryManager> load, float z, bool inside)
		{
			Load(load);
			Assert.Equal(z, GameObject.FindGameObjectWithTag("Player").transform.position.z);
			Assert.Equal(inside, !GameObject.FindGameObjectWithTag("Sea"));
			Assert.Equal(inside, !DayManager.Get().outside);
			Assert.Equal(inside, !GameObject.Find("zones"));
		}
		// Loading "zone" finds no root named after the level, so the hero is expected at the spawn
		// at z 9 and the level is treated as outside, with sea, outside lighting and loading
		// zones.
		Spawned(s => s.LoadLevel("zone"), 9, false);
		// The requested spawn "gate" is expected to match a_gate at z 1; with no spawn requested,
		// home at z 2 is used. The markers under "lvl" make both loads count as inside.
		Spawned(s => s.LoadLevel("lvl", "gate"), 1, true);
		Spawned(s => s.LoadLevel("lvl"), 2, true);
	}
}
