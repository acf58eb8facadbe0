/*
 * Drives the map camera, texts that give items, the taken-item cutscene, screen stripes, distance
 * culling, sound variation, real-time particles and trail fading. Every test starts from
 * Scene.Reset, builds objects, fakes input with Engine.Press or Engine.SetAxis, runs frames with
 * Scene.Run and then checks state.
 */
using UnityEngine;
using Xunit;

public class ItemAndScreenTests
{
	/// <summary>
	/// Floors are made at heights 20, 0 and 10, out of order, so the floor cycle below shows that
	/// MapCamera orders them by height itself.
	/// </summary>
	static MapCamera Map(bool floors)
	{
		MapCamera m = null;
		Engine.Build(() =>
		{
			foreach (int y in new[] { 20, 0, 10 })
				if (floors)
				{
					GameObject f = new GameObject("F" + y);
					f.tag = "MapFloor";
					f.transform.position = Vector3.up * y;
				}
			m = new GameObject().AddComponent<MapCamera>();
		});
		return m;
	}

	[Fact]
	public void MapZoomsAndRendersInLinkMenu()
	{
		Scene.Reset();
		Scene.Hero(new Vector3(5, 0, 7));
		MapCamera m = Map(false);
		Camera c = m.GetCamera();
		// Outside the link menu the camera sits 1000 above the hero at (5, 0, 7) and renders
		// nothing.
		Scene.Run(0);
		Assert.Equal(new Vector3(5, 1000, 7), c.transform.position);
		Assert.Empty(c.renders);
		m.ChangeMapFloor();
		Assert.True(m.IsInCurrentFloor(Vector3.down));
		GameManager.SetLinkMenuState();
		Engine.Press("Jump");
		// In the link menu Jump takes the size from 5 to 7.5, a factor of 1.5, and the frame
		// renders twice with the RenderType tag; Block repeats the factor: 7.5 × 1.5 = 11.25.
		Scene.Run(0);
		Assert.Equal(7.5f, c.orthographicSize);
		Assert.Equal(new[] { "RenderType", "RenderType" }, c.renders);
		Assert.Equal(999.95f, c.farClipPlane);
		Engine.Press("Block");
		Scene.Run(0);
		Assert.Equal(11.25f, c.orthographicSize);
		Engine.SetAxis("Mouse ScrollWheel", -1000);
		Scene.Run(0);
		Assert.Equal(1000, c.orthographicSize);
		Assert.True(m.localView);
		DayManager.Get().outside = true;
		c.renders.Clear();
		Scene.Run(0);
		Assert.Equal(10000, c.orthographicSize);
		Assert.False(m.localView);
		Engine.SetAxis("Mouse ScrollWheel", 1);
		Scene.Run(0);
		Assert.Equal(5, c.orthographicSize);
		new GameObject("needsMap");
		Scene.Run(0);
		SaveData.story["Map"] = "";
		Scene.Run(0);
		// These six tags cover all four frames run since renders was cleared.
		Assert.Equal(new[] { "Nothing", "RenderType", "RenderType", "Nothing", "RenderType", "RenderType" }, c.renders);
	}

	[Fact]
	public void MapFloorsCycleByHeight()
	{
		Scene.Reset();
		MapCamera m = Map(true);
		Camera c = m.GetCamera();
		// Checks the current floor's name, its clip planes and one height inside and one outside,
		// then moves on to the next floor.
		void F(string n, float near, float far, float inY, float outY)
		{
			Assert.Equal(n, m.GetMapFloorName());
			Assert.Equal(near, c.nearClipPlane, 3);
			Assert.Equal(far, c.farClipPlane, 3);
			Assert.True(m.IsInCurrentFloor(Vector3.up * inY));
			Assert.False(m.IsInCurrentFloor(Vector3.up * outY));
			m.ChangeMapFloor();
		}
		// Planes follow 1000 minus heights: F0 at y 0 under F10 gets far 1000 − 0 and near 1000 −
		// 10 + 0.1 = 990.1; F20 on top keeps near 1, and then the cycle wraps to F0.
		F("F0", 990.1f, 1000, 5, 15);
		F("F10", 980.1f, 990, 15, 25);
		F("F20", 1, 980, 99, 15);
		F("F0", 990.1f, 1000, 5, -1);
	}

	/// <summary>
	/// spawnName is the item given, and prerequisiteDialogKey must be a key in SaveData.dialogs
	/// before the item is handed out.
	/// </summary>
	static Text T(string name, string spawn, string pre = "")
	{
		Text t = null;
		Engine.Build(() => { t = new GameObject(name).AddComponent<Text>(); t.spawnName = spawn; t.prerequisiteDialogKey = pre; });
		return t;
	}

