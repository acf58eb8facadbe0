/*
 * State set from outside: SetWonderState stores a point unless keepCalm; SetDamage takes life,
 * adds force to the rigidbody's velocity, then goes to Sleep at zero or below, else to Track
 * unless keepCalm. IsAlerted means Track.
 */
using UnityEngine;

public class Ia : MonoBehaviour {
	public enum State { Idle, Wonder, Free, Track, Sleep }
	public State state = State.Free;
	public bool keepCalm;
	public float life = 5;
	public Vector3 target;

	public State GetState () {
		return state;
	}

	public bool IsAlerted () {
		return state == State.Track;
	}

	public void SetWonderState (Vector3 p) {
		if(keepCalm) return;
		target = p;
		state = State.Wonder;
	}

	public void SetSleepState (Vector3 p) {
		state = State.Sleep;
	}

	public void SetDamage (float damage, Vector3 force, int frame, string origin) {
		life -= damage;
		GetComponent<Rigidbody>().velocity += force;
		if(life <= 0){
			state = State.Sleep;
		}else if(!keepCalm){
			state = State.Track;
		}
	}
}
