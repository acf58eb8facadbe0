using UnityEngine;
using System.Collections;

public class Switch : Mechanics {

	public enum SwitchType{
		Once,
		Reversible
	}
	public SwitchType type;
	
	public enum TriggerType{
		Normal,
		Magnetic,
		Auto,
		LeverArm,
		SimpleAnim
	}
	public TriggerType triggerType;
	
	private Animation anim;
	private int autoNbCharacters = 0;
	
	public Texture black;
	public GameObject sound;
	
	private MeshRenderer meshRenderer;
	private Texture defaultTexture;
	
	public string key = string.Empty;

	/// <summary>
	/// Magnetic and Auto switches are never offered to the player as an action.
	/// </summary>
	public override bool IsActionnable(){
		if(triggerType == TriggerType.Normal) {
			return IsSwitchable();
		
		} else if (triggerType == TriggerType.LeverArm) {
			// A lever arm can be used when powered, or when it has no inputs at all.
			return (isPowered == 1 || inputs.Count == 0);
			
		} else if (triggerType == TriggerType.SimpleAnim) {
			return IsSwitchable();
		}
		return false;
	}
	
	public override void Action () {
	}
	
	public override string GetActionNameKey () {
		return string.Empty;
	}
	
	public bool IsSwitchable(){
		// A Once switch stays usable only until it is first turned on.
		return ( type == SwitchType.Reversible || state == 0);
	}
	
	protected override void UpdateInternState (int triggerValue) {
		Debug.Log("Switch update intern state " + state);
		// Only a powered trigger with value 1 changes state; Reversible toggles 0 and 1, Once
		// stays at 1.
		if(isPowered == 1 && triggerValue == 1){
			if(type == SwitchType.Reversible){
				state = 1 - state;
			}else{
				state = 1; // on
			}
		} else if (triggerValue == 0 && triggerType == TriggerType.LeverArm){
			if(isPowered==0)
				anim.Play("leverArmSwitch_001_noLever");
			else {
				Debug.Log("Play Lever!");
				anim.Play("leverArmSwitch_002_lever");
			}
		}
		Debug.Log("Switch update intern state " + state);
	}
	
	protected override void ManageAnimations (string origin) {
		if(triggerType==TriggerType.Normal){
			// Illumination goes black when the switch is on or unpowered, and back to the stored
			// default texture otherwise.
			if(state == 1 || isPowered == 0){
				meshRenderer.material.SetTexture("_Illum", black);
			}else{
				meshRenderer.material.SetTexture("_Illum", defaultTexture);
			}
			
			if(sound != null && origin == "player"){
				Utils.Instantiate(sound, transform.position,Quaternion.identity);
			}
			
			// Cutscene coroutines start only for player-caused changes, so chained updates stay
			// silent.
			if(origin == "player"){
				StartCoroutine(DefaultCoroutine());
			}
		}else if(triggerType == TriggerType.Magnetic){
			if(origin == "player"){
				StartCoroutine(MagneticSwitchAnim());
			}
		}else if(triggerType == TriggerType.LeverArm){
			if(origin == "player"){
				StartCoroutine(LeverArmSwitch(origin));
			}
		} else if (triggerType == TriggerType.SimpleAnim) {
			if(origin == "player") {
				StartCoroutine(SimpleAnimSwitch(origin));
			}
		}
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
		anim.Play();
		yield return new WaitForSeconds(2f);
		
		MasterManager.cutSceneManager.RemoveAnim(Utils.GetFullName(gameObject));
		MasterManager.cutSceneManager.RemoveCutsceneCamera(Utils.GetFullName(gameObject));		
	}
	
	IEnumerator LeverArmSwitch(string origin){
		// The switch clip is started once before the delay and again after it.
		anim.Play("leverArmSwitch_003_switch");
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
		anim.Play("leverArmSwitch_003_switch");
		yield return new WaitForSeconds(2f);
		
		MasterManager.cutSceneManager.RemoveAnim(Utils.GetFullName(gameObject));
		MasterManager.cutSceneManager.RemoveCutsceneCamera(Utils.GetFullName(gameObject));
	}
	
