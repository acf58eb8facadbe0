/*
 * Tracks cutscene state in three places: the instantiated cutscene object, whose existence is what
 * IsPlaying reports; a set of running small animation names, any one of which makes IsMiniPlaying
 * true; and named camera objects made on demand. CleanAll destroys the cutscene and the cameras
 * and empties both collections.
 */
using UnityEngine;
using System.Collections.Generic;

//Plays the cutscene prefabs and keeps the small in-game animations and their cameras.
public class CutSceneManager : MonoBehaviour
{
	GameObject cutScene;
	HashSet<string> anims = new HashSet<string> ();
	Dictionary<string, GameObject> cameras = new Dictionary<string, GameObject> ();

	public static CutSceneManager
	Get()
	{
		return Utils.GetManager<CutSceneManager> ("CutSceneManager", "Prefabs/Utils/Managers/cutSceneManager");
	}

	public void
	Play(string key)
	{
		Object prefab = Resources.Load ("Prefabs/CutScenes/" + key);
		if (prefab == null)
			Debug.Log ("No cutscene " + key);
		else
			cutScene = (GameObject)Instantiate (prefab);
	}

	// The cutscene plays as long as its object exists.
	public bool
	IsPlaying()
	{
		return cutScene != null;
	}

	public void
	RegisterAnim(string name)
	{
		// A set, so registering a name twice and removing it once ends it.
		anims.Add (name);
	}

	public void
	RemoveAnim(string name)
	{
		anims.Remove (name);
	}

	public bool
	IsMiniPlaying()
	{
		return anims.Count > 0;
	}

	public GameObject
	GetCutsceneCamera(string name)
	{
		GameObject cam;
		// A destroyed camera compares equal to null, so it is rebuilt under the same name.
		if (!cameras.TryGetValue (name, out cam) || cam == null)
		{
			cam = new GameObject (name + "CutsceneCamera");
			cam.AddComponent<Camera> ();
			cameras[name] = cam;
		}
		return cam;
	}

	public void
	RemoveCutsceneCamera(string name)
	{
		GameObject cam;
		if (cameras.TryGetValue (name, out cam) && cam != null)
			Destroy (cam);
		cameras.Remove (name);
	}

	public void
	CleanAll()
	{
		if (cutScene != null)
			Destroy (cutScene);
		foreach (GameObject cam in cameras.Values)
			if (cam != null)
				Destroy (cam);
		cameras.Clear ();
		anims.Clear ();
	}
}
