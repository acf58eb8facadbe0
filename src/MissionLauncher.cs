/*
 * Enables the mission named by missionKey when the player enters this trigger, then destroys
 * itself.
 */
using UnityEngine;

public class MissionLauncher : MonoBehaviour
{
	public string missionKey = string.Empty;

	void
	Start ()
	{
	
	}
	
	void
	Update ()
	{
	
	}

	void
	OnTriggerEnter(Collider other)
	{
		if (Utils.GetPlayer (other.gameObject))
		{
			SaveData.hero.EnableMission (missionKey);
			Destroy (gameObject);
		}
	}
}
