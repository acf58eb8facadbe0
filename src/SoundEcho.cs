/*
 * Grows a visual sound ring that sends idle or wondering guards it touches to investigate its
 * position, and destroys itself once its x scale reaches radius.
 */
using UnityEngine;

public class SoundEcho : MonoBehaviour
{
	private Material material;
	
	public bool isStep;
	
	public float radius = 30f;

	private void Start()
	{
		base.transform.localScale = Vector3.zero;
		if (this.isStep)
		{
			base.transform.localScale = Vector3.up * 0.5f;
		}
		this.material = base.GetComponentInChildren<MeshRenderer>().material;
	}

	private void Update()
	{
		if (!this.isStep)
		{
			// Grows 25 units per second on every axis, so radius 50 lasts 2 seconds while
			// transparency falls from 100 to 0.
			base.transform.localScale += Vector3.one * 25f * Time.deltaTime;
			this.material.SetFloat("transparency", 100f - base.transform.localScale.x / this.radius * 100f);
			if (base.transform.localScale.x >= this.radius)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
		else
		{
			// Footstep rings stay flat at height 0.5 and widen 4 units per second, their strength
			// fading from 0.05 to 0.
			base.transform.localScale += new Vector3(1f, 0f, 1f) * 4f * Time.deltaTime;
			this.material.SetFloat("strength", (1f - base.transform.localScale.x / this.radius) * 0.05f);
			if (base.transform.localScale.x >= this.radius)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	private void OnTriggerEnter(Collider c)
	{
		GameObject guard;
		if (guard = Utils.GetGuard(c.gameObject))
		{
			Ia guardAi = guard.GetComponent<Ia>();
			if (guardAi.GetState() == Ia.State.Idle || guardAi.GetState() == Ia.State.Wonder)
			{
				guardAi.SetWonderState(base.transform.position);
			}
		}
	}
}
