using UnityEngine;

//Call a notification if the player enters the surface.
public class MapPoint : MonoBehaviour
{
	[HideInInspector]
	public string mapName = string.Empty;
	public string nameKey = string.Empty;

	void
	Start()
	{
		//Remove the "generated from topLevelName"
		mapName = Utils.GetTopParent (gameObject).name.Replace ("Generated", string.Empty);
	}

	void
	OnTriggerEnter(Collider other)
	{
		if (Utils.GetPlayer (other.gameObject))
			NotificationManager.Get ().SetMapPoint (
				MasterManager.Get ().globalLocalization.GetLine (nameKey));
	}
	
	void
	OnGUI()
	{
	}
}
