/*
 * Adds its key to the saved story data when the player enters, once only, since an existing key is
 * skipped.
 */
using UnityEngine;

public class StoryModifier : MonoBehaviour
{
	public string key = string.Empty;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnTriggerEnter(Collider c)
	{
		if (Utils.GetPlayer(c.gameObject) && !SaveData.story.ContainsKey(this.key))
		{
			UnityEngine.Debug.Log("AAAAAAAAAAAAAAAAAAAAAAAAAAAADDDDDDDDDDD " + this.key);
			SaveData.story.Add(this.key, string.Empty);
		}
	}
}
