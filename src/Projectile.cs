/*
 * Moves a launched projectile, detects what it hits and applies the per-type result. Each
 * FixedUpdate casts a short ray ahead along v0 and, with OnTriggerEnter, passes hits to
 * CheckCollision, which handles switches, impact effects and damage and calls the static Boom for
 * bombs. Hidden mesh renderers mark the projectile as spent, so later rays, triggers and range
 * updates skip it until the delayed destroy.
 */
using UnityEngine;

public class Projectile : PausableMonoBehaviour
{
	public enum ProjectileType
	{
		Stone,
		Arrow,
		Bomb,
		Fruit,
		MagneticArrow,
		PhysicsOnly,
		Max
	}

	/// <summary>
	/// Launch velocity given to the rigidbody in Start; its direction also aims the look-ahead ray
	/// and knockback, and it is reflected together with the velocity when a magnetic arrow bounces.
	/// </summary>
	public Vector3 v0;

	/// <summary>
	/// For most types, the travelled distance after which extra gravity ramps in; for magnetic
	/// arrows, the distance after which the arrow vanishes.
	/// </summary>
	public float range;

	/// <summary>
	/// Shooter whose own hierarchy is ignored by ray and trigger hits; when it is a guard,
	/// FixedUpdate uses the guard-specific target mask.
	/// </summary>
	public GameObject origin;

	public Projectile.ProjectileType type;

	private Vector3 speed;

	private float distance;

	/// <summary>
	/// Cached in Start, so the collision callbacks return while it is still null; the first
	/// renderer's enabled flag is the spent marker.
	/// </summary>
	private MeshRenderer[] meshRenderers;

	private void Start()
	{
		this.meshRenderers = base.GetComponentsInChildren<MeshRenderer>();
		base.GetComponent<Rigidbody>().velocity = this.v0;
	}

	/// <summary>
	/// The contactPoint places the effects, echo and damage sphere, while position scales the
	/// camera shake by distance to the camera and is the point that knockback pushes away from.
	/// </summary>
	public static void Boom(Vector3 contactPoint, Vector3 position)
	{
		MasterManager.mainCameraControl.SetBuzz(0.2f * Utils.PowerFromDistanceToCam(30f, position), 2f);
		Utils.Instantiate(Resources.Load("Prefabs/Effects/Particles/Smoke/bombSmoke"), contactPoint, Quaternion.identity);
		Utils.Instantiate(Resources.Load("Prefabs/Effects/Particles/Explosion/explosionBurst"), contactPoint, Quaternion.identity);
		Utils.Instantiate(Resources.Load("Prefabs/Sounds/bombSound"), contactPoint, Quaternion.identity);
		GameObject gameObject = Utils.Instantiate(Resources.Load("Prefabs/Utils/SoundEcho"), contactPoint, Quaternion.identity) as GameObject;
		gameObject.GetComponent<SoundEcho>().radius = 50f;
		int mask = Utils.guardMask | Utils.playerMask | Utils.bossMask | Utils.projectileOnlyMask;
		// Each collider within 5 units is handled once; one with an Ia component takes the guard
		// branch and is never tested as player or breakable.
		foreach (Collider collider in Physics.OverlapSphere(contactPoint, 5f, mask))
		{
			if (collider.GetComponent<Ia>())
			{
				UnityEngine.Debug.Log("heard by " + collider.name);
				gameObject = collider.gameObject;
				gameObject.GetComponent<Ia>().SetDamage(5f, (gameObject.transform.position - position).normalized * 15f, -1, string.Empty);
			}
			else
			{
				GameObject player = Utils.GetPlayer(collider.gameObject);
				if (player)
				{
					// Unlike the other damage calls, which pass -1, the player receives the
					// current frame count as the fourth argument.
					player.GetComponent<MainCharacterControl>().Damage(1f, (player.transform.position - position).normalized * 15f, Time.frameCount, string.Empty);
				}
				else if (collider.tag == "Breakable")
				{
					collider.GetComponent<Breakable>().Damage(5f);
				}
				else if (collider.name == "damagebomb" && (gameObject = Utils.GetSpecificUpperTaggedObject(collider.gameObject, "Boss")))
				{
					gameObject.GetComponent<BossDamageable>().Damage(collider, collider.transform.position, Projectile.ProjectileType.Bomb);
				}
				else if (collider.name == "explosiveFlower")
				{
					collider.GetComponentInParent<BombFruit>().Explode();
				}
			}
		}
		// Bomb switches are found by tag and straight-line distance rather than the overlap
		// sphere, so they react within 5 units whatever their layer.
		foreach (GameObject switchObject in GameObject.FindGameObjectsWithTag("Switch"))
		{
			if (Vector3.Distance(contactPoint, switchObject.transform.position) < 5f)
			{
				BombSwitch bombSwitch = switchObject.GetComponent<BombSwitch>();
				if (bombSwitch != null)
				{
					bombSwitch.Switch();
				}
			}
		}
	}

