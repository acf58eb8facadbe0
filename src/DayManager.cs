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
		return Utils.GetManager<DayManager> ("DayManager", "Prefabs/Utils/Managers/dayManager");
	}

	public void
	SetLocalSkyPresetParams(SkyPreset preset)
	{
		localSkyPreset = preset;
	}
}
