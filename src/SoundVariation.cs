/*
 * Randomises an AudioSource's pitch and volume around the values it had at Awake, optionally
 * playing it on Start.
 */
using UnityEngine;

public class SoundVariation : MonoBehaviour
{
	public bool enableVariation = true;
	public float pitchVariation = 0.1f;
	public float volumeVariation = 0.1f;
	public bool playOnStart;
	
	private float initialVolume;
	private float initialPitch;

    public void ReInitVolumeAndPitch()
    {
        if (this.enableVariation)
        {
            base.GetComponent<AudioSource>().pitch = Random.Range(this.initialPitch - this.pitchVariation, this.initialPitch + this.pitchVariation);
            // Volume only drops: initial 1 with variation 0.1 gives 0.9 to 1, while pitch spreads
            // both ways; the stored initial values keep repeated calls from drifting.
            base.GetComponent<AudioSource>().volume = Random.Range(this.initialVolume - this.volumeVariation, this.initialVolume);
        }
    }

	private void Awake()
	{
		this.initialVolume = base.GetComponent<AudioSource>().volume;
		this.initialPitch = base.GetComponent<AudioSource>().pitch;
		this.ReInitVolumeAndPitch();
	}
	
	private void Start()
	{
		if (this.playOnStart)
		{
			base.GetComponent<AudioSource>().Play();
		}
	}
}
