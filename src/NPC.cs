/*
 * ReInitOrientation saves the current rotation as the orientation.
 */
using UnityEngine;

public class NPC : MonoBehaviour {
	public Quaternion orientation;

	public void ReInitOrientation () {
		orientation = transform.rotation;
	}
}
