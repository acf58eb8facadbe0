using UnityEngine;

public class MainCharacterControl : MonoBehaviour {
	public bool enableMove = true;
	public bool enableJump = true;
	public bool enableAct = true;
	public float speed = 4f;
	public float actDistance = 2f;
	public Projectile.ProjectileType weapon = Projectile.ProjectileType.Stone;
	public float projectileSpeed = 20f;
	public float projectileRange = 30f;
	private int lastDamageFrame = -1;
	private bool paused;

	void Update () {
		// The press that ends a dialog must not act again in the same frame.
		bool wasPaused = paused;
		paused = MasterManager.playerPause();
		if(paused) return;
		if(enableAct && !wasPaused && Input.GetButtonDown("Act")) Act();
		if(Input.GetButtonDown("Fire1")) Fire();
		if(!enableMove) return;
		Rigidbody body = GetComponent<Rigidbody>();
		body.velocity = new Vector3(Input.GetAxis("Horizontal") * speed, body.velocity.y, Input.GetAxis("Vertical") * speed);
	}

	// The nearest actionnable mechanism or text within reach: a mechanism is switched, a text looked at.
	void Act () {
		Component nearest = null;
		float nearestDistance = 0f;
		foreach(Collider c in Physics.OverlapSphere(transform.position, actDistance, Physics.AllLayers)){
			Mechanics mechanism = c.GetComponentInParent<Mechanics>();
			Component thing = mechanism != null && mechanism.IsActionnable() ? mechanism : c.GetComponentInParent<Text>();
			float distance = Vector3.Distance(transform.position, c.bounds.center);
			if(thing != null && (nearest == null || distance < nearestDistance)){
				nearest = thing;
				nearestDistance = distance;
			}
		}
		if(nearest is Mechanics){
			((Mechanics)nearest).Switch();
		}else if(nearest != null){
			((Text)nearest).Look();
		}
	}

	// The shot starts just in front of the hero and flies where the main camera looks.
	void Fire () {
		GameObject shot = Utils.Instantiate("Prefabs/Projectiles/projectile", transform.position + Vector3.up + transform.forward * 0.5f, Quaternion.identity);
		Projectile projectile = shot.GetComponent<Projectile>();
		projectile.type = weapon;
		projectile.v0 = Camera.main.transform.forward * projectileSpeed;
		projectile.range = projectileRange;
		projectile.origin = GetComponentInChildren<Collider>().gameObject;
	}

	// Explosions may reach several colliders of the hero in one frame: a frame number counts once, -1 always.
	public void Damage (float damage, Vector3 force, int frame, string origin) {
		if(frame != -1 && frame == lastDamageFrame) return;
		lastDamageFrame = frame;
		SaveData.hero.life -= damage;
		GetComponent<Rigidbody>().velocity += force;
	}

	public float GetLife () {
		return SaveData.hero.life;
	}

	public void SetCutSceneStartState () {
		GetComponent<Rigidbody>().velocity = Vector3.zero;
	}
}
