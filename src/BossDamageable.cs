/*
 * Each Damage call lowers life by one, whatever collider, point or projectile type it gets.
 */
using UnityEngine;

public class BossDamageable : MonoBehaviour {
	public float life = 10;

	public void Damage (Collider c, Vector3 point, Projectile.ProjectileType type) {
		life -= 1;
	}
}
