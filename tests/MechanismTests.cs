/*
 * Checks mechanisms wired through inputs and outputs: switches of each trigger type, a bridge, an
 * alarm, a weight plate and water with sinks. M builds one with a child that holds a renderer, an
 * animation with clip "clip" and optionally a camera, and ProjectileTests reuses it.
 */
using UnityEngine;
using Xunit;

public class MechanismTests
{
	public static T M<T>(float x = 0, bool cam = false) where T : Mechanics
	{
		GameObject g = new GameObject(typeof(T).Name + x), c = new GameObject("c");
		c.transform.parent = g.transform;
		g.transform.position = new Vector3(x, 0, 0);
		c.AddComponent<MeshRenderer>().material.name = "m";
		c.AddComponent<Animation>().clip = new AnimationClip { name = "clip" };
		if (cam)
			c.AddComponent<Camera>();
		return g.AddComponent<T>();
	}

	/// <summary>
	/// Both lists are filled, so a sees b as an output and b sees a as an input.
	/// </summary>
	static void L(Mechanics a, Mechanics b)
	{
		a.outputs.Add(b.gameObject);
		b.inputs.Add(a.gameObject);
	}

	static CutSceneManager Cs { get { return MasterManager.cutSceneManager; } }

	static string Anim(Mechanics m) { return m.GetComponentInChildren<Animation>().lastPlayed; }

	[Fact]
	public void SwitchesByType()
	{
		Scene.Reset();
		Switch a = null, b = null, l = null, s = null, u = null, v = null;
		Engine.Build(() =>
		{
			v = M<Switch>(10);
			a = M<Switch>(0, true);
			a.type = Switch.SwitchType.Reversible;
			a.sound = new GameObject("snd");
			b = M<Switch>(2);
			L(a, b);
			l = M<Switch>(4);
			l.triggerType = v.triggerType = Switch.TriggerType.LeverArm;
			v.GetComponentInChildren<Animation>().gameObject.AddComponent<BoxCollider>();
			L(a, l);
			s = M<Switch>(6);
			s.triggerType = Switch.TriggerType.SimpleAnim;
			u = M<Switch>(20);
			u.triggerType = Switch.TriggerType.Auto;
			u.type = a.type;
			u.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		});
		Assert.Null(GameObject.Find("snd(Clone)"));
		// b's only input, a, is off, so switching b leaves it at 0; l shows its no-lever animation
		// and cannot be used.
		b.Switch();
		Assert.Equal(0, b.state);
		Assert.Equal("leverArmSwitch_001_noLever", Anim(l));
		Assert.False(l.IsActionnable());
		a.Switch();
		// Switching a turns it on, plays a mini cutscene, spawns its sound and gives l its lever.
		Assert.True(a.state == 1 && Cs.IsMiniPlaying() && GameObject.Find("snd(Clone)"));
		Assert.Equal("leverArmSwitch_002_lever", Anim(l));
		b.Switch();
		b.Switch();
		// b was not made reversible, so a second switch keeps it at 1, and it can no longer be
		// used.
		Assert.True(b.state == 1 && !b.IsActionnable());
		Scene.Run(3.1f);
		Assert.False(Cs.IsMiniPlaying());
		Assert.True(l.IsActionnable());
		l.Switch();
		Assert.True(l.state == 1 && Anim(l) == "leverArmSwitch_003_switch");
		s.Switch();
		Scene.Run(0.6f);
		Assert.True(Anim(s) == "clip" && Cs.IsMiniPlaying());
		a.Switch();
		Assert.Equal(0, a.state);
		// The hero at x 10 acts on lever v; the auto switch u turns on while the hero stands at x
		// 20 and, being reversible, turns off once the hero leaves.
		GameObject h = Scene.Hero(new Vector3(10, -0.5f, 0));
		Engine.Press("Act");
		Scene.Run(0.1f);
		Assert.Equal(1, v.state);
		h.transform.position = new Vector3(20, -0.5f, 0);
		Scene.Run(0.1f);
		Assert.Equal(1, u.state);
		h.transform.position = Vector3.one * 50;
		Scene.Run(0.1f);
		Assert.Equal(0, u.state);
	}

