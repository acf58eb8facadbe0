using UnityEngine;
using System.Collections.Generic;

public abstract class Mechanics : MonoBehaviour {
	public int state;
	protected int isPowered;
	public List<GameObject> inputs = new List<GameObject>();
	public List<GameObject> outputs = new List<GameObject>();
	public List<GameObject> gameObjects = new List<GameObject>();

	// Powered when every input mechanism is on, or when there are no inputs.
	protected virtual void CheckInputs () {
		isPowered = 1;
		foreach(GameObject input in inputs){
			if(input.GetComponent<Mechanics>().state != 1){
				isPowered = 0;
			}
		}
	}

	public void Switch () {
		Trigger(1);
	}

	public void Trigger (int value) {
		Run(value, "player");
	}

	// Sets the state from the inputs without a cutscene. A bomb switch is left out: it turns on at any
	// trigger (BombSwitch.cs), and only a bomb may turn it on.
	protected virtual void OnEnable () {
		if(!(this is BombSwitch)){
			Run(0, "init");
		}
	}

	// An output whose state does not change stays silent; the player's own trigger keeps its origin.
	void Run (int value, string origin, bool chained = false) {
		int oldState = state;
		CheckInputs();
		UpdateInternState(value);
		ManageAnimations(chained && state == oldState ? "input" : origin);
		if(state != oldState){
			foreach(GameObject output in outputs){
				output.GetComponent<Mechanics>().Run(0, origin, true);
			}
		}
	}

	public Camera GetCamera () {
		return GetComponentInChildren<Camera>();
	}

	protected abstract void UpdateInternState (int triggerValue);

	protected virtual void ManageAnimations (string origin) {
	}

	public virtual bool IsActionnable () {
		return false;
	}

	public virtual void Action () {
	}

	public virtual string GetActionNameKey () {
		return string.Empty;
	}
}
