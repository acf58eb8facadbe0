using UnityEngine;

public class MainCharacterControl : MonoBehaviour {
	public bool enableMove = true;
	public bool enableJump = true;
	public bool enableAct = true;
	public float speed = 4f;
	private int lastDamageFrame = -1;

	void Update () {
		if(!enableMove || MasterManager.playerPause()) return;
		Rigidbody body = GetComponent<Rigidbody>();
		body.velocity = new Vector3(Input.GetAxis("Horizontal") * speed, body.velocity.y, Input.GetAxis("Vertical") * speed);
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
