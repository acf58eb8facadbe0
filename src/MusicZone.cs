/*
 * Pushes its clip with its priority to the MusicManager when the player enters, and removes it on
 * exit or on disable while an object tagged MusicManager still exists.
 */
using UnityEngine;

public class MusicZone : MonoBehaviour
{
	public AudioClip music;
	public int priority = 1;
	
	private void OnTriggerEnter(Collider other)
	{
		if (Utils.GetPlayer(other.gameObject))
		{
			MusicManager.Get().AddMusic(this.music, this.priority);
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if (Utils.GetPlayer(other.gameObject))
		{
			MusicManager.Get().RemoveMusic(this.music);
		}
	}

	private void OnDisable()
	{
		if(GameObject.FindGameObjectWithTag("MusicManager"))
		{
			MusicManager.Get().RemoveMusic(this.music);
		}
	}
}
