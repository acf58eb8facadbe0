/*
 * Damage subtracts from life and destroys the object once life is zero or below.
 */
using UnityEngine;

public class Breakable : MonoBehaviour {
	public float life = 1;

	public void Damage (float damage) {
		life -= damage;
		if(life <= 0){
			Destroy(gameObject);
		}
	}
}
