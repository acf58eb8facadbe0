using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The one helper the tests share: a fresh world and save, and the small scene pieces the tests build.
// Build pieces inside Engine.Build(() => ...) when fields must be set before Awake/OnEnable, as a scene does.
public static class Scene
{
	public static void Reset()
	{
		Engine.Reset();
		SaveData.story = new Dictionary<string, string>();
		SaveData.dialogs = new Dictionary<string, string>();
		SaveData.inventory = new Dictionary<string, int>();
		SaveData.hero = new HeroSaveData();
		SaveData.menu = new MenuSaveData();
		GameManager.SetGameGameState();
		GameManager.SetPlayInGameState();
	}

	public static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger = false, int layer = 0, GameObject parent = null)
	{
		GameObject g = new GameObject(name);
		if (parent)
			g.transform.parent = parent.transform;
		g.transform.position = position;
		g.layer = layer;
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return g;
	}

	public static GameObject Hero(Vector3 position)
	{
		return (GameObject)Object.Instantiate(Resources.Load("Prefabs/Characters/Hero/heroRoot"), position, Quaternion.identity);
	}

	public static Ia Guard(Vector3 position, Ia.State state = Ia.State.Free)
	{
		GameObject g = Box("guard", position, new Vector3(1, 2, 1), false, 9);
		g.tag = "Guard";
		g.AddComponent<Rigidbody>().useGravity = false;
		Ia ia = g.AddComponent<Ia>();
		ia.state = state;
		return ia;
	}

	// Steps the frames and fails on any exception a script threw meanwhile.
	public static void Run(float seconds)
	{
		Engine.Step(Mathf.Max(1, (int)(seconds / Engine.frameStep + 0.5f)));
		Assert.Empty(Engine.exceptions);
	}

	public static bool Shows(string text)
	{
		foreach (GuiRecord r in Engine.Gui)
			if (r.text != null && r.text.Contains(text))
				return true;
		return false;
	}
}
