/*
 * Fires each projectile type and checks its effect on guards, the hero, switches, breakables, an
 * animal, a boss, water and sound echoes. A projectile counts as spent once its child mesh
 * renderer is off. Z places targets at height 0.5 and z 3, so a shot from z 0 at F, 10 per second,
 * crosses the gap in 0.3 s.
 */
using UnityEngine;
using Xunit;

public class ProjectileTests
{
	static Projectile P(Projectile.ProjectileType t, Vector3 p, Vector3 v, float range = 50)
	{
		GameObject g = new GameObject("shot"), m = new GameObject("m");
		m.transform.parent = g.transform;
		g.transform.position = p;
		m.AddComponent<MeshRenderer>();
		g.AddComponent<Rigidbody>().useGravity = false;
		Projectile r = g.AddComponent<Projectile>();
		r.type = t;
		r.v0 = v;
		r.range = range;
		return r;
	}

	static bool Spent(Projectile p) { return !p.GetComponentInChildren<MeshRenderer>().enabled; }

	static Vector3 Z(float x, float z = 3) { return new Vector3(x, 0.5f, z); }

	static Vector3 F = Vector3.forward * 10;

	static SoundEcho Echo() { return GameObject.Find("SoundEcho(Clone)").GetComponent<SoundEcho>(); }

	[Fact]
	public void StoneKnocksAndBreaks()
	{
		Scene.Reset();
		Ia g = Scene.Guard(Z(0)), g2 = Scene.Guard(Z(9));
		GameObject b = Scene.Box("b", Z(5), Vector3.one);
		b.tag = "Breakable";
		b.AddComponent<Breakable>();
		Switch n = MechanismTests.M<Switch>(12);
		n.GetComponentInChildren<Animation>().gameObject.AddComponent<BoxCollider>().center = Z(0);
		Switch n2 = MechanismTests.M<Switch>(14);
		n2.gameObject.AddComponent<BoxCollider>().center = Z(0);
		// These two stones fly before the hero exists; each switch's collider is centred on the
		// stone's path, on the animated child for one switch and on the root for the other.
		P(Projectile.ProjectileType.Stone, Z(12, 0), F);
		P(Projectile.ProjectileType.Stone, Z(14, 0), F);
		Scene.Hero(Vector3.zero);
		_ = MasterManager.mainCamera;
		Scene.Run(0);
		Engine.Press("Fire1");
		P(Projectile.ProjectileType.Stone, Z(5, 0), F);
		Projectile o = P(Projectile.ProjectileType.PhysicsOnly, Z(9, 0), F);
		Scene.Run(0.5f);
		// The stone that hit g makes it track and knocks it along z while its life stays 5; the
		// box broke, both switches are on, and the physics-only shot is still live and has not
		// hurt g2.
		Assert.True(g.state == Ia.State.Track && g.life == 5 && g.GetComponent<Rigidbody>().velocity.z > 2);
		Assert.True(b == null && n.state == 1 && n2.state == 1 && !Spent(o) && g2.life == 5);
	}

	[Fact]
	public void ArrowHurtsOnceAndPresses()
	{
		Scene.Reset();
		Ia g = Scene.Guard(Z(0));
		g.life = 10;
		Scene.Hero(Z(5));
		WeightSwitch w = MechanismTests.M<WeightSwitch>(9);
		w.gameObject.AddComponent<BoxCollider>().center = Z(0);
		Projectile a = P(Projectile.ProjectileType.Arrow, Z(0, 0), F);
		P(Projectile.ProjectileType.Arrow, Z(5, 0), F);
		P(Projectile.ProjectileType.Arrow, Z(9, 0), F);
		Scene.Run(1);
		// Each arrow hits once: g goes from 10 to 5 and tracks, the hero ends at 4, and the plate
		// at x 9 is pressed.
		Assert.True(Spent(a) && g.life == 5 && g.state == Ia.State.Track);
		Assert.True(SaveData.hero.life == 4 && w.state == 1);
	}

	[Fact]
	public void BombBooms()
	{
		Scene.Reset();
		Scene.Box("ground", Vector3.down, new Vector3(30, 1, 30));
		Ia g = Scene.Guard(Z(3, 0)), g2 = Scene.Guard(Z(9, 0));
		BombSwitch s = MechanismTests.M<BombSwitch>(2), s2 = MechanismTests.M<BombSwitch>(8);
		s.tag = s2.tag = "Switch";
		GameObject b = Scene.Box("b", Z(-3, 0), Vector3.one, false, 11);
		b.tag = "Breakable";
		b.AddComponent<Breakable>().life = 5;
		Assert.Equal(0, s.state);
		P(Projectile.ProjectileType.Bomb, Vector3.up, Vector3.down * 10);
		Scene.Run(0.5f);
		// The bomb falling from y 1 sends g at x 3 to sleep, turns on s at 2 and breaks b at −3,
		// leaves g2 at 9 and s2 at 8 untouched, and makes an echo of radius 50.
		Assert.True(g.state == Ia.State.Sleep && g2.life == 5 && s.state == 1 && s2.state == 0 && Echo().radius == 50 && !b);
	}

