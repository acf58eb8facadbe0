using UnityEngine;

public class BombFruit : MonoBehaviour {
	private bool exploded;

	// Boom's overlap finds this flower again, hence the guard.
	public void Explode () {
		if(exploded) return;
		exploded = true;
		Projectile.Boom(transform.position, transform.position);
		Destroy(gameObject);
	}
}