	/// <summary>
	/// Resolves one hit in fixed stages: stop or bounce, switch and generator handling, surface or
	/// per-type impact, then bomb and fruit effects, so a bomb landing in water still explodes
	/// after its splash.
	/// </summary>
	private void CheckCollision(Vector3 point, Vector3 normal, Transform t)
	{
		UnityEngine.Debug.Log("Projectile collision on " + Utils.GetFullName(t.gameObject));
		Switch parentSwitch = t.GetComponentInParent<Switch>();
		// Every type except the magnetic arrow stops here, and a magnetic arrow stops only on a
		// magnetic switch; the stopped object is destroyed 10 seconds later.
		if (this.type != Projectile.ProjectileType.MagneticArrow || (parentSwitch != null && parentSwitch.triggerType == Switch.TriggerType.Magnetic))
		{
			foreach (MeshRenderer meshRenderer in this.meshRenderers)
			{
				meshRenderer.enabled = false;
			}
			foreach (ParticleSystem particleSystem in base.GetComponentsInChildren<ParticleSystem>())
			{
				particleSystem.enableEmission = false;
			}
			foreach (Collider collider in base.GetComponentsInChildren<Collider>())
			{
				collider.enabled = false;
			}
			base.GetComponent<Rigidbody>().velocity = Vector3.zero;
			UnityEngine.Object.DestroyObject(base.gameObject, 10f);
		}
		else if (Utils.GetGuard(t.gameObject) == null)
		{
			// A magnetic arrow bounces off anything that is not a guard and turns to face its new
			// heading; on a guard it flies on unchanged.
			base.GetComponent<Rigidbody>().velocity = Vector3.Reflect(base.GetComponent<Rigidbody>().velocity, normal);
			this.v0 = Vector3.Reflect(this.v0, normal);
			base.transform.rotation = Quaternion.LookRotation(base.GetComponent<Rigidbody>().velocity);
		}
		CoconutGenerator coconutGenerator = t.GetComponentInParent<CoconutGenerator>();
		if (parentSwitch != null)
		{
			UnityEngine.Debug.Log("!Switch!");
			// Normal and lever-arm switches need an empty key and a switchable state and ignore
			// magnetic arrows; magnetic switches respond only to magnetic arrows.
			if (parentSwitch.triggerType == Switch.TriggerType.Normal || parentSwitch.triggerType == Switch.TriggerType.LeverArm)
			{
				if (parentSwitch.key == string.Empty && this.type != Projectile.ProjectileType.MagneticArrow && parentSwitch.IsSwitchable())
				{
					parentSwitch.Switch();
				}
			}
			if (parentSwitch.triggerType == Switch.TriggerType.Magnetic && this.type == Projectile.ProjectileType.MagneticArrow)
			{
				UnityEngine.Debug.Log("Arrow Switch!");
				parentSwitch.Switch();
			}
		}
		else
		{
			// Checked only when no Switch parent exists: a weight switch takes one unit from
			// arrows only, and a coconut generator is damaged by any type but the magnetic arrow.
			WeightSwitch weightSwitch = t.GetComponentInParent<WeightSwitch>();
			if (weightSwitch != null)
			{
				UnityEngine.Debug.Log("!Switch!");
				if (this.type == Projectile.ProjectileType.Arrow)
				{
					UnityEngine.Debug.Log("Arrow Weight Switch!");
					weightSwitch.Trigger(1);
				}
			}
			else if (coconutGenerator != null && this.type != Projectile.ProjectileType.MagneticArrow)
			{
				coconutGenerator.Damage();
			}
		}
		// Water takes precedence over the per-type branches below, so stones and arrows landing in
		// water splash but deal no damage.
		if (t.CompareTag("Water"))
		{
			Utils.Instantiate(Resources.Load("Prefabs/Effects/waterRipples"), point, Quaternion.identity);
			Utils.Instantiate(Resources.Load("Prefabs/Effects/waterSplash"), point, Quaternion.Euler(0f, Random.Range(0, 360), 0f));
			if (this.type == Projectile.ProjectileType.Bomb)
			{
				Utils.Instantiate("Prefabs/Effects/Particles/Water/hugeWaterSplashDroplets", point, Quaternion.identity);
			}
			else
			{
				Utils.Instantiate(Resources.Load("Prefabs/Utils/lightWaterSplashSound"), point, Quaternion.identity);
			}
			GameObject gameObject = Utils.Instantiate(Resources.Load("Prefabs/Utils/SoundEcho"), point, Quaternion.identity) as GameObject;
			if (this.type == Projectile.ProjectileType.Stone)
			{
				gameObject.GetComponent<SoundEcho>().radius = 25f;
			}
			else if (this.type == Projectile.ProjectileType.Arrow)
			{
				gameObject.GetComponent<SoundEcho>().radius = 10f;
			}
		}
		else if (this.type == Projectile.ProjectileType.Stone)
		{
			Utils.Instantiate(Resources.Load("Prefabs/Effects/Particles/slingStoneBreak"), point, Quaternion.identity);
			GameObject gameObject = Utils.Instantiate(Resources.Load("Prefabs/Utils/SoundEcho"), point, Quaternion.identity) as GameObject;
			gameObject.GetComponent<SoundEcho>().radius = 25f;
			// A stone knocks a guard back with zero damage, deals 1 to breakables and sets off
			// explosive flowers.
			if (gameObject = Utils.GetGuard(t.gameObject))
			{
				gameObject.GetComponent<Ia>().SetDamage(0f, this.v0.normalized * 3f, -1, string.Empty);
			}
			else if (t.CompareTag("Breakable"))
			{
				t.GetComponent<Breakable>().Damage(1f);
			}
			else if (t.name == "explosiveFlower")
			{
				t.GetComponentInParent<BombFruit>().Explode();
			}
		}
		else if (this.type == Projectile.ProjectileType.Arrow)
		{
			Utils.Instantiate(Resources.Load("Prefabs/Effects/Particles/Smoke/zenSmoke"), point, Quaternion.identity);
			Utils.Instantiate(Resources.Load("Prefabs/Utils/punchSound"), point, Quaternion.identity);
			GameObject gameObject = Utils.Instantiate(Resources.Load("Prefabs/Utils/SoundEcho"), point, Quaternion.identity) as GameObject;
			gameObject.GetComponent<SoundEcho>().radius = 10f;
			// Arrows deal 1 to the player, 5 to guards and 4 to breakables, with knockback 7 along
			// the launch direction.
			if (gameObject = Utils.GetPlayer(t.gameObject))
			{
				gameObject.GetComponent<MainCharacterControl>().Damage(1f, this.v0.normalized * 7f, -1, string.Empty);
			}
			else if (gameObject = Utils.GetGuard(t.gameObject))
			{
				gameObject.GetComponent<Ia>().SetDamage(5f, this.v0.normalized * 7f, -1, string.Empty);
			}
			else if (t.CompareTag("Breakable"))
			{
				t.GetComponent<Breakable>().Damage(4f);
			}
			else if (t.name == "explosiveFlower")
			{
				t.GetComponentInParent<BombFruit>().Explode();
			}
		}
		else if (this.type == Projectile.ProjectileType.MagneticArrow)
		{
			GameObject gameObject;
			if (gameObject = Utils.GetPlayer(t.gameObject))
			{
				gameObject.GetComponent<MainCharacterControl>().Damage(1f, this.v0.normalized * 7f, -1, "magneticArrow");
			}
			else if (gameObject = Utils.GetGuard(t.gameObject))
			{
				gameObject.GetComponent<Ia>().SetDamage(5f, this.v0.normalized * 7f, -1, "magneticArrow");
			}
		}
		if (this.type == Projectile.ProjectileType.Bomb)
		{
			Projectile.Boom(point, base.transform.position);
		}
		else if (this.type == Projectile.ProjectileType.Fruit)
		{
			Utils.Instantiate(Resources.Load("Prefabs/Effects/Particles/Smoke/bombSmoke"), point, Quaternion.identity);
			GameObject gameObject = Utils.Instantiate(Resources.Load("Prefabs/Utils/SoundEcho"), point, Quaternion.identity) as GameObject;
			gameObject.GetComponent<SoundEcho>().radius = 10f;
			GameObject animal = Utils.GetSpecificUpperTaggedObject(t.gameObject, "Animal");
			if (animal != null)
			{
				animal.GetComponent<IllAnimal>().SetCured();
				int reward = animal.GetComponent<IllAnimal>().reward;
				SaveData.hero.money += reward;
				// Format "#" prints no digits for zero: a reward of 20 shows the money line plus "
				// +20", 0 a bare space, and -5 " -5".
				NotificationManager.Get().AddNotif(MasterManager.Get().globalLocalization.GetLine("money") + ((reward <= 0) ? " " : " +") + reward.ToString("#"));
			}
			else if (gameObject = Utils.GetSpecificUpperTaggedObject(t.gameObject, "Boss"))
			{
				gameObject.GetComponent<BossDamageable>().Damage(t.GetComponent<Collider>(), point, Projectile.ProjectileType.Fruit);
			}
		}
	}

