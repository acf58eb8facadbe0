using UnityEngine;

public static class TeleportUtils {
	// 1 away from the map teleports, fading to 0 within 10 units of the nearest one.
	public static float GetMapFadeFactor (Vector3 position) {
		float factor = 1f;
		foreach(GameObject teleport in GameObject.FindGameObjectsWithTag("Teleport")){
			factor = Mathf.Min(factor, Mathf.Clamp01(Vector3.Distance(position, teleport.transform.position) / 10f));
		}
		return factor;
	}
}
