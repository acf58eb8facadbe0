using UnityEngine;
using System.Collections;

public class WaterSink : Mechanics {
	private Animation anim;

	void Awake () {
		anim = GetComponentInChildren<Animation>();
	}
	
	protected override void UpdateInternState (int triggerValue) {
		// Mirrors power: powered means state 1.
		state = isPowered;
	}
	
	protected override void ManageAnimations (string origin) {
		StartCoroutine(WaterSinkSwitch(origin));
	}
	
	IEnumerator WaterSinkSwitch(string origin){
		bool showSink = true;
		// don't show the sink if you don't see it from above
		if(outputs[0].transform.position.y > transform.position.y + 0.05f){
			showSink = false;
		}
		if(origin == "player"){
			
			// Registers the animation in the cutscene manager
			MasterManager.cutSceneManager.RegisterAnim(Utils.GetFullName(gameObject));
			
			// Moves the cutscene camera to the position and rotation of the in-game camera
			if(showSink && GetCamera()){
				GameObject cutSceneCamera = MasterManager.cutSceneManager.GetCutsceneCamera(Utils.GetFullName(gameObject));
				Utils.MoveAtCameraFrame(cutSceneCamera, GetCamera().transform);
			}
		}
			
		// Waits for the player dialog to be remove from the screen and the transition to be done
		yield return new WaitForSeconds(0.5f);
		// State 1 plays the open clip backwards from its end, state 0 forwards from its start, at
		// half speed.
		if (state == 1) {
			anim["waterSink_001_open"].normalizedTime = 1f;
			anim["waterSink_001_open"].speed = -0.5f;	
		} else {
			anim["waterSink_001_open"].normalizedTime = 0f;
			anim["waterSink_001_open"].speed = 0.5f;
		}
		anim.Play("waterSink_001_open");
		yield return new WaitForSeconds(2f);
		
		MasterManager.cutSceneManager.RemoveAnim(Utils.GetFullName(gameObject));
		MasterManager.cutSceneManager.RemoveCutsceneCamera(Utils.GetFullName(gameObject));		
	}
}
