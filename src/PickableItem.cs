/*
 * When any object under the hero enters its trigger, counts the item in the inventory, marks it
 * taken in story under its full path, may start a dialog, hands its mesh to a taken-item prefab at
 * the hero and destroys itself. OnEnable destroys an item whose key is already marked.
 */
using UnityEngine;

public class PickableItem : MonoBehaviour {
	public string itemKey = string.Empty;
	public string dialogKey = string.Empty;
	public float scaleTaken = 1;
	public bool registerDestruction = true;
	private bool taken;

	void OnEnable () {
		if(registerDestruction && SaveData.story.ContainsKey(Utils.GetFullName(gameObject) + "Taken")){
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter (Collider c) {
		GameObject player = Utils.GetPlayer(c.gameObject);
		// Destroy waits for the frame's end, so taken stops a second trigger from counting the
		// item twice.
		if(taken || !player) return;
		taken = true;
		if(!SaveData.inventory.ContainsKey(itemKey)){
			SaveData.inventory[itemKey] = 0;
		}
		SaveData.inventory[itemKey]++;
		if(registerDestruction){
			SaveData.story[Utils.GetFullName(gameObject) + "Taken"] = "Taken";
		}
		if(dialogKey != string.Empty){
			MasterManager.dialogPlayer.Play(dialogKey);
		}
		// SetMesh and SetSkinnedMesh move the mesh child under the taken item, so it outlives this object.
		TakenItem takenItem = Utils.Instantiate("Prefabs/Utils/takenItem", player.transform.position, Quaternion.identity).GetComponent<TakenItem>();
		SkinnedMeshRenderer skinned = GetComponentInChildren<SkinnedMeshRenderer>();
		if(skinned != null){
			takenItem.SetSkinnedMesh(skinned.gameObject, scaleTaken, dialogKey);
		}else{
			takenItem.SetMesh(GetComponentInChildren<MeshRenderer>().gameObject, scaleTaken, dialogKey);
		}
		Destroy(gameObject);
	}
}