	// a off, b on: w needs both, and a half-powered w plays nothing; w2 behind b snaps open silently
	[Fact]
	public void BridgeOpensWhenAllInputsOn()
	{
		Scene.Reset();
		Switch a = null, b = null;
		WoodBridge w = null, w2 = null;
		Engine.Build(() =>
		{
			a = M<Switch>();
			a.type = Switch.SwitchType.Reversible;
			b = M<Switch>(2);
			b.type = a.type;
			b.state = 1;
			w = M<WoodBridge>(4, true);
			L(a, w);
			L(b, w);
			w2 = M<WoodBridge>(6);
			L(b, w2);
		});
		Assert.True(w2.state == 1 && w.state == 0 && !Cs.IsMiniPlaying());
		b.Switch();
		a.Switch();
		Scene.Run(0.6f);
		Assert.False(w.state == 1 || Cs.IsMiniPlaying() || Anim(w) != null);
		b.Switch();
		Assert.True(w.state == 1 && Cs.IsMiniPlaying());
		Scene.Run(0.6f);
		Assert.Equal("clip", Anim(w));
		Scene.Run(2);
		Assert.False(Cs.IsMiniPlaying());
		// An open bridge stays open when one of its inputs turns off again.
		a.Switch();
		Assert.Equal(1, w.state);
	}

	[Fact]
	public void AlarmFollowsGuardsInside()
	{
		Scene.Reset();
		AlarmSwitch al = M<AlarmSwitch>();
		BoxCollider bc = al.gameObject.AddComponent<BoxCollider>();
		bc.size = Vector3.one * 4;
		bc.isTrigger = true;
		al.gameObjects.Add(al.gameObject);
		Ia g = Scene.Guard(Vector3.zero);
		Material m = al.GetComponentInChildren<MeshRenderer>().material;
		Scene.Run(0.1f);
		// With a guard inside the 4-unit trigger and not tracking, the alarm is on and green;
		// tracking turns it off and red, and the guard leaving turns it back on.
		Assert.True(al.state == 1 && m.color.g > m.color.r);
		g.state = Ia.State.Track;
		Scene.Run(0.1f);
		Assert.True(al.state == 0 && m.color.r > m.color.g);
		g.transform.position = Vector3.one * 9;
		Scene.Run(0.1f);
		Assert.Equal(1, al.state);
	}

	[Fact]
	public void PlateHoldsWeight()
	{
		Scene.Reset();
		WeightSwitch p = M<WeightSwitch>();
		p.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		GameObject box = Scene.Box("box", Vector3.zero, Vector3.one);
		box.AddComponent<Rigidbody>().useGravity = false;
		Animation an = p.GetComponentInChildren<Animation>();
		Scene.Run(1);
		// A box resting on the plate turns it on; in one second the animation is sampled over 50
		// times and passes 0.4 of its length.
		Assert.True(p.state == 1 && an["clip"].normalizedTime > 0.4f && an.sampleCount > 50);
		box.transform.position = Vector3.one * 9;
		Scene.Run(1.5f);
		Assert.Equal(1, p.state);
		// While an anim is registered, and then in dialog state, the plate's animation is not
		// sampled and the plate stays on; back in play it turns off within 0.6 s.
		Cs.RegisterAnim("x");
		int n = an.sampleCount;
		Scene.Run(1);
		Cs.RemoveAnim("x");
		GameManager.SetDialogInGameState();
		Scene.Run(1);
		Assert.True(p.state == 1 && an.sampleCount == n);
		GameManager.SetPlayInGameState();
		Scene.Run(0.6f);
		Assert.Equal(0, p.state);
	}

	// sink lo (y 0, behind switch s) and hi (y 2, no inputs: closed); water starts at y 1
	[Fact]
	public void WaterSettlesAtLowestOpenSink()
	{
		Scene.Reset();
		Switch s = null;
		WaterSink lo = null, hi = null;
		WaterLevel w = null;
		Engine.Build(() =>
		{
			s = M<Switch>(5);
			lo = M<WaterSink>();
			hi = M<WaterSink>();
			hi.transform.position = Vector3.up * 2;
			w = M<WaterLevel>();
			w.transform.position = Vector3.up;
			L(s, lo);
			L(lo, w);
			L(hi, w);
		});
		Assert.True(lo.state == 0 && hi.state == 1 && w.transform.position.y == 0);
		s.Switch();
		Assert.True(lo.state == 1 && Cs.IsMiniPlaying());
		Scene.Run(0.6f);
		float y = w.transform.position.y;
		Animation an = lo.GetComponentInChildren<Animation>();
		// Mid-rise the water is between 0.5 and 1.5, and lo's open animation runs with negative
		// speed.
		Assert.True(y > 0.5f && y < 1.5f && Anim(lo) == "waterSink_001_open" && an["waterSink_001_open"].speed < 0);
		Scene.Run(2.1f);
		// After 2.1 s more the water is above 1.9, near hi at y 2, and the cutscene has ended.
		Assert.True(w.transform.position.y > 1.9f && !Cs.IsMiniPlaying());
	}
}
