/*
 * Marks its object in Awake to survive non-additive level loads.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {
	void Awake () {
		Object.DontDestroyOnLoad(gameObject);
	}
}
