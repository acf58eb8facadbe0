/*
 * Renders a top-down orthographic map into an off-screen 2048x1024 texture from a camera held at
 * height 1000, and uses its clip planes to slice the scene by floor. Awake builds the camera
 * disabled, so it only draws when Update calls RenderWithShader while the link menu shows the map.
 * Outside that menu, Update just keeps the camera above the player. UpdateClipPlanes turns the
 * chosen floor index into near and far planes. ChangeMapFloor, IsInCurrentFloor and the getters
 * read the same height-sorted floor array, which OnLevelWasLoaded rescans for each scene.
 */
using System;
using UnityEngine;

public class MapCamera : MonoBehaviour
{
	public Shader mapShader;
	public Shader mapBackgroundShader;

	[HideInInspector]
	public bool localView = true;

	GameObject		mapCamera;
	Camera			mapCameraCamera;
	RenderTexture	texture;
	GameObject		player;
	/// <summary>
	/// Objects tagged MapFloor, sorted by ascending height once there are two or more; mapFloor
	/// indexes into this array.
	/// </summary>
	GameObject[]	mapFloors;
	int				mapFloor;
	
	public Camera GetCamera()
	{
		return mapCameraCamera;
	}

	void Awake()
	{
		texture = new RenderTexture(2048, 1024, 16);
		mapCamera = new GameObject();
		mapCamera.name = "mapCamera";
		mapCameraCamera = mapCamera.AddComponent<Camera>();
		mapCameraCamera.orthographic = true;
		mapCameraCamera.orthographicSize = 15;
		mapCameraCamera.useOcclusionCulling = false;
		mapCameraCamera.targetTexture = texture;
		mapCamera.AddComponent<DontDestroyOnLoad>();
		mapCamera.transform.rotation = Quaternion.Euler (90, 0, 0);
		mapCamera.transform.position = new Vector3 (0, 1000, 0);

		// These defaults reach from just below the camera down to y = 0.05 (1000 - 999.95), so
		// with no floor slicing the whole scene is drawn.
		mapCameraCamera.nearClipPlane = 1.0f;
		mapCameraCamera.farClipPlane = 999.95f;
		mapCameraCamera.clearFlags = CameraClearFlags.SolidColor;
		mapCameraCamera.backgroundColor = new Color (0.0f, 0.0f, 0.0f, 0.5f);

		// Disabled so the camera never renders on its own; Update renders it by hand while the map
		// menu is open.
		mapCameraCamera.enabled = false;
		mapCameraCamera.SetReplacementShader (mapShader, string.Empty);

		mapFloor = 0;
		UpdateClipPlanes ();
	}

	void
	UpdateClipPlanes()
	{
		// Clip planes are reset to the full range first, so zero or one floor keeps the defaults;
		// mapFloor wraps to 0 if the new scene has fewer floors.
		mapFloors = GameObject.FindGameObjectsWithTag ("MapFloor");
		mapCameraCamera.nearClipPlane = 1.0f;
		mapCameraCamera.farClipPlane = 999.95f;
		if (mapFloor >= mapFloors.Length)
			mapFloor = 0;
		if (mapFloors.Length > 1)
		{
			//Order by height
			Array.Sort (mapFloors, 
						(o1, o2) => { return o1.transform.position.y.CompareTo (o2.transform.position.y); });

			// The far plane stops at the current floor and the near plane starts 0.1 below the
			// next floor up. Example: floors at y 0 and 10 give far 1000 and near 990.1 for index
			// 0, and far 990 and near 1 for index 1.
			mapCameraCamera.farClipPlane = mapCameraCamera.transform.position.y - mapFloors[mapFloor].transform.position.y;
			if (mapFloor + 1 < mapFloors.Length)
				mapCameraCamera.nearClipPlane = mapCameraCamera.transform.position.y - mapFloors[mapFloor + 1].transform.position.y + 0.1f;
			else
				mapCameraCamera.nearClipPlane = 1;
			Debug.Log ("Update Clip " + mapFloor + " : " + mapCameraCamera.nearClipPlane + " to " + mapCameraCamera.farClipPlane);
		}
	}

	public void
	ChangeMapFloor()
	{
		if (mapFloors.Length > 0)
		{
			// With 3 floors, index 2 wraps to 0.
			mapFloor = (mapFloor + 1) % mapFloors.Length;
			UpdateClipPlanes ();
		}
	}

	public int
	GetFloor()
	{
		return mapFloor;
	}

	public int
	GetFloorsTotal()
	{
		return mapFloors.Length;
	}

	public string
	GetMapFloorName()
	{
		// Needs at least one tagged floor, since the index is used unchecked.
		return mapFloors[mapFloor].name;
	}

