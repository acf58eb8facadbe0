using UnityEngine;

//Keeps the path graph of the loaded level (null when the level has none).
public class PathFindingManager : MonoBehaviour
{
	public TextAsset graph;

	public static PathFindingManager
	Get()
	{
		return Utils.GetManager<PathFindingManager> ("PathFindingManager", "Prefabs/Utils/Managers/pathFindingManager");
	}

	public void
	LoadLevelGraph(string levelName)
	{
		graph = Resources.Load ("Graphs/" + levelName) as TextAsset;
	}
}
