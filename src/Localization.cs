using UnityEngine;
using System.Collections.Generic;

public class Localization {
	private Dictionary<string, string> lines;
	private string language;

	// PlayerPrefs "Language": 1 English (the default), 0 French.
	public static string GetLanguageSuffix () {
		return PlayerPrefs.GetInt("Language", 1) == 1 ? "en" : "fr";
	}

	// The line for key in the saved language ("key=text" lines), or the key itself.
	public string GetLine (string key) {
		if(lines == null || language != GetLanguageSuffix()){
			language = GetLanguageSuffix();
			lines = new Dictionary<string, string>();
			TextAsset asset = Resources.Load("Text/lines_" + language) as TextAsset;
			if(asset != null){
				foreach(string line in asset.text.Split('\n')){
					int i = line.IndexOf('=');
					if(i > 0){
						lines[line.Substring(0, i).Trim()] = line.Substring(i + 1).TrimEnd('\r');
					}
				}
			}
		}
		string text;
		return lines.TryGetValue(key, out text) ? text : key;
	}
}