	//Checks if a position is in the MapFloor's frustum.
	public bool
	IsInCurrentFloor(Vector3 pos)
	{
		// Uses the same slicing as the clip planes: strictly between the current floor and the
		// next one up, or above the top floor.
		if (mapFloors.Length <= 1)
			return true;
		if (mapFloor < mapFloors.Length - 1)
			return pos.y > mapFloors[mapFloor].transform.position.y
						&& pos.y < mapFloors[mapFloor + 1].transform.position.y;
		return pos.y > mapFloors[mapFloor].transform.position.y;
	}

	void
	Update()
	{
		if (!player)
			player = GameObject.FindGameObjectWithTag ("Player");
		if (!player)
			return;

		if (GameManager.GetInGameState() == GameManager.InGameState.LinkMenu &&
			SaveData.menu.linkCurrentMenu == MenuSaveData.Menu.Map)
		{
			// Zoom multiplies the size by (z + 3) / 2 - 0.5, which is 1 + z/2. Jump gives z = -1
			// and halves the size, Block gives z = 1 and scales it by 1.5, and a scroll of 0.1
			// scales it by 0.9.
			float zoomFactor = -Input.GetAxis("Mouse ScrollWheel") * 2;
            if (Input.GetButtonDown("Jump"))
                zoomFactor = -1;

            if (Input.GetButtonDown("Block"))
                zoomFactor = 1;

			mapCameraCamera.orthographicSize *= (zoomFactor + 3) / 2 - 0.5f;
			// Indoors the size is capped at 1000 here, so the world view below is only reached
			// when outside.
			if (!DayManager.Get ().outside)
				mapCameraCamera.orthographicSize = Mathf.Clamp (mapCameraCamera.orthographicSize, 5, 1000);
			// Above 1000 the map becomes a world view centred on the player, with size
			// 1000..10000.
			if (mapCameraCamera.orthographicSize > 1000)
			{
				localView = false;
				mapCameraCamera.orthographicSize = Mathf.Clamp (mapCameraCamera.orthographicSize, 1000, 10000);
				mapCamera.transform.position = new Vector3 (player.transform.position.x, 1000, player.transform.position.z);
			}
			else if (mapCameraCamera.orthographicSize <= 1000)
			{
				localView = true;
				mapCameraCamera.orthographicSize = Mathf.Clamp (mapCameraCamera.orthographicSize, 5, 1000);
			}
		}
		else
		{
			mapCamera.transform.position = new Vector3 (player.transform.position.x, 1000, player.transform.position.z);
			mapCameraCamera.aspect = 1.0f;
		}

		mapCameraCamera.cullingMask = Utils.mapCullMask;
		mapCameraCamera.backgroundColor = new Color (0.0f, 0.0f, 0.0f, 0.5f);

		Shader.SetGlobalColor (Shader.PropertyToID ("_MapColor"), 
								new Color(0.075f, 0.0375f, 0.0f, 1));

		bool mapExist = SaveData.story.ContainsKey (Utils.GetCurrentLevel () + "Map");
		bool mapNeeded = Utils.CurrentLevelNeedsMap ();
		if (GameManager.GetInGameState() == GameManager.InGameState.LinkMenu &&
			SaveData.menu.linkCurrentMenu == MenuSaveData.Menu.Map)
		{
			if (localView && (!mapNeeded || mapExist))
			{
				// The background shader first draws the full depth 1..1000. Clear flags set to
				// Nothing then keep that image while the map shader draws on top within the saved
				// floor planes.
				float nearClip = mapCameraCamera.nearClipPlane;
				float farClip = mapCameraCamera.farClipPlane;

				mapCameraCamera.nearClipPlane = 1;
				mapCameraCamera.farClipPlane = 1000;
				mapCameraCamera.RenderWithShader (mapBackgroundShader, "RenderType");
				mapCameraCamera.clearFlags = CameraClearFlags.Nothing;

				mapCameraCamera.nearClipPlane = nearClip;
				mapCameraCamera.farClipPlane = farClip;
				mapCameraCamera.RenderWithShader (mapShader, "RenderType");
			}
			else
				mapCameraCamera.RenderWithShader (mapShader, "Nothing");
		}

		// Restored so that the next frame's first pass clears to the half-transparent black again.
		mapCameraCamera.clearFlags = CameraClearFlags.SolidColor;
	}
	

	//When level was loaded set mapFloors to the new current value
	void
	OnLevelWasLoaded()
	{
		// The new scene has its own MapFloor objects, so the array and planes are rebuilt.
		UpdateClipPlanes ();
	}
}
