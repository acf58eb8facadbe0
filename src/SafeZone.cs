/*
 * Starts the Utils.BackUp coroutine on this object whenever the player enters the trigger.
 */
using UnityEngine;

public class SafeZone : MonoBehaviour
{
	private GameObject player;

	private void Start()
	{
		this.player = GameObject.FindGameObjectWithTag("Player");
	}

	private void Update()
	{
		if (!this.player)
		{
			this.player = GameObject.FindGameObjectWithTag("Player");
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (Utils.GetPlayer(other.gameObject) != null)
		{
			base.StartCoroutine(Utils.BackUp());
		}
	}
}
