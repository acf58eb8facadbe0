/*
 * Clips and priorities are parallel lists, matched by index; each add or remove picks the winner
 * again and restarts the AudioSource only when the winner changed or stopped.
 */
using UnityEngine;
using System.Collections.Generic;

//Plays the added music of highest priority (the latest added among equals).
public class MusicManager : MonoBehaviour
{
	List<AudioClip> clips = new List<AudioClip> ();
	List<int> priorities = new List<int> ();

	public static MusicManager
	Get()
	{
		return Utils.GetManager<MusicManager> ("MusicManager", "Prefabs/Utils/Managers/musicManager");
	}

	public void
	AddMusic(AudioClip clip, int priority)
	{
		clips.Add (clip);
		priorities.Add (priority);
		UpdateMusic ();
	}

	public void
	RemoveMusic(AudioClip clip)
	{
		// Only the first matching entry goes, so a clip added twice stays once.
		int i = clips.IndexOf (clip);
		if (i >= 0)
		{
			clips.RemoveAt (i);
			priorities.RemoveAt (i);
		}
		UpdateMusic ();
	}

	void
	UpdateMusic()
	{
		AudioClip best = null;
		int bestPriority = int.MinValue;
		for (int i = 0; i < clips.Count; i++)
			if (priorities[i] >= bestPriority)
			{
				best = clips[i];
				bestPriority = priorities[i];
			}
		AudioSource source = GetComponent<AudioSource> ();
		if (best == null)
		{
			source.Stop ();
			source.clip = null;
		}
		else if (source.clip != best || !source.isPlaying)
		{
			source.clip = best;
			source.Play ();
		}
	}
}
