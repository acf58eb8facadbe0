/*
 * Hero progress kept in SaveData: life starts at 5 of 5, and EnableMission adds a key only when
 * absent, so calling it twice lists it once.
 */
using System.Collections.Generic;

public class HeroSaveData {
	public float life = 5;
	public float lifeMax = 5;
	public int money;
	public List<string> enabledMissions = new List<string>();
	public List<string> completedMissions = new List<string>();

	public void EnableMission (string key) {
		if(!enabledMissions.Contains(key)){
			enabledMissions.Add(key);
		}
	}

	public bool IsMissionComplete (string key) {
		return completedMissions.Contains(key);
	}
}
