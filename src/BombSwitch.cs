/*
 * Any trigger value latches state to 1; it is never set back.
 */
using UnityEngine;
public class BombSwitch : Mechanics {
	protected override void  UpdateInternState (int triggerValue){
		state = 1;
	}
}
