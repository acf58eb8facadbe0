using UnityEngine;

//Holds the outside flag and the local sky preset, blended in by localSkyBlend.
public class DayManager : MonoBehaviour
{
	public bool outside;
	public float localSkyBlend;
	public SkyPreset localSkyPreset;

	public static DayManager
	Get()
	{
		GameObject manager = GameObject.FindGameObjectWithTag ("DayManager");
		if (manager == null)
			manager = (GameObject)Instantiate (Resources.Load ("Prefabs/Utils/Managers/dayManager"));
		return manager.GetComponent<DayManager> ();
	}

	public void
	SetLocalSkyPresetParams(SkyPreset preset)
	{
		localSkyPreset = preset;
	}
}
