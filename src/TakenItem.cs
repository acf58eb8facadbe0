/*
 * Shows a picked-up item above the player's head on the overlay layer. Awake finds the "scalable"
 * child, so it must run before SetMesh or SetSkinnedMesh attach the model there. Update runs on
 * real time: while a dialog is open and its stop key is not yet saved, the item grows and turns
 * with the mouse under a registered cutscene anim. After that it shrinks back, hops once, stops
 * emitting and destroys itself. Outside the Normal game state the root is scaled to zero.
 */
using UnityEngine;

public class TakenItem : MonoBehaviour {
	private float jumpDelay = 0.6f;
	private float jumpHeight = 0.8f;
	
	private GameObject player;
	private float lastTime;
	private float timeSinceFound;
	
	private float radius;
	private float distance;
	
	private float scale = 1f;
	
	private ParticleSystem ps;
	
	private GameObject meshObject;
	private GameObject scalable;
	private string dialogStopKey = string.Empty;
	
	public void SetMesh (GameObject g, float scaleTaken, string dialogStop) {
		meshObject = g;
		g.transform.parent = scalable.transform;
		g.transform.localPosition = Vector3.zero;
		g.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		g.GetComponent<Renderer>().receiveShadows = false;
		g.GetComponent<Renderer>().enabled = true;
		g.layer = Utils.overlayLayerNumber;
		scale = scaleTaken;
		radius = g.GetComponent<MeshFilter>().mesh.bounds.extents.magnitude;
		// This distance from the head point to the camera sets the grow target in Update, scale *
		// distance / 3.8; for example scale 1 and distance 7.6 give a target of 2.
		distance = Vector3.Distance(player.transform.position + Vector3.up * 2f, Utils.GetMainCamera().transform.position);
		Debug.Log("radius " + radius + " " + distance + " " + 0.1f *  Vector3.one * distance / radius);
		
		// The root stays hidden until Update sees the Normal game state.
		transform.localScale = Vector3.zero;
		
		dialogStopKey = dialogStop;
	}
	
	public void SetSkinnedMesh (GameObject g, float scaleTaken, string dialogStop) {
		meshObject = g;
		g.transform.parent = scalable.transform;
		g.transform.localPosition = Vector3.zero;
		// This searches under this object, not only under g.
		SkinnedMeshRenderer r = GetComponentInChildren<SkinnedMeshRenderer>();
		r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		r.receiveShadows = false;
		r.enabled = true;
		r.gameObject.layer = Utils.overlayLayerNumber;

		scale = scaleTaken;
		radius = r.sharedMesh.bounds.extents.magnitude;
		distance = Vector3.Distance(player.transform.position + Vector3.up * 2f, Utils.GetMainCamera().transform.position);
		Debug.Log("radius " + radius + " " + distance + " " + 0.1f *  Vector3.one * distance / radius);
		
		transform.localScale = Vector3.zero;
		
		dialogStopKey = dialogStop;
	}
	
	void Awake () {
		player = GameObject.FindGameObjectWithTag("Player");
		lastTime = Time.realtimeSinceStartup;
		timeSinceFound = 0f;
		ps = GetComponentInChildren<ParticleSystem>();
		
		scalable = transform.Find("scalable").gameObject;
	}

	void OnDestroy () {
		// The key is the instance ID as a string, the same key Update registers.
		MasterManager.cutSceneManager.RemoveAnim(string.Empty + gameObject.GetInstanceID());
	}
	
	void Update () {
		// Real time still advances when the time scale is zero, so the item keeps animating during
		// pauses.
		float deltaTime = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;
		
		scalable.transform.position = player.transform.position + Vector3.up * 2f;
		
		// Stays true only while a dialog plays and dialogStopKey is not yet in SaveData.dialogs.
		bool keepOnRotating = GameManager.GetInGameState() == GameManager.InGameState.Dialog && !SaveData.dialogs.ContainsKey(dialogStopKey);
		
		
		// Cas normal
		if( GameManager.GetGameState() == GameManager.GameState.Normal ){
			transform.localScale = Vector3.one;
			
			// Apparition de l'objet/ Idle
			if(keepOnRotating){
				// Each frame moves a deltaTime * 4 share of the way to the target, so the growth
				// eases out.
				scalable.transform.localScale = Vector3.one
												* Mathf.Lerp( scalable.transform.localScale.x, scale * distance / 3.8f, deltaTime * 4f);
				MasterManager.cutSceneManager.RegisterAnim(string.Empty + gameObject.GetInstanceID());
				if(meshObject != null){
					meshObject.transform.localPosition = Vector3.zero;
					meshObject.transform.Rotate(new Vector3(Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X"), 0) * 5);
					meshObject.transform.Rotate(Vector3.up, -1.5f * deltaTime);
				}
			} else {
				scalable.transform.localScale = Vector3.one
												* Mathf.Lerp( scalable.transform.localScale.x, 1, deltaTime * 10f);
				timeSinceFound+=deltaTime;
				
				// The height -k*t*(t-d) is zero at t=0 and t=d and peaks at t=d/2 with value
				// k*d*d/4, so k = h/(d*d/4) makes the peak equal jumpHeight; with d=0.6 and h=0.8,
				// k is about 8.89 and the height at t=0.3 is 0.8.
				float maxHeight = jumpHeight / (jumpDelay * jumpDelay / 4f);
				if(meshObject != null){
					meshObject.transform.localPosition = Vector3.up * ( - maxHeight * timeSinceFound * (timeSinceFound - jumpDelay));
					meshObject.transform.Rotate(new Vector3(Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X"), 0) * 5);
					meshObject.transform.Rotate(Vector3.up, -1.5f * deltaTime);
				}
				
				ps.emissionRate = 0;
				Destroy(gameObject, 2f);
				// The mesh is removed once the hop has returned to zero height.
				if(timeSinceFound > jumpDelay && meshObject){
					Destroy(meshObject);
				}
			}
		// Pas de jeu
		}else{
			transform.localScale = Vector3.zero;
		}
		// Particles are stepped by real time as well, with children and without restarting.
		ps.Simulate(deltaTime, true, false);
	}
}
