/*
 * Turns a child mesh renderer, particle emission and light off beyond renderDistance from the main
 * camera and back on within it, using a coroutine that is started in OnEnable and checks every
 * period seconds.
 */
using System.Collections;
using UnityEngine;

public class RendererOptimisation : MonoBehaviour
{
	private MeshRenderer meshRenderer;
	
	private ParticleSystem ps;
	
	private Light l;
	
	private Component c;
	
	public bool optimizeParticleSystem;
	
	public bool optimizeLight;
	
	public float renderDistance = 50f;
	
	public float period = 1f;
	
	public bool optimizeMeshRenderer = true;
	
	/// <summary>
	/// Shared counter handed out on each OnEnable, so that instances enabled together start their
	/// checks at different times.
	/// </summary>
	private static int offset;

	private void Start()
	{
		this.meshRenderer = base.GetComponentInChildren<MeshRenderer>();
		this.ps = base.GetComponentInChildren<ParticleSystem>();
		this.l = base.GetComponentInChildren<Light>();
	}
	
	private IEnumerator CheckOptim(int id)
	{
		// Delays the first check by up to one second: id 75 waits 15 / 60 = 0.25 seconds, so 60
		// consecutive ids spread across a second.
		yield return new WaitForSeconds((id % 60) / 60f);
		while (true)
		{
			if (MasterManager.mainCamera != null)
			{
				float dist = Vector3.Distance(base.transform.position, MasterManager.mainCamera.transform.position);
				if (this.optimizeMeshRenderer)
				{
					// While the map page of the link menu is shown, the mesh renderer is forced on
					// regardless of distance.
					bool isMap = GameManager.GetGameState() == GameManager.GameState.LinkMenu && GameManager.GetInGameState() == GameManager.InGameState.LinkMenu && SaveData.menu.linkCurrentMenu == MenuSaveData.Menu.Map;
					if (this.meshRenderer.enabled && dist > this.renderDistance && !isMap)
					{
						this.meshRenderer.enabled = false;
					}
					else if ((!this.meshRenderer.enabled && dist <= this.renderDistance) || isMap)
					{
						this.meshRenderer.enabled = true;
					}
				}
				if (this.optimizeParticleSystem)
				{
					if (this.ps.enableEmission && dist > this.renderDistance)
					{
						this.ps.enableEmission = false;
					}
					else if (!this.ps.enableEmission && dist <= this.renderDistance)
					{
						this.ps.enableEmission = true;
					}
				}
				if (this.optimizeLight)
				{
					if (this.l.enabled && dist > this.renderDistance)
					{
						this.l.enabled = false;
					}
					else if (!this.l.enabled && dist <= this.renderDistance)
					{
						this.l.enabled = true;
					}
				}
			}
			yield return new WaitForSeconds(this.period);
		}
	}

	private void OnEnable()
	{
		base.StartCoroutine(CheckOptim(offset++));
	}
}
