/*
 * Draws the title screen in immediate-mode GUI: a splash scaled to fit, a title label and three
 * buttons laid out from the screen size.
 */
using UnityEngine;

public class TitleMenuManager : MonoBehaviour
{
	public Texture2D splash;
	public GUISkin skin;
	
	private void Start()
	{
	
	}

	private void Update()
	{
	
	}
	
	private void OnGUI()
	{
		GUI.skin = this.skin;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), splash, ScaleMode.ScaleToFit);
		GUI.Label(new Rect(Screen.width / 8, Screen.height / 8, Screen.width / 2, Screen.height / 3), "World of Thieves", skin.customStyles[1]);
		if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height / 2, 200, 50), "Play (EN)"))
		{
			// Both play buttons store the language choice, 1 for English and 0 for French, save
			// it, and then load the scene after this one.
			PlayerPrefs.SetInt("Language", 1);
			PlayerPrefs.Save();
			Application.LoadLevel(Application.loadedLevel + 1);
		}
		if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height / 2 + 100, 200, 50), "Jouer (FR)"))
		{
			PlayerPrefs.SetInt("Language", 0);
			PlayerPrefs.Save();
			Application.LoadLevel(Application.loadedLevel + 1);
		}
		if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height / 2 + 200, 200, 50), "Quit"))
		{
			Application.Quit();
		}
	}

}
