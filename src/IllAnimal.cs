/*
 * SetCured sets the cured flag; reward is only held here.
 */
using UnityEngine;

public class IllAnimal : MonoBehaviour {
	public int reward;
	public bool cured;

	public void SetCured () {
		cured = true;
	}
}
