/*
 * Game state as static fields shared by every script; Utils.BackUp writes all but menu to
 * PlayerPrefs.
 */
using System.Collections.Generic;

public static class SaveData {
	public static Dictionary<string, string> story = new Dictionary<string, string>();
	public static Dictionary<string, string> dialogs = new Dictionary<string, string>();
	public static Dictionary<string, int> inventory = new Dictionary<string, int>();
	public static HeroSaveData hero = new HeroSaveData();
	public static MenuSaveData menu = new MenuSaveData();
}
