using UnityEngine;

//Keeps the path graph of the loaded level (null when the level has none).
public class PathFindingManager : MonoBehaviour
{
	public TextAsset graph;

	public static PathFindingManager
	Get()
	{
		GameObject manager = GameObject.FindGameObjectWithTag ("PathFindingManager");
		if (manager == null)
			manager = (GameObject)Instantiate (Resources.Load ("Prefabs/Utils/Managers/pathFindingManager"));
		return manager.GetComponent<PathFindingManager> ();
	}

	public void
	LoadLevelGraph(string levelName)
	{
		graph = Resources.Load ("Graphs/" + levelName) as TextAsset;
	}
}
