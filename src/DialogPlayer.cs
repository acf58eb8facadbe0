using UnityEngine;
using System.Collections.Generic;

//Shows the nodes of a dialog one after another; the "Act" button goes to the next one.
//Dialogs come from Resources/Text/dialogs_<language>.txt, one "key|action|text" line per node.
public class DialogPlayer : MonoBehaviour
{
	public delegate void DialogCallback(Dialog dialog);

	DialogCallback callback;
	List<Dialog> nodes;
	string key;
	int current;
	int startFrame;

	public static DialogPlayer
	Get()
	{
		return Utils.GetManager<DialogPlayer> ("DialogPlayer", "Prefabs/Utils/Managers/dialogPlayer");
	}

	public void
	SetCallback(DialogCallback callback)
	{
		this.callback = callback;
	}

	public bool
	IsPlaying()
	{
		return nodes != null;
	}

	public void
	Play(string key)
	{
		if (IsPlaying ())
			return;
		TextAsset text = (TextAsset)Resources.Load ("Text/dialogs_" + Localization.GetLanguageSuffix ());
		List<Dialog> found = new List<Dialog> ();
		foreach (string line in text.text.Split ('\n'))
		{
			string[] parts = line.TrimEnd ('\r').Split (new char[] { '|' }, 3);
			if (parts.Length == 3 && parts[0] == key)
				found.Add (new Dialog (parts[1], parts[2]));
		}
		if (found.Count == 0)
		{
			Debug.Log ("No dialog " + key);
			return;
		}
		nodes = found;
		this.key = key;
		current = 0;
		// The button press that started the dialog must not also skip its first node.
		startFrame = Time.frameCount;
		GameManager.SetDialogInGameState ();
		ShowNode ();
	}

	void
	ShowNode()
	{
		if (callback != null)
			callback (nodes[current]);
	}

	void
	Update()
	{
		if (nodes == null || Time.frameCount == startFrame || !Input.GetButtonDown ("Act"))
			return;
		current++;
		if (current < nodes.Count)
			ShowNode ();
		else
		{
			nodes = null;
			SaveData.dialogs[key] = key;
			GameManager.SetPlayInGameState ();
		}
	}

	void
	OnGUI()
	{
		if (nodes != null)
			GUI.Label (new Rect (Screen.width * .1f, Screen.height * .75f, Screen.width * .8f, Screen.height * .2f),
				nodes[current].GetText ());
	}
}