	[Fact]
	public void FruitCuresAnimal()
	{
		Scene.Reset();
		GameObject an = Scene.Box("an", Z(0), Vector3.one);
		an.tag = "Animal";
		IllAnimal ill = an.AddComponent<IllAnimal>();
		ill.reward = 7;
		GameObject bo = Scene.Box("boss", Z(4), Vector3.one);
		bo.tag = "Boss";
		BossDamageable bd = bo.AddComponent<BossDamageable>();
		P(Projectile.ProjectileType.Fruit, Z(0, 0), F);
		P(Projectile.ProjectileType.Fruit, Z(4, 0), F);
		Scene.Run(0.5f);
		// Fruit cures the animal, pays its reward of 7 with a message, and leaves the boss at life
		// 9.
		Assert.True(ill.cured && SaveData.hero.money == 7 && Scene.Shows("Money +7") && bd.life == 9);
	}

	// a wall at z 3 sends the first arrow back onto the magnetic switch at z -3
	[Fact]
	public void MagneticArrowBounces()
	{
		Scene.Reset();
		Scene.Box("wall", Z(0), Vector3.one * 2);
		Switch S(float x)
		{
			Switch m = MechanismTests.M<Switch>(x);
			m.triggerType = Switch.TriggerType.Magnetic;
			m.transform.position = Z(x, -3);
			m.GetComponentInChildren<Animation>().gameObject.AddComponent<BoxCollider>();
			return m;
		}
		Switch s = S(0), s2 = S(5);
		// A plain arrow flies back onto s2 at z −3 and leaves it off; b, with range 2, is spent
		// within 0.3 s.
		P(Projectile.ProjectileType.Arrow, Z(5, 0), -F);
		Projectile a = P(Projectile.ProjectileType.MagneticArrow, Z(0, 0), F), b = P(Projectile.ProjectileType.MagneticArrow, Z(9, 0), F, 2);
		Scene.Run(0.3f);
		Assert.True(!Spent(a) && Spent(b) && Echo().radius == 10);
		Scene.Run(0.5f);
		Assert.True(Spent(a) && s.state == 1 && s2.state == 0);
		Scene.Run(0.5f);
		AnimationState on = s.GetComponentInChildren<Animation>()["magneticSwitch_001_on"];
		Assert.True(on.normalizedTime == 0 && on.speed > 0);
	}

	[Fact]
	public void WaterHitEchoesOnly()
	{
		Scene.Reset();
		Ia g = Scene.Guard(Z(0));
		Scene.Box("water", Z(0), Vector3.one * 3, false, 4, g.gameObject).tag = "Water";
		// The arrow starts at z −2 and reaches the water around the guard first, so there is only
		// an echo of radius 10.
		P(Projectile.ProjectileType.Arrow, Z(0, -2), F);
		Scene.Run(0.5f);
		Assert.True(g.life == 5 && Echo().radius == 10);
	}

	[Fact]
	public void PauseAndGravityPastRange()
	{
		Scene.Reset();
		Projectile p = P(Projectile.ProjectileType.Stone, Vector3.zero, Vector3.right * 10, 2);
		Scene.Run(0.1f);
		Vector3 x = p.transform.position;
		// At 10 per second the shot passes 0.5 in 0.1 s and stays level while within its range of
		// 2.
		Assert.True(x.x > 0.5f && x.y == 0);
		GameManager.SetDialogInGameState();
		Scene.Run(0.5f);
		Assert.Equal(x, p.transform.position);
		GameManager.SetPlayInGameState();
		Scene.Run(0.5f);
		// Frozen during dialog, back in play it covers more than 4 in 0.5 s (about 10 × 0.5 = 5)
		// and drops below 0 past its range.
		Assert.True(p.transform.position.x > x.x + 4 && p.transform.position.y < 0);
	}

	[Fact]
	public void SoundEchoWakesIdleGuards()
	{
		Scene.Reset();
		Ia a = Scene.Guard(Z(3, 0), Ia.State.Idle), b = Scene.Guard(Z(-3, 0)), c = Scene.Guard(Z(20, 0), Ia.State.Idle);
		GameObject e = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Utils/SoundEcho"), Vector3.zero, Quaternion.identity);
		e.GetComponent<SoundEcho>().radius = 10;
		Scene.Run(0.3f);
		// The idle guard at distance 3 goes to Wonder with the echo's origin as target, while the
		// free guard stays free and the idle guard at 20 is out of reach.
		Assert.True(a.state == Ia.State.Wonder && a.target == Vector3.zero && b.state == Ia.State.Free && c.state == Ia.State.Idle);
		Assert.InRange(e.transform.localScale.x, 7, 8);
		Scene.Run(0.2f);
		Assert.True(e == null);
	}

	[Fact]
	public void MusicEchoPutsFreeGuardsToSleep()
	{
		Scene.Reset();
		Ia f = Scene.Guard(Z(2, 0)), i = Scene.Guard(Z(-2, 0), Ia.State.Idle);
		GameObject m = new GameObject("music");
		m.AddComponent<SphereCollider>().isTrigger = true;
		MusicEcho e = m.AddComponent<MusicEcho>();
		e.type = "sleep";
		e.radius = 10;
		Scene.Run(0.5f);
		// Sleep music sends the free guard to sleep, leaves the idle one idle, and the music
		// object is gone by 1.1 s.
		Assert.True(f.state == Ia.State.Sleep && i.state == Ia.State.Idle);
		Scene.Run(0.6f);
		Assert.True(m == null);
	}
}
