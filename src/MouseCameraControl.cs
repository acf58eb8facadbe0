/*
 * Holds the camera at an offset from the hero that the mouse turns, and shakes it while a buzz
 * lasts. Update first takes back the last frame's shake, then follows the hero unless paused, then
 * adds a fresh one, so shakes never add up in the position.
 */
using UnityEngine;

public class MouseCameraControl : MonoBehaviour {
	private Vector3 buzzOffset;
	private float buzzStrength;
	private float buzzTime;
	private Vector3 offset;

	public void InitPosition () {
		Transform player = GameObject.FindGameObjectWithTag("Player").transform;
		// 2 up and 4 behind the hero's facing; the camera looks back along it at the hero.
		offset = Vector3.up * 2f - player.forward * 4f;
		transform.position = player.position + offset;
		transform.rotation = Quaternion.LookRotation(-offset);
	}

	public void SetBuzz (float strength, float duration) {
		buzzStrength = strength;
		buzzTime = duration;
	}

	// Behind the hero at the offset InitPosition gives, turned around it by the mouse, always looking at it.
	void Follow (Transform player) {
		if(offset == Vector3.zero) InitPosition();
		offset = Quaternion.AngleAxis(Input.GetAxis("Mouse X") * 5f, Vector3.up) * offset;
		Vector3 pitched = Quaternion.AngleAxis(Input.GetAxis("Mouse Y") * 5f, Vector3.Cross(Vector3.up, offset)) * offset;
		// The camera never goes over or under the hero.
		float fromUp = Vector3.Angle(pitched, Vector3.up);
		// Near straight up or down only the pitch is dropped; the yaw above still applies.
		if(fromUp > 10f && fromUp < 170f){
			offset = pitched;
		}
		transform.position = player.position + offset;
		transform.rotation = Quaternion.LookRotation(-offset);
	}

	void Update () {
		transform.position -= buzzOffset;
		buzzOffset = Vector3.zero;
		if(!MasterManager.playerPause() && MasterManager.player != null){
			Follow(MasterManager.player.transform);
		}
		buzzTime -= Time.deltaTime;
		if(buzzTime <= 0) return;
		buzzOffset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * buzzStrength;
		transform.position += buzzOffset;
	}
}
