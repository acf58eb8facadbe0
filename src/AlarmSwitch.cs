/*
 * Keeps a list of guard components whose colliders are inside this trigger and sets state 0 while
 * any of them is alerted, 1 otherwise. The mesh under the first entry of gameObjects is tinted to
 * match, and Update calls the inherited Switch every frame.
 */
using UnityEngine;
using System.Collections.Generic;
public class AlarmSwitch : Mechanics {
	private MeshRenderer renderer;
	private List<Ia> guards = new List<Ia>();
	
	protected override void  UpdateInternState (int triggerValue){
		if(AreThereAlertedEnemies()){
			state = 0;
		}else{
			state = 1;
		}
	}
	
	protected override void ManageAnimations (string origin) {
		
		// Red for state 0, green for state 1, both at alpha 0.25.
		Color newColor = new Color(0.75f, 0.25f, 0.25f, 0.25f);
		if(state == 1){
			newColor = new Color(0.25f, 0.75f, 0.25f, 0.25f);
		}
		if(renderer != null){
			renderer.material.color = newColor;
		}
	}
	
	bool AreThereAlertedEnemies(){
		for(int i=0; i< guards.Count; i++){
			if(guards[i].IsAlerted()){
				return true;
			}
		}
		return false;
	}
	
	void Update (){
		Switch();
	}
	
	void OnTriggerEnter(Collider c){
		GameObject guardObj = Utils.GetGuard(c.gameObject);
		if (guardObj != null){
			guards.Add(guardObj.GetComponent<Ia>());
		}
	}
	
	void OnTriggerExit(Collider c){ 
		GameObject guardObj = Utils.GetGuard(c.gameObject);
		if (guardObj != null){
			// Each Remove drops one entry, so exits pair with earlier enters.
			guards.Remove(guardObj.GetComponent<Ia>());
		}
	}
	
	void Start(){
		if(gameObjects.Count > 0){
			renderer = gameObjects[0].GetComponentInChildren<MeshRenderer>();
		}
	}
}
