using System;
using UnityEngine;

// The start: plays Unity's part once. The game's scenes are not part of these sources, so each scene
// below is a small builder that lays out what the game's scripts look for.
public static class Program
{
	public static void Main()
	{
		Engine.AddScene("title", () =>
		{
			GameObject menu = new GameObject("titleMenu");
			TitleMenuManager title = menu.AddComponent<TitleMenuManager>();
			title.splash = new Texture2D();
			title.skin = new GUISkin();
			title.skin.customStyles = new GUIStyle[] { new GUIStyle(), new GUIStyle() };
			menu.AddComponent<StripesManager>().blackTex = new Texture2D();
		});
		// The game's first loading scene hands over to the story manager.
		Engine.AddScene("loading", () => StoryManager.Get().LoadLevel("thiefGuild"));
		Engine.AddScene("thiefGuild", () =>
		{
			GameObject floor = new GameObject("floor");
			floor.transform.parent = new GameObject("thiefGuild").transform;
			floor.transform.position = new Vector3(0, -0.5f, 0);
			floor.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
		});
		Engine.AddScene("thiefGuildTutorial000", () =>
		{
			GameObject spawn = new GameObject("guildYard");
			spawn.tag = "PlayerSpawn";
			spawn.transform.parent = new GameObject("thiefGuildTutorial000").transform;
			spawn.transform.position = new Vector3(2, 0, 3);
		});
		// StoryManager adds these two to every level.
		Engine.AddScene("loadingZones", () => { });
		Engine.AddScene("linkMenu", () => { });

		Application.LoadLevel(0);
		Engine.Step();
		Engine.Click(Screen.width / 2, Screen.height / 2 + 25);
		for (int i = 0; i < 600 && !Engine.quit; i++)
			Engine.Step();

		GameObject hero = GameObject.FindGameObjectWithTag("Player");
		GameObject spawn = GameObject.FindGameObjectWithTag("PlayerSpawn");
		Console.WriteLine("Level " + Application.loadedLevelName
			+ ", spawn " + (spawn ? Utils.GetFullName(spawn) + " at " + spawn.transform.position : "none")
			+ ", hero at " + (hero ? hero.transform.position.ToString() : "nowhere")
			+ ", story keys: " + string.Join(", ", SaveData.story.Keys));
	}
}
