/*
 * Blends a local sky preset around this zone for the hero collider: entering installs the preset
 * at zero blend, staying raises it toward the centre, leaving resets it to zero.
 */
using UnityEngine;

public class SkyZone : MonoBehaviour
{
	public GameObject skyPresetGameObject;
	
	private GameObject player;
	
	private void Start()
	{
		this.player = GameObject.FindGameObjectWithTag("Player");
	}
	
	private void UpdateDayManagerParams()
	{
		DayManager.Get().localSkyBlend = 1f;
	}
	
	private void OnTriggerEnter(Collider c)
	{
		if (c.name == "heroCollider")
		{
			this.player = Utils.GetPlayer(c.gameObject);
			DayManager.Get().SetLocalSkyPresetParams(this.skyPresetGameObject.GetComponent<SkyPreset>());
			DayManager.Get().localSkyBlend = 0f;
		}
	}
	
	private void OnTriggerStay(Collider c)
	{
		if (c.name == "heroCollider")
		{
			float distance = (this.player.transform.position - base.transform.position).magnitude;
			// With localScale.x 20, blend is 1 within 10 units of the centre, 0.5 at 15 and 0 from
			// 20 outward.
			float blend = 1f - Mathf.Clamp((distance - base.transform.localScale.x * 0.5f) / (0.5f * base.transform.localScale.x), 0f, 1f);
			DayManager.Get().localSkyBlend = blend;
		}
	}
	
	private void OnTriggerExit(Collider c)
	{
		if (c.name == "heroCollider")
		{
			DayManager.Get().localSkyBlend = 0f;
		}
	}
}