	// Acts beside the text, sees the dialog line, ends the dialog.
	static void Look(Text t, string line)
	{
		// The collider is turned off at the end so that it no longer answers the Act presses of
		// later Look calls.
		Collider c = t.gameObject.AddComponent<BoxCollider>();
		Engine.Press("Act");
		Scene.Run(.1f);
		Assert.True(Scene.Shows(line));
		Engine.Press("Act");
		Scene.Run(.1f);
		Assert.False(MasterManager.dialogPlayer.IsPlaying());
		c.enabled = false;
	}

	[Fact]
	public void TextReadsOrGivesItsItemOnce()
	{
		Scene.Reset();
		Scene.Hero(Vector3.zero);
		_ = MasterManager.mainCamera;
		Text r = T("r", "");
		r.textName = "tuto020";
		Look(r, "Run to me.");
		SaveData.dialogs["d"] = "d";
		// With dialog d recorded the prerequisite holds and the coconut is given; a second coconut
		// text then finds nothing, so the inventory keeps one.
		Look(T("h", "coconut", "d"), "You found a coconut!");
		Look(T("h", "coconut"), "nothing in here");
		Assert.Equal(1, SaveData.inventory["coconut"]);
	}

	[Fact]
	public void TextFindsNothingInHere()
	{
		Scene.Reset();
		_ = MasterManager.dialogPlayer;
		MainCharacterControl c = Scene.Hero(Vector3.zero).GetComponent<MainCharacterControl>();
		Text far = T("far", "");
		far.textName = "tuto020";
		far.gameObject.AddComponent<BoxCollider>();
		c.enableAct = false;
		// At x 0 acting is disabled, and at x 3 nothing opens even with acting enabled.
		foreach (int x in new[] { 0, 3 })
		{
			far.transform.position = Vector3.right * x;
			Engine.Press("Act");
			Scene.Run(.1f);
			Assert.False(MasterManager.dialogPlayer.IsPlaying());
			c.enableAct = true;
		}
		// An empty spawn, an unmet prerequisite and an unknown item all give the same line and
		// record nothing.
		Look(T("a", ""), "nothing in here");
		Look(T("b", "coconut", "d"), "nothing in here");
		Look(T("c", "nope"), "nothing in here");
		Assert.Empty(SaveData.inventory);
		Assert.Empty(SaveData.story);
	}

	[Fact]
	public void TakenItemTurnsJumpsAndGoes()
	{
		Scene.Reset();
		Scene.Hero(Vector3.right * 3);
		_ = MasterManager.mainCamera;
		T("h", "coconut").Look();
		Scene.Run(.5f);
		GameObject t = GameObject.Find("takenItem(Clone)"), g = GameObject.Find("mesh");
		// Half a second after the look, the item's scalable part floats 2 above the hero at x 3
		// while a mini cutscene runs.
		Assert.Equal(new Vector3(3, 2, 0), t.transform.Find("scalable").position);
		Assert.True(MasterManager.cutSceneManager.IsMiniPlaying());
		Quaternion q = g.transform.rotation;
		Scene.Run(.5f);
		Assert.NotEqual(q, g.transform.rotation);
		Assert.InRange(t.GetComponent<ParticleSystem>().simulatedTime, .9f, 1);
		Engine.Press("Act");
		Scene.Run(.3f);
		// Act makes the mesh jump; the mesh is gone half a second later, and the taken item two
		// seconds after that.
		Assert.True(g.transform.localPosition.y > .5f);
		Scene.Run(.5f);
		Assert.False(g);
		Scene.Run(2);
		Assert.False(t);
		Assert.False(MasterManager.cutSceneManager.IsMiniPlaying());
		GameObject i = new GameObject("item"), s = new GameObject("skin");
		s.transform.parent = i.transform;
		s.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
		i.AddComponent<SphereCollider>().isTrigger = true;
		i.AddComponent<PickableItem>().transform.position = Vector3.right * 3;
		Scene.Run(.1f);
		// A pickable item with a skinned mesh gets its skin moved under a new object named
		// scalable.
		Assert.Equal("scalable", s.transform.parent.name);
	}

