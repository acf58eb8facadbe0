/*
 * Advances the particle system by the real time elapsed between frames, so its playback ignores
 * the game's time scale.
 */
using UnityEngine;

public class TimeIndependentParticles : MonoBehaviour
{
	private double lastTime;
	
	private ParticleSystem particle;
	
	private void Awake()
	{
		this.particle = base.GetComponent<ParticleSystem>();
	}
	
	private void Start()
	{
		this.lastTime = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		float elapsed = Time.realtimeSinceStartup - (float)this.lastTime;
		this.particle.Simulate(elapsed, true, false);
		this.lastTime = Time.realtimeSinceStartup;
	}
}
