/*
 * Notes show one at a time: Update drops the current one after its three seconds and dequeues the
 * next in the same frame, so three queued notes last about nine seconds. A new map point replaces
 * the old one and restarts its timer.
 */
using UnityEngine;
using System.Collections.Generic;

//Shows the queued notes and the map point name for a few seconds each, and the help text until
//it is cleared.
public class NotificationManager : MonoBehaviour
{
	const float showLength = 3;

	Queue<string> notifs = new Queue<string> ();
	string notif;
	float notifEnd;
	string mapPoint;
	float mapPointEnd;
	string help;

	public static NotificationManager
	Get()
	{
		return Utils.GetManager<NotificationManager> ("NotificationManager", "Prefabs/Utils/Managers/notificationManager");
	}

	public void
	AddNotif(string text)
	{
		notifs.Enqueue (text);
	}

	public void
	SetMapPoint(string text)
	{
		mapPoint = text;
		mapPointEnd = Time.time + showLength;
	}

	public void
	SetHelp(string key)
	{
		// The text is looked up once, in the language saved now; an unknown key shows as itself.
		help = MasterManager.Get ().globalLocalization.GetLine (key);
	}

	public void
	ClearHelp()
	{
		help = null;
	}

	void
	Update()
	{
		if (notif != null && Time.time >= notifEnd)
			notif = null;
		if (notif == null && notifs.Count > 0)
		{
			notif = notifs.Dequeue ();
			notifEnd = Time.time + showLength;
		}
		if (mapPoint != null && Time.time >= mapPointEnd)
			mapPoint = null;
	}

	void
	OnGUI()
	{
		if (notif != null)
			GUI.Label (new Rect (20, 20, 600, 40), notif);
		if (mapPoint != null)
			GUI.Label (new Rect (Screen.width / 2 - 300, 80, 600, 40), mapPoint);
		if (help != null)
			GUI.Label (new Rect (20, Screen.height - 120, 800, 60), help);
	}
}