	[Fact]
	public void StripesEaseInOutOfPlainPlay()
	{
		Scene.Reset();
		new GameObject().AddComponent<StripesManager>();
		void On(bool on)
		{
			Scene.Run(3);
			Assert.Equal(on, StripesManager.IsOn());
		}
		On(false);
		FadeScreenManager.Get().FadeOut();
		Scene.Run(0);
		// One zero-length frame after a fade out, the stripes are only 0.1 to 0.2 of the way in.
		Assert.InRange(StripesManager.GetFactor(), .1f, .2f);
		On(true);
		FadeScreenManager.Get().FadeIn();
		On(false);
		GameManager.SetLinkMenuState();
		GameManager.SetGameGameState();
		On(true);
		GameManager.SetPlayInGameState();
		On(false);
		MasterManager.dialogPlayer.Play("tuto020");
		On(true);
		Engine.Press("Act");
		On(false);
		GameManager.SetLoadingGameState();
		On(true);
		GameManager.SetGameGameState();
		On(false);
	}

	[Fact]
	public void RendererOffBeyondDistanceButInMap()
	{
		Scene.Reset();
		GameObject g = new GameObject();
		MeshRenderer r = g.AddComponent<MeshRenderer>();
		ParticleSystem p = g.AddComponent<ParticleSystem>();
		Light l = g.AddComponent<Light>();
		RendererOptimisation o = g.AddComponent<RendererOptimisation>();
		o.optimizeLight = o.optimizeParticleSystem = true;
		o.period = .1f;
		// At x 60 the renderer, the emission and the light are off; at x 40 all return within 0.2
		// s, checked every 0.1 s.
		g.transform.position = Vector3.right * 60;
		Scene.Run(1.2f);
		Assert.False(r.enabled || p.enableEmission || l.enabled);
		g.transform.position = Vector3.right * 40;
		Scene.Run(.2f);
		Assert.True(r.enabled && p.enableEmission && l.enabled);
		g.transform.position = Vector3.right * 60;
		Scene.Run(.2f);
		GameManager.SetLinkMenuState();
		Scene.Run(.1f);
		// In the link menu a far renderer comes back on for the map while its light stays off.
		Assert.True(r.enabled && !l.enabled);
		Scene.Run(.1f);
		Assert.True(r.enabled);
	}

	[Fact]
	public void SoundVariesNeverLouder()
	{
		Scene.Reset();
		AudioSource a = null;
		SoundVariation v = null;
		Engine.Build(() => { GameObject g = new GameObject(); a = g.AddComponent<AudioSource>(); a.volume = .5f; v = g.AddComponent<SoundVariation>(); v.playOnStart = true; });
		Scene.Run(0);
		Assert.True(a.isPlaying);
		// From a set volume of 0.5, each re-roll keeps the volume between 0.4 and 0.5, never above
		// it, and the pitch between 0.9 and 1.1.
		Assert.NotEqual(1, a.pitch);
		for (int i = 0; i < 50; i++)
		{
			v.ReInitVolumeAndPitch();
			Assert.InRange(a.volume, .4f, .5f);
			Assert.InRange(a.pitch, .9f, 1.1f);
		}
	}

	[Fact]
	public void ParticlesFollowRealTime()
	{
		Scene.Reset();
		GameObject g = new GameObject();
		ParticleSystem p = g.AddComponent<ParticleSystem>();
		g.AddComponent<TimeIndependentParticles>();
		Scene.Run(1);
		Assert.Equal(1, p.simulatedTime, 1);
	}

	[Fact]
	public void TrailFadesNearTeleports()
	{
		Scene.Reset();
		Scene.Hero(Vector3.zero);
		GameObject t = new GameObject { tag = "Teleport" };
		t.transform.position = Vector3.right * 5;
		TrailRenderer r = new GameObject().AddComponent<TrailRenderer>(), p = new GameObject().AddComponent<TrailRenderer>();
		r.gameObject.AddComponent<TrailFader>();
		p.material.SetColor("_TintColor", new Color(1, 1, 1, .5f));
		p.gameObject.AddComponent<TrailFader>().alphaPostMultiply = true;
		Scene.Run(.1f);
		Assert.Equal(.5f, r.material.GetColor("_TintColor").a, 3);
		t.transform.position = Vector3.right * 100;
		Scene.Run(1);
		// r keeps the default alpha of 1: 0.5 near the teleport and rising once it is 100 away;
		// p's range of 0.255 to 0.3 is r's 0.51 to 0.6 times its own 0.5.
		Assert.InRange(r.material.GetColor("_TintColor").a, .51f, .6f);
		Assert.InRange(p.material.GetColor("_TintColor").a, .255f, .3f);
	}
}