	/// <summary>
	/// Stores the velocity before making the rigidbody kinematic; Unpause clears kinematic first,
	/// then restores that velocity.
	/// </summary>
	protected override void Pause()
	{
		this.beforePauseVelocity = base.GetComponent<Rigidbody>().velocity;
		base.GetComponent<Rigidbody>().isKinematic = true;
	}

	protected override void Unpause()
	{
		base.GetComponent<Rigidbody>().isKinematic = false;
		base.GetComponent<Rigidbody>().velocity = this.beforePauseVelocity;
	}

	private void FixedUpdate()
	{
		this.CheckPause(MasterManager.playerPause());
		if (MasterManager.playerPause())
		{
			return;
		}
		if (this.type == Projectile.ProjectileType.PhysicsOnly)
		{
			return;
		}
		// With |v0| = 30 and a 0.02 step, step is 0.6; the ray starts 0.2 behind and is 2 * 0.6 +
		// 0.2 = 1.4 long, reaching two steps ahead.
		float step = this.v0.magnitude * Time.deltaTime;
		LayerMask layerMask = Utils.projectileTargetMask;
		if (this.origin != null && Utils.GetGuard(this.origin))
		{
			layerMask = Utils.projectileTargetFromGuardMask;
		}
		UnityEngine.Debug.DrawRay(base.transform.position - this.v0.normalized * 0.2f, this.v0.normalized * (2f * step + 0.2f), Color.red);
		RaycastHit hit;
		if (this.meshRenderers[0].enabled && Physics.Raycast(base.transform.position - this.v0.normalized * 0.2f, this.v0, out hit, 2f * step + 0.2f, layerMask) && (this.origin == null || !hit.transform.IsChildOf(this.origin.GetComponent<Collider>().transform)))
		{
			UnityEngine.Debug.Log("From Raycast ");
			this.CheckCollision(hit.point, hit.normal, hit.collider.transform);
		}
		if (this.meshRenderers[0].enabled)
		{
			// A magnetic arrow vanishes once it has travelled past range, leaving an untagged echo
			// of radius 10.
			if (this.type == Projectile.ProjectileType.MagneticArrow)
			{
				this.distance += base.GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime;
				if (this.distance > this.range)
				{
					foreach (MeshRenderer meshRenderer in this.meshRenderers)
					{
						meshRenderer.enabled = false;
					}
					foreach (ParticleSystem particleSystem in base.GetComponentsInChildren<ParticleSystem>())
					{
						particleSystem.enableEmission = false;
					}
					UnityEngine.Object.DestroyObject(base.gameObject, 10f);
					GameObject gameObject = Utils.Instantiate(Resources.Load("Prefabs/Utils/SoundEcho"), base.transform.position, Quaternion.identity) as GameObject;
					gameObject.GetComponent<SoundEcho>().radius = 10f;
					gameObject.tag = "Untagged";
				}
			}
			else
			{
				// Extra gravity fades in over 20 units past range: range 30 and distance 40 give
				// (40 - 30) / 20 = 0.5, below range 0, from range + 20 on 1.
				float gravityRampDistance = 20f;
				base.GetComponent<Rigidbody>().AddForce(Physics.gravity * Mathf.Clamp((this.distance - this.range) / gravityRampDistance, 0f, 1f));
				this.distance += base.GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Trigger hits use the general target mask even for guard-fired projectiles, with the
	/// projectile's position as the point and its backward direction as the normal.
	/// </summary>
	private void OnTriggerEnter(Collider c)
	{
		if (this.meshRenderers == null || this.type == Projectile.ProjectileType.MagneticArrow || this.type == Projectile.ProjectileType.PhysicsOnly)
		{
			return;
		}
		int layerBit = 1 << c.gameObject.layer;
		if ((layerBit & Utils.projectileTargetMask) != 0 && this.meshRenderers[0].enabled && (this.origin == null || !c.transform.IsChildOf(this.origin.transform)))
		{
			UnityEngine.Debug.Log("From trigger");
			this.CheckCollision(base.transform.position, -base.transform.forward, c.transform);
		}
	}

	/// <summary>
	/// Any solid collision except with a coconut generator hides the renderers, ending ray and
	/// trigger checks, and destroys the object after 0.2 seconds.
	/// </summary>
	private void OnCollisionEnter(Collision c)
	{
		if (this.meshRenderers == null || c.collider.GetComponentInParent<CoconutGenerator>() != null)
		{
			return;
		}
		foreach (MeshRenderer meshRenderer in this.meshRenderers)
		{
			if (meshRenderer != null)
			{
				meshRenderer.enabled = false;
			}
		}
		UnityEngine.Object.Destroy(base.gameObject, 0.2f);
	}
}
