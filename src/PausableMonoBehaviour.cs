using UnityEngine;

public abstract class PausableMonoBehaviour : MonoBehaviour {
	protected Vector3 beforePauseVelocity;
	private bool paused;

	// Calls Pause once when a pause begins and Unpause once when it ends.
	protected void CheckPause (bool pause) {
		if(pause == paused){
			return;
		}
		paused = pause;
		if(pause){
			Pause();
		}else{
			Unpause();
		}
	}

	protected abstract void Pause ();

	protected abstract void Unpause ();
}
