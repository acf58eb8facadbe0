using UnityEngine;
using System.Collections;

public class WoodBridge : Mechanics {
	
	private Animation anim;

	protected override void UpdateInternState (int triggerValue) {
		// Once powered the bridge stays open; losing power never sets state back to 0.
		if(isPowered > 0){
			state = 1;
		}
	}
	
	protected override void ManageAnimations (string origin) {
		if(origin == "player"){
			StartCoroutine(SimpleAnimSwitch(origin));
		}
	}
	
	void Awake () {
		anim = GetComponentInChildren<Animation>();
	}
	
	IEnumerator SimpleAnimSwitch(string origin) {
		if(origin == "player"){
			
			// Registers the animation in the cutscene manager
			MasterManager.cutSceneManager.RegisterAnim(Utils.GetFullName(gameObject));
			
			// Moves the cutscene camera to the position and rotation of the in-game camera
			if(GetCamera()){
				GameObject cutSceneCamera = MasterManager.cutSceneManager.GetCutsceneCamera(Utils.GetFullName(gameObject));
				Utils.MoveAtCameraFrame(cutSceneCamera, GetCamera().transform);
			}
		}
			
		// Waits for the player dialog to be remove from the screen and the transition to be done
		yield return new WaitForSeconds(0.5f);
		// Plays the default clip, so the bridge needs an Animation with one in its children.
		anim.Play();
		yield return new WaitForSeconds(2f);
		
		MasterManager.cutSceneManager.RemoveAnim(Utils.GetFullName(gameObject));
		MasterManager.cutSceneManager.RemoveCutsceneCamera(Utils.GetFullName(gameObject));		
	}
}
