/*
 * Acts as a pressure plate. OnTriggerStay counts non-trigger colliders that have a Rigidbody in
 * their parents, and FixedUpdate reads the count, then resets it for the next physics step. With
 * bodies present in state 0 it calls Trigger(1) after delay seconds; empty in state 1 it calls
 * Trigger(-1) after delayUp. The default clip is scrubbed by hand to show the plate. Nothing runs
 * outside normal game and in-game states, during cutscenes, or unless the stripes are off.
 */
using System;
using UnityEngine;
public class WeightSwitch : Mechanics {
	private Animation anim;
	private int nbBodies;
	private float delay;
	private float elapsed;
	private String defaultAnim = string.Empty;
	
	private float delayUp = 2f;
	
	// Use this for initialization
	void Start () {
		anim = GetComponentInChildren<Animation>();
		defaultAnim = anim.clip.name;
	}
	
	protected override void UpdateInternState (int triggerValue) {
		Debug.Log("Switch update intern state " + state);
		// 1 turns the switch on and -1 turns it off; other values leave state as it is.
		if(triggerValue == 1){
			state = 1; // on
		}else if(triggerValue == -1){
			state = 0; // off
		}
		Debug.Log("Switch update intern state " + state);
	}
	
	void FixedUpdate () {
		if(GameManager.GetGameState() != GameManager.GameState.Normal || GameManager.GetInGameState() != GameManager.InGameState.Normal ){
			return;
		}
		if(MasterManager.cutSceneManager.IsPlaying() || MasterManager.cutSceneManager.IsMiniPlaying()){
			return;
		}
		
		if(!StripesManager.IsOff()) return;
		
		if(nbBodies > 0){
			if(state == 0){
				elapsed+=Time.deltaTime;
				if(elapsed>=delay){
					Trigger(1);
					elapsed = 0f;
				}
			}else{
				elapsed = 0f;
			}
		}else{
			if(state == 1){
				elapsed+=Time.deltaTime;
				if(elapsed>=delayUp){
					Trigger(-1);
					elapsed = 0f;
				}
			}else{
				elapsed = 0f;
			}
		}
		nbBodies = 0;
		if(state == 1){
			// The step is 0.5 * deltaTime / length, so a full move takes twice the clip length; a
			// 3 s clip needs 6 s.
			anim[defaultAnim].normalizedTime += Time.deltaTime * 0.5f / anim[defaultAnim].length;
		}else{
			anim[defaultAnim].normalizedTime -= Time.deltaTime * 0.5f / anim[defaultAnim].length;
		}
		anim[defaultAnim].normalizedTime = Mathf.Clamp(anim[defaultAnim].normalizedTime, 0, 1);
		anim[defaultAnim].enabled = true;
		anim[defaultAnim].weight = 1;
		// The clip is enabled only to sample the pose, then disabled so it never advances by
		// itself.
		anim.Sample();
		anim[defaultAnim].enabled = false;
		
	}
	
	void OnTriggerStay(Collider c) {	
		// One body with several colliders adds several counts, but only a count above zero
		// matters.
		if (c.isTrigger || c.GetComponentInParent<Rigidbody>() == null) {
			return;
		}
		nbBodies++;
	}
}
