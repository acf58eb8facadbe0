/*
 * A short-lived trigger sphere scaled to radius, which destroys itself once time runs out after
 * one second. While its type is "sleep", any Free guard it touches is put to sleep.
 */
using UnityEngine;

public class MusicEcho : MonoBehaviour
{
	public string type;

	Material material;
	public float radius = 30;
	
	// Use this for initialization
	void Start ()
	{
		transform.localScale = radius * Vector3.one;
	}
	
	// Update is called once per frame
	void Update () 
	{
		time -= Time.deltaTime;
		if (time < 0)
			Destroy (gameObject);
	}
	
	void
	OnTriggerEnter(Collider c)
	{
		GameObject guard = Utils.GetGuard (c.gameObject);
		if (guard)
		{
			Ia	script = guard.GetComponent<Ia> ();
			if (script.GetState() == Ia.State.Free && type == "sleep")
				script.SetSleepState (Vector3.zero);
		}
	}

	float time = 1.0f;
}
