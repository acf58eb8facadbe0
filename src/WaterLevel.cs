using UnityEngine;
using System.Collections;

public class WaterLevel : Mechanics {
	
	private float yGoal;
	
	protected override void CheckInputs () {
		// Always powered, whatever its inputs.
		isPowered = 1;
	}
	
	protected override void UpdateInternState (int triggerValue) {
		// State is an index into inputs, not on/off; with no inputs it stays 0 and later lookups
		// of inputs[0] fail.
		state = 0;
		//search the highest input
		for(int i = 0; i < inputs.Count; i++){
			// Ties go to the later input, so the last of equally high inputs is chosen.
			if(inputs[i].transform.position.y >= inputs[state].transform.position.y){
				state = i;
			}
		}
		//search the lowest input on state 0
		for(int i = 0; i < inputs.Count; i++){
			// Any input in state 0 lower than the current pick wins, so the water settles at the
			// lowest open input.
			if(inputs[i].GetComponent<Mechanics>().state == 0){
				if(inputs[i].transform.position.y < inputs[state].transform.position.y){
					state = i;
				}
			}
		}
	}
	
	protected override void ManageAnimations (string origin) {
		if(origin == "player"){
			StartCoroutine(AnimationCoroutine());
		} else {
			// Changes not caused by the player snap straight to the target height.
			transform.position += Vector3.up * (inputs[state].transform.position.y - transform.position.y);
		}
	}
	
	IEnumerator AnimationCoroutine () {
		float diff = Mathf.Abs((transform.position - inputs[state].transform.position).y);
		// Differences of 0.05 or less are treated as already at level, with no cutscene.
		if(diff > 0.05f){
			if(GetCamera()){
				// Registers the animation in the cutscene manager
				MasterManager.cutSceneManager.RegisterAnim(Utils.GetFullName(gameObject));
				
				// Moves the cutscene camera to the position and rotation of the in-game camera
				GameObject cutSceneCamera = MasterManager.cutSceneManager.GetCutsceneCamera(Utils.GetFullName(gameObject));
				Utils.MoveAtCameraFrame(cutSceneCamera, GetCamera().transform);
				
				MasterManager.playerControl.SetCutSceneStartState();
				
				// Waits for the player dialog to be remove from the screen and the transition to be done
				yield return new WaitForSeconds(1);
			}
			
			while(Mathf.Abs((transform.position - inputs[state].transform.position).y)>0.05f){
				transform.position = new Vector3(
						transform.position.x, 
						Mathf.MoveTowards(transform.position.y, inputs[state].transform.position.y, 2f * Time.deltaTime),
						transform.position.z
				);
				yield return null;
			}
			
			
			if(GetCamera()){
				yield return new WaitForSeconds(1);
				MasterManager.cutSceneManager.RemoveAnim(Utils.GetFullName(gameObject));
				MasterManager.cutSceneManager.RemoveCutsceneCamera(Utils.GetFullName(gameObject));
			}
		}
	}
	
	protected override void OnEnable () {
		base.OnEnable();
	}
}
