/*
 * Tests trigger-zone components by placing a zone at the origin and moving the hero along x. Zone
 * builds each zone inside Engine.Build, so the set callback's values are in place before Awake and
 * OnEnable. The hero is created only when h is missing: after the first zone, one frame is run and
 * the hero is placed 50 units away. At teleports the hero and runs 0.1 s so the trigger's enter
 * and exit can happen.
 */
using UnityEngine;
using Xunit;

public class ZoneTests
{
	static GameObject h;

	// A trigger zone at the origin, the hero 50 away, spawned after the first zone has started.
	static T Zone<T>(System.Action<T> set = null, float s = 4) where T : Component
	{
		T z = null;
		Engine.Build(() => { z = Scene.Box("z", Vector3.zero, Vector3.one * s, true, 2).AddComponent<T>(); set?.Invoke(z); });
		// Unity's implicit bool is false for a destroyed object, so after a reset the hero is
		// created again.
		if (!h)
		{
			Scene.Run(0);
			h = Scene.Hero(Vector3.right * 50);
		}
		return z;
	}

	static void At(float x)
	{
		h.transform.position = Vector3.right * x;
		Scene.Run(.1f);
	}

	[Fact]
	public void MusicZonePlaysByPriority()
	{
		Scene.Reset();
		AudioClip a = new AudioClip(), b = new AudioClip();
		// The zone with priority 2 must win; disabling it must switch to the other clip at once,
		// and leaving both clears and stops the music.
		MusicZone hi = Zone<MusicZone>(z => { z.music = b; z.priority = 2; });
		Zone<MusicZone>(z => z.music = a);
		AudioSource s = MusicManager.Get().GetComponent<AudioSource>();
		At(0);
		Assert.Equal(b, s.clip);
		Assert.True(s.isPlaying);
		hi.enabled = false;
		Assert.Equal(a, s.clip);
		At(50);
		Assert.Null(s.clip);
		Assert.False(s.isPlaying);
	}

	[Fact]
	public void MapPointShowsPlaceName()
	{
		Scene.Reset();
		Zone<MapPoint>(z => z.nameKey = "thiefGuild");
		At(0);
		Assert.True(Scene.Shows("Thieves guild"));
	}

	[Fact]
	public void MissionLauncherEnablesOnce()
	{
		Scene.Reset();
		MissionLauncher m = Zone<MissionLauncher>(z => z.missionKey = "m");
		At(0);
		Assert.Equal(new[] { "m" }, SaveData.hero.enabledMissions);
		// The launcher must enable the mission once and then be destroyed, which makes its Unity
		// bool false.
		Assert.False(m);
	}

	[Fact]
	public void SafeZoneBacksUp()
	{
		Scene.Reset();
		SaveData.story["k"] = "";
		Zone<SafeZone>();
		At(0);
		Assert.Contains("\"k\"", PlayerPrefs.GetString("Save"));
	}

	[Fact]
	public void SkyZoneBlendsByDistance()
	{
		Scene.Reset();
		SkyPreset p = new GameObject().AddComponent<SkyPreset>();
		// A box of size 2 scaled by 20 gives a half-width of 20; the expected blend is 0.5 at x
		// 15, 1 at x 5 and 0 at x 50.
		Zone<SkyZone>(z => { z.skyPresetGameObject = p.gameObject; z.transform.localScale = Vector3.one * 20; }, 2);
		DayManager d = DayManager.Get();
		At(15);
		Assert.Equal(p, d.localSkyPreset);
		Assert.Equal(.5f, d.localSkyBlend, 3);
		At(5);
		Assert.Equal(1, d.localSkyBlend);
		At(50);
		Assert.Equal(0, d.localSkyBlend);
	}

	[Fact]
	public void StoryModifierAddsKeyOnce()
	{
		Scene.Reset();
		// Leaving and re-entering must leave the key in the story.
		Zone<StoryModifier>(z => z.key = "k");
		At(0);
		At(50);
		At(0);
		Assert.True(SaveData.story.ContainsKey("k"));
	}

	[Fact]
	public void HelpShowsWithItemWhileInside()
	{
		Scene.Reset();
		Zone<TutoZone>(z => { z.tutoKey = "money"; z.inventoryKey = "i"; });
		Scene.Box("x", Vector3.right * 60, Vector3.one, parent: h);
		At(0);
		Assert.False(Scene.Shows("Money"));
		At(50);
		SaveData.inventory["i"] = 1;
		// The help must show only while the hero is inside and holds item "i"; x -10 is outside
		// the zone even with the item.
		At(-10);
		Assert.False(Scene.Shows("Money"));
		At(0);
		Assert.True(Scene.Shows("Money"));
		At(50);
		Assert.False(Scene.Shows("Money"));
	}
}
