using UnityEngine;

public class MouseCameraControl : MonoBehaviour {
	private Vector3 buzzOffset;
	private float buzzStrength;
	private float buzzTime;

	public void InitPosition () {
		Transform player = GameObject.FindGameObjectWithTag("Player").transform;
		transform.position = player.position - player.forward * 4f + Vector3.up * 2f;
		transform.rotation = Quaternion.LookRotation(player.position - transform.position);
	}

	public void SetBuzz (float strength, float duration) {
		buzzStrength = strength;
		buzzTime = duration;
	}

	void Update () {
		transform.position -= buzzOffset;
		buzzOffset = Vector3.zero;
		buzzTime -= Time.deltaTime;
		if(buzzTime <= 0) return;
		buzzOffset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * buzzStrength;
		transform.position += buzzOffset;
	}
}
