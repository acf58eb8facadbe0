/*
 * Shows the tutoKey help while the hero collider is inside, only when inventoryKey is empty or
 * held in the saved inventory.
 */
using UnityEngine;

public class TutoZone : MonoBehaviour
{
	public string tutoKey = string.Empty;
	public string inventoryKey = string.Empty;
	
	private void OnTriggerEnter(Collider other)
	{
		if (Utils.GetPlayer(other.gameObject) && other.name == "heroCollider" && (this.inventoryKey == string.Empty || SaveData.inventory.ContainsKey(this.inventoryKey)))
		{
			Debug.Log(Time.time + " tutoZone Enter " + Utils.GetFullName(other.gameObject));
			NotificationManager.Get().SetHelp(this.tutoKey);
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		// The same condition is checked on exit, so help is cleared only if it still holds when
		// the hero leaves.
		if (Utils.GetPlayer(other.gameObject) && other.name == "heroCollider" && (this.inventoryKey == string.Empty || SaveData.inventory.ContainsKey(this.inventoryKey)))
		{
			Debug.Log(Time.time + " tutoZone Exit " + Utils.GetFullName(other.gameObject));
			NotificationManager.Get().ClearHelp();
		}
	}
}
