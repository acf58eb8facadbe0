using UnityEngine;
using System.Collections;

public static class Utils {
	// Layers: 0 default, 4 water, 8 player, 9 guard, 10 boss, 11 projectile only, 12 overlay.
	public static LayerMask playerMask = 1 << 8;
	public static LayerMask guardMask = 1 << 9;
	public static LayerMask bossMask = 1 << 10;
	public static LayerMask projectileOnlyMask = 1 << 11;
	public static LayerMask projectileTargetMask = 1 << 0 | 1 << 4 | 1 << 8 | 1 << 9 | 1 << 10 | 1 << 11;
	public static LayerMask projectileTargetFromGuardMask = 1 << 0 | 1 << 4 | 1 << 8 | 1 << 10 | 1 << 11;
	public static LayerMask utilsSafePlaceMask = 1 << 0;
	public static LayerMask tutorialSeeMask = 1 << 0 | 1 << 9;
	public static LayerMask mapCullMask = 1 << 0 | 1 << 4;
	public static int overlayLayerNumber = 12;

	// The object itself or its first parent that passes the test, else null.
	private static GameObject GetUpper (GameObject go, System.Predicate<Transform> test) {
		for(Transform t = go.transform; t != null; t = t.parent){
			if(test(t)) return t.gameObject;
		}
		return null;
	}

	public static GameObject GetGuard (GameObject go) {
		return GetUpper(go, t => t.GetComponent<Ia>() != null);
	}

	public static GameObject GetPlayer (GameObject go) {
		return GetUpper(go, t => t.CompareTag("Player"));
	}

	public static GameObject GetSpecificUpperTaggedObject (GameObject go, string tag) {
		return GetUpper(go, t => t.CompareTag(tag));
	}

	public static GameObject GetTopParent (GameObject go) {
		return go.transform.root.gameObject;
	}

	// The path from the root, "a/b/c".
	public static string GetFullName (GameObject go) {
		string fullName = go.name;
		for(Transform t = go.transform.parent; t != null; t = t.parent){
			fullName = t.name + "/" + fullName;
		}
		return fullName;
	}

	public static string GetCurrentLevel () {
		return Application.loadedLevelName;
	}

	// A level asks for a map by holding a child named needsMap under its root.
	public static bool CurrentLevelNeedsMap () {
		return GameObject.Find(GetCurrentLevel() + "/needsMap") != null;
	}

	// The tagged manager, or a new one from its prefab, as StoryManager.Get() does.
	public static T GetManager<T> (string tag, string prefab) where T : Component {
		GameObject manager = GameObject.FindGameObjectWithTag(tag);
		if(manager == null)
			manager = (GameObject)Object.Instantiate(Resources.Load(prefab));
		return manager.GetComponent<T>();
	}

	public static GameObject GetMainCamera () {
		return GameObject.FindGameObjectWithTag("MainCamera");
	}

	// 1 at the camera, falling to 0 at distance and beyond.
	public static float PowerFromDistanceToCam (float distance, Vector3 position) {
		return Mathf.Clamp01(1f - Vector3.Distance(MasterManager.mainCamera.transform.position, position) / distance);
	}

	// Null when there is nothing to instantiate (a missing resource).
	public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
		return original == null ? null : Object.Instantiate(original, position, rotation);
	}

	public static GameObject Instantiate (string path, Vector3 position, Quaternion rotation) {
		return Instantiate(Resources.Load(path), position, rotation) as GameObject;
	}

	public static IEnumerator BackUp () {
		System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
		PlayerPrefs.SetString("Save", System.Text.Json.JsonSerializer.Serialize(
			new { SaveData.story, SaveData.dialogs, SaveData.inventory, SaveData.hero }, options));
		PlayerPrefs.Save();
		yield return null;
	}

	public static void MoveAtFrame (GameObject go, string path) {
		MoveAtCameraFrame(go, GameObject.Find(path).transform);
	}

	public static void MoveAtCameraFrame (GameObject go, Transform frame) {
		go.transform.position = frame.position;
		go.transform.rotation = frame.rotation;
	}

	// Target within half the field of view and no mask collider before it (its own colliders count as seen).
	public static bool CameraSees (GameObject camera, Transform target, LayerMask mask) {
		Transform eye = camera.transform;
		Vector3 direction = target.position - eye.position;
		if(Vector3.Angle(eye.forward, direction) > camera.GetComponentInChildren<Camera>().fieldOfView / 2f){
			return false;
		}
		RaycastHit hit;
		return !Physics.Raycast(eye.position, direction, out hit, direction.magnitude - 0.01f, mask) || hit.transform.IsChildOf(target);
	}

	// A sphere of radius cast along direction, by a ray reaching radius further; realPosition is the
	// sphere's centre when it touches.
	public static bool RaySphereCast (Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, out Vector3 realPosition, float distance, LayerMask mask) {
		bool touched = Physics.Raycast(origin, direction, out hit, distance + radius, mask);
		realPosition = touched ? hit.point - direction.normalized * radius : origin + direction.normalized * distance;
		return touched;
	}
}
