/*
 * Each Damage call spawns a coconut prefab one unit below this object.
 */
using UnityEngine;

public class CoconutGenerator : MonoBehaviour {
	public void Damage () {
		Utils.Instantiate("Prefabs/Items/coconut", transform.position + Vector3.down, Quaternion.identity);
	}
}