	IEnumerator MagneticSwitchAnim(){
			
		// Moves the cutscene camera to the position and rotation of the in-game camera
		if(GetCamera()){
			// Registers the animation in the cutscene manager
			MasterManager.cutSceneManager.RegisterAnim(Utils.GetFullName(gameObject));
			
			GameObject cutSceneCamera = MasterManager.cutSceneManager.GetCutsceneCamera(Utils.GetFullName(gameObject));
			Utils.MoveAtCameraFrame(cutSceneCamera, GetCamera().transform);
		}
			
		// Waits for the player dialog to be remove from the screen and the transition to be done
		yield return new WaitForSeconds(0.5f);
		
		 // The same clip is played backwards from its end to turn off and forwards from its start
		 // to turn on, at half speed over 3 s.
		 if (state == 0) {
			anim["magneticSwitch_001_on"].normalizedTime = 1f;
			anim["magneticSwitch_001_on"].speed = -0.5f;	
		} else {
			anim["magneticSwitch_001_on"].normalizedTime = 0f;
			anim["magneticSwitch_001_on"].speed = 0.5f;
		}
		anim.Play("magneticSwitch_001_on");
		
		yield return new WaitForSeconds(3f);
		MasterManager.cutSceneManager.RemoveAnim(Utils.GetFullName(gameObject));
		MasterManager.cutSceneManager.RemoveCutsceneCamera(Utils.GetFullName(gameObject));
	}
	
	IEnumerator DefaultCoroutine(){
		// Without a camera nothing is registered, so nothing has to be removed.
		if(GetCamera()){
			// Registers the animation in the cutscene manager
			MasterManager.cutSceneManager.RegisterAnim(Utils.GetFullName(gameObject));
			// Waits for the player dialog to be remove from the screen and the transition to be done
			yield return new WaitForSeconds(1);
			
			// Moves the cutscene camera to the position and rotation of the in-game camera
			GameObject cutSceneCamera = MasterManager.cutSceneManager.GetCutsceneCamera(Utils.GetFullName(gameObject));
			Utils.MoveAtCameraFrame(cutSceneCamera, GetCamera().transform);
			
			yield return new WaitForSeconds(2);
			MasterManager.cutSceneManager.RemoveAnim(Utils.GetFullName(gameObject));
			MasterManager.cutSceneManager.RemoveCutsceneCamera(Utils.GetFullName(gameObject));
		}
	}
	
	void Awake(){
		if(triggerType == TriggerType.Normal || triggerType == TriggerType.LeverArm){
			meshRenderer = GetComponentInChildren<MeshRenderer>();
			if(triggerType == TriggerType.Normal){
				// Reads sharedMaterial so the stored texture is the asset default, before any
				// per-instance material is made.
				defaultTexture = meshRenderer.sharedMaterial.GetTexture("_Illum");
			}
		}
		// Every trigger type except Normal and LeverArm needs an Animation in the children.
		anim = GetComponentInChildren<Animation>();
	}
	
	void Update(){
		if(triggerType == TriggerType.Auto){
			if(isPowered == 1){
				// While powered, an Auto switch is on exactly while at least one hero collider is
				// inside.
				if(autoNbCharacters == 0 && state == 1){
					Switch();
				}
				if(autoNbCharacters > 0 && state == 0){
					Switch();
				}
			}
		}
	}
	
	void OnTriggerExit(Collider other){
		if(other.name ==  "heroCollider"){
			if(triggerType == TriggerType.Auto){
				// Guarded so that an exit without a counted enter cannot drive the count negative.
				if(autoNbCharacters > 0){
					autoNbCharacters--;
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider other){
		if(other.name ==  "heroCollider"){
			if(triggerType == TriggerType.Auto){
				autoNbCharacters++;
			}
		}
	}
}
