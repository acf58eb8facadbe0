/*
 * Looking at this object plays the dialog named textName. If there is none, it spawns the named
 * item prefab at the player once, provided any prerequisite dialog has been seen. The spawn is
 * recorded in SaveData.story so OnEnable clears spawnName on later loads, and every other case
 * plays "nothingInHere".
 */
using UnityEngine;

public class Text : MonoBehaviour {
	public string textName = string.Empty;
	public string spawnName = string.Empty;
	public string prerequisiteDialogKey = string.Empty;
	private GameObject player;
	
	public bool IsReadable () {
		return textName!=string.Empty;
	}
	
	public void Look () {
		if(textName != string.Empty){
			MasterManager.dialogPlayer.Play(textName);
		}else{
			if(spawnName != string.Empty && (prerequisiteDialogKey == string.Empty || SaveData.dialogs.ContainsKey(prerequisiteDialogKey))) {
				GameObject newItem = Utils.Instantiate("Prefabs/Items/" + spawnName, MasterManager.player.transform.position, Quaternion.identity);
				if(newItem) {
					newItem.GetComponent<PickableItem>().registerDestruction = false;
					newItem.GetComponentInChildren<MeshRenderer>().enabled = false;
					
					// Clearing this makes later looks fall through to "nothingInHere".
					spawnName = string.Empty;

					SaveData.story[Utils.GetFullName(gameObject) + "Looked"] = "Looked";
				} else {
					MasterManager.dialogPlayer.Play("nothingInHere");
				}
			} else {
				MasterManager.dialogPlayer.Play("nothingInHere");
			}
		}
	}
	
	void OnEnable () {
		// Checks the same full-name plus "Looked" key written when the item spawned.
		if(SaveData.story.ContainsKey(Utils.GetFullName(gameObject) + "Looked")){
			spawnName = string.Empty;
		}
	}
}
